/*
 * Tests the setup-type, install-folder and ready-to-install pages, and the application names. The
 * language of their texts follows the static SetupUtils.UseRussian, which tests save and restore
 * because every test in the process shares it. Other tests check that the setup-type buttons raise
 * their events, that the folder page trims, recommends, relabels and reports changes in each mode,
 * and that the registry or the defaults fill in the folder.
 */
using Microsoft.Win32;
using Scada.Setup.Code;
using Scada.Setup.Controls;
using System;
using System.Windows.Forms;
using Xunit;

namespace Scada.Setup.Tests
{
    public class PageTests
    {
        [Fact]
        public void AppNamesTakeTheLanguageOfTheirFirstUse()
        {
            // The setting is static, so its value is restored in finally for the tests that
            // follow.
            bool useRussian = SetupUtils.UseRussian;
            try
            {
                SetupUtils.UseRussian = true;
                Assert.Equal(new[] { "Сервер", "Коммуникатор", "Вебстанция", "Агент", "Администратор", "Редактор схем", "Редактор таблиц" },
                    new[] { AppNames.Server, AppNames.Comm, AppNames.Web, AppNames.Agent, AppNames.Admin, AppNames.SchemeEditor, AppNames.TableEditor });
                SetupUtils.UseRussian = false;
                // Switching back has no effect because the names were fixed by their first read
                // above.
                Assert.Equal("Сервер", AppNames.Server);
            }
            finally
            {
                SetupUtils.UseRussian = useRussian;
            }
        }

        [Fact]
        public void SetupTypeButtonsRaiseTheirEvents()
        {
            using (var host = new Host<CtrlSetupType>())
            {
                string clicked = "";
                host.Page.InstallButtonClick += (sender, e) => clicked += "install ";
                host.Page.UninstallButtonClick += (sender, e) => clicked += "uninstall";
                host.Find<Button>("btnInstall").PerformClick();
                host.Find<Button>("btnUninstall").PerformClick();
                Assert.Equal("install uninstall", clicked);
                // The English button text is in upper case.
                Assert.Equal("INSTALL", host.Find<Button>("btnInstall").Text);
            }
        }

        [Fact]
        public void SetupTypeButtonsAreRussianWhenUseRussian()
        {
            bool useRussian = SetupUtils.UseRussian;
            // Set before the page is created because the test expects the page to pick its texts
            // when it is built.
            SetupUtils.UseRussian = true;
            try
            {
                using (var host = new Host<CtrlSetupType>())
                {
                    Assert.Equal("УСТАНОВИТЬ", host.Find<Button>("btnInstall").Text);
                    Assert.Equal("УДАЛИТЬ", host.Find<Button>("btnUninstall").Text);
                }
            }
            finally
            {
                SetupUtils.UseRussian = useRussian;
            }
        }

        [Fact]
        public void InstallDirFollowsTheTypedFolderAndTheMode()
        {
            using (var host = new Host<CtrlInstallDir>())
            {
                TextBox txtInstallDir = host.Find<TextBox>("txtInstallDir");
                Label lblRecommend = host.Find<Label>("lblRecommend");
                int changes = 0;
                host.Page.InstallDirChanged += (sender, e) => changes++;

                txtInstallDir.Text = "  D:\\Apps ";
                // InstallDir is trimmed but gets no trailing backslash.
                Assert.Equal("D:\\Apps", host.Page.InstallDir);
                Assert.True(host.Page.InstallDirIsNotEmpty);
                // In Install mode, a folder other than C:\SCADA\ shows the recommendation.
                Assert.True(lblRecommend.Visible);
                Assert.Equal("C:\\SCADA\\ is recommended", lblRecommend.Text);
                Assert.Equal("Installation directory", host.Find<Label>("lblInstallDir").Text);

                txtInstallDir.Text = " C:\\SCADA";
                // " C:\SCADA" matches the recommended C:\SCADA\ despite its leading space and
                // missing backslash.
                Assert.False(lblRecommend.Visible);

                host.Page.ViewMode = SetupType.Uninstall;
                txtInstallDir.Text = "D:\\Apps";
                // Uninstall mode never shows the recommendation and relabels the folder field.
                Assert.False(lblRecommend.Visible);
                Assert.Equal("Directory from which to delete", host.Find<Label>("lblInstallDir").Text);

                txtInstallDir.Text = "   ";
                // A folder of only spaces counts as empty.
                Assert.False(host.Page.InstallDirIsNotEmpty);
                host.Page.SetToDefault();
                Assert.Equal("C:\\SCADA\\", host.Page.InstallDir);
                // The test expects five InstallDirChanged events over the four typed values, the
                // mode switch and SetToDefault.
                Assert.Equal(5, changes);
            }
        }

        [Fact]
        public void InstallDirIsReadFromTheRegistry()
        {
            using (var host = new Host<CtrlInstallDir>())
            {
                try
                {
                    using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey("Software\\SCADA\\ScadaSetup"))
                    {
                        regKey.SetValue("InstallDir", "D:\\Scada\\");
                    }
                    host.Page.ReadFromRegistry();
                    Assert.Equal("D:\\Scada\\", host.Page.InstallDir);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree("Software\\SCADA\\ScadaSetup", false);
                }

                // With the key removed, ReadFromRegistry falls back to C:\SCADA\.
                host.Page.ReadFromRegistry();
                Assert.Equal("C:\\SCADA\\", host.Page.InstallDir);
            }
        }

        [Fact]
        public void ReadyToInstallTipFollowsTheMode()
        {
            using (var host = new Host<CtrlReadyToInstall>())
            {
                Label lblTip = host.Find<Label>("lblTip");
                Assert.Equal("Click the Next button to start the installation process.", lblTip.Text);
                host.Page.ViewMode = SetupType.Uninstall;
                // The tip changes with ViewMode after the page is built, not only when it is
                // created.
                Assert.Equal("Click the Next button to start the uninstallation process.", lblTip.Text);
            }
        }
    }
}

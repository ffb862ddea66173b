/*
 * Tests the web options page against an applicationHost.config that is written to a temp file.
 * ServerManager reads that file through the APPLICATION_HOST_CONFIG variable, which the
 * constructor sets and Dispose clears. Each test gets its own file and page, and may rewrite the
 * file before calling LoadIisConfig. The tests cover site and pool listing with auto-selection,
 * keeping a choice across reloads, the fallback lists when the file is missing, validation in each
 * mode, registry reading, handing options on, and how pools are marked default and proper.
 */
using Microsoft.Web.Administration;
using Microsoft.Win32;
using Scada.Setup.Code;
using Scada.Setup.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Scada.Setup.Tests
{
    public class CtrlWebOptionsTests : IDisposable
    {
        /// <summary>
        /// Three pools: one with IIS's defaults, one using the Classic pipeline and one using
        /// runtime v2.0.
        /// </summary>
        private const string PoolConfig = "<add name=\"DefaultAppPool\" /><add name=\"Classic\" managedPipelineMode=\"Classic\" />" +
            "<add name=\"Net2\" managedRuntimeVersion=\"v2.0\" />";
        private readonly string configFile = Path.GetTempFileName();
        private readonly Host<CtrlWebOptions> host;

        public CtrlWebOptionsTests()
        {
            // Must be set before the page reads IIS; ServerManager then parses this file instead
            // of IIS's own.
            Environment.SetEnvironmentVariable("APPLICATION_HOST_CONFIG", configFile);
            WriteConfig(PoolConfig, "Zeta", "Default Web Site", "Alpha");
            host = new Host<CtrlWebOptions>();
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(configFile);
            Environment.SetEnvironmentVariable("APPLICATION_HOST_CONFIG", null);
        }

        private void WriteConfig(string pools, params string[] sites)
        {
            // Sites are written in the order given, so that the tests can show the page sorts
            // them; pools go in as raw XML.
            File.WriteAllText(configFile, "<configuration><system.applicationHost><applicationPools>" + pools +
                "</applicationPools><sites>" + string.Concat(sites.Select(site => "<site name=\"" + site + "\" />")) +
                "</sites></system.applicationHost></configuration>");
        }

        private TextBox VirtualDir => host.Find<TextBox>("txtVirtualDir");
        private ComboBox Sites => host.Find<ComboBox>("cbSite");
        private ComboBox Pools => host.Find<ComboBox>("cbPool");

        private static string[] Texts(ComboBox comboBox)
        {
            return comboBox.Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        [Fact]
        public void SitesAndPoolsAreListedAndAutoSelected()
        {
            // Sites come sorted by name, while pools keep the file's order behind the auto-select
            // entry. Auto-selection picks "Default Web Site" and the auto pool, and the virtual
            // folder defaults to "Scada".
            host.Page.LoadIisConfig(true);
            Assert.Equal(new[] { "Alpha", "Default Web Site", "Zeta" }, Texts(Sites));
            Assert.Equal(new[] { "<Auto select>", "DefaultAppPool", "Classic", "Net2" }, Texts(Pools));
            Assert.Equal("Default Web Site", Sites.Text);
            Assert.Equal(0, Pools.SelectedIndex);
            Assert.Equal("Scada", VirtualDir.Text);
            Assert.True(host.Page.ParamsAreCorrect);
        }

        [Fact]
        public void AutoSelectTakesTheFirstSiteWithoutTheDefaultOne()
        {
            // With no "Default Web Site", auto-selection takes the first site in sorted order:
            // Beta before Zeta.
            WriteConfig(PoolConfig, "Zeta", "Beta");
            host.Page.LoadIisConfig(true);
            Assert.Equal("Beta", Sites.Text);
        }

        [Fact]
        public void RefreshKeepsTheChoiceWhileItExists()
        {
            host.Page.LoadIisConfig(true);
            Sites.SelectedItem = "Zeta";
            Pools.SelectedIndex = 2;

            // Putting "New" first moves Classic from index 2 to 3, so the choice is shown to
            // follow the pool's name, not its index.
            WriteConfig("<add name=\"New\" />" + PoolConfig, "Zeta", "Beta");
            host.Page.LoadIisConfig(false);
            Assert.Equal("Zeta", Sites.Text);
            Assert.Equal("Classic", Pools.Text);

            // Once Zeta and Classic are gone, the site is left unselected and the pool falls back
            // to auto; with no site, the options are invalid.
            WriteConfig("<add name=\"New\" />", "Beta");
            host.Page.LoadIisConfig(false);
            Assert.Equal(-1, Sites.SelectedIndex);
            Assert.Equal(0, Pools.SelectedIndex);
            Assert.False(host.Page.ParamsAreCorrect);
        }

        [Fact]
        public void WithoutIisTheDefaultsAreListed()
        {
            // With no configuration file, ServerManager throws and the page lists only the default
            // site and pool.
            File.Delete(configFile);
            host.Page.LoadIisConfig(true);
            Assert.Equal(new[] { "Default Web Site" }, Texts(Sites));
            Assert.Equal(new[] { "<Auto select>", "DefaultAppPool" }, Texts(Pools));
        }

        [Fact]
        public void OptionsAreCheckedPerMode()
        {
            host.Page.LoadIisConfig(true);
            int changes = 0;
            // The test expects four OptionsChanged events over the two text edits, the two
            // selection changes and the ViewMode switch below.
            host.Page.OptionsChanged += (sender, e) => changes++;

            // A virtual folder of only spaces is invalid and shows its error icon.
            VirtualDir.Text = " ";
            Assert.False(host.Page.ParamsAreCorrect);
            Assert.True(host.Find<PictureBox>("pbVirtualDirError").Visible);
            VirtualDir.Text = "Web";
            Assert.False(host.Find<PictureBox>("pbVirtualDirError").Visible);

            Pools.SelectedIndex = -1;
            Assert.True(host.Find<PictureBox>("pbPoolError").Visible);
            Assert.False(host.Page.ParamsAreCorrect);
            // Uninstall hides the pool list, so a missing pool no longer makes the options
            // invalid.
            host.Page.ViewMode = SetupType.Uninstall;
            Assert.False(Pools.Visible);
            Assert.True(host.Page.ParamsAreCorrect);

            // A site is still required in Uninstall mode.
            Sites.SelectedIndex = -1;
            Assert.True(host.Find<PictureBox>("pbSiteError").Visible);
            Assert.False(host.Page.ParamsAreCorrect);
            Assert.Equal(4, changes);
        }

        [Fact]
        public void WebOptionsAreReadFromTheRegistry()
        {
            host.Page.LoadIisConfig(true);
            try
            {
                // Writing under HKEY_LOCAL_MACHINE needs administrator rights on Windows.
                using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey("Software\\SCADA\\ScadaSetup"))
                {
                    regKey.SetValue("VirtualDir", "Web");
                    regKey.SetValue("WebSiteName", "Zeta");
                }
                host.Page.ReadFromRegisrty();
                Assert.Equal("Web", VirtualDir.Text);
                Assert.Equal("Zeta", Sites.Text);
            }
            finally
            {
                // Removed in finally so that no later test sees the key; false keeps the call from
                // throwing when the key is absent.
                Registry.LocalMachine.DeleteSubKeyTree("Software\\SCADA\\ScadaSetup", false);
            }

            // Without the key, the page goes back to the default folder and site.
            host.Page.ReadFromRegisrty();
            Assert.Equal("Scada", VirtualDir.Text);
            Assert.Equal("Default Web Site", Sites.Text);
        }

        [Fact]
        public void WebOptionsAreHandedOn()
        {
            host.Page.LoadIisConfig(true);
            // The padding is trimmed, and the auto pool is handed on as an empty name.
            VirtualDir.Text = " Web ";
            Sites.SelectedItem = "Zeta";
            var webOptions = new InstallOptions.WebOptions();
            host.Page.FillWebOptions(webOptions);
            Assert.Equal(new[] { "Web", "Zeta", "" }, new[] { webOptions.VirtualDir, webOptions.SiteName, webOptions.PoolName });

            Pools.SelectedIndex = 2;
            host.Page.FillWebOptions(webOptions);
            Assert.Equal("Classic", webOptions.PoolName);
            // A null target is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => host.Page.FillWebOptions(null));
        }

        [Fact]
        public void PoolsAreMarkedDefaultAndProper()
        {
            // applicationPoolDefaults gives Classic to every pool without a mode of its own, so
            // only the pool that names Integrated is proper; Net2 fails on its runtime as well.
            WriteConfig("<add name=\"DefaultAppPool\" /><add name=\"Net2\" managedRuntimeVersion=\"v2.0\" />" +
                "<add name=\"Integrated\" managedPipelineMode=\"Integrated\" /><applicationPoolDefaults managedPipelineMode=\"Classic\" />");
            var poolList = new List<WebAppPool.PoolInfo>();
            WebAppPool.FillPoolInfoList(poolList, new ServerManager());
            Assert.Equal(new[] { "DefaultAppPool True False", "Net2 False False", "Integrated False True" },
                poolList.Select(pool => pool.Name + " " + pool.IsDefault + " " + pool.Proper));
        }
    }
}

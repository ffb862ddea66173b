/*
 * Runs a setup wizard window that shows one page control at a time above a shared Next button. The
 * setup-type page's Install and Uninstall buttons lead straight to the folder page. From there,
 * Next steps through the web options, ready and progress pages. The chosen SetupType is kept in a
 * field and copied into each page's ViewMode before that page is shown, and the folder and web
 * pages' change events set Next from that page's own validity check. The progress page writes the
 * choices to its log and saves the log to a file in the temp folder.
 */
using Scada.Setup.Code;
using Scada.Setup.Controls;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Scada.Setup.Example
{
    /// <summary>
    /// Does the part of a setup program's main window: shows one page at a time above a Next button
    /// and logs what was chosen. Nothing is installed or deleted.
    /// </summary>
    internal class FrmSetup : Form
    {
        /// <summary>
        /// The pages are fields created with the form, and ShowPage swaps them in and out of
        /// Controls.
        /// </summary>
        private readonly CtrlSetupType ctrlSetupType = new CtrlSetupType();
        private readonly CtrlInstallDir ctrlInstallDir = new CtrlInstallDir();
        private readonly CtrlWebOptions ctrlWebOptions = new CtrlWebOptions();
        private readonly CtrlReadyToInstall ctrlReadyToInstall = new CtrlReadyToInstall();
        private readonly CtrlProgress ctrlProgress = new CtrlProgress();
        private readonly Button btnNext = new Button() { Text = "Next" };
        /// <summary>
        /// The page now on the form; btnNext_Click compares it by reference to choose the next
        /// step.
        /// </summary>
        private Control page;
        private SetupType setupType;

        public FrmSetup()
        {
            Text = "Setup";
            // The pages scale themselves to the display's font.
            ClientSize = new Size(ctrlSetupType.Width, ctrlSetupType.Height + 45);
            // The button sits 100 pixels from the right and 35 from the bottom, inside that strip;
            // for a 500×445 client area that is (400, 410).
            btnNext.Location = new Point(ClientSize.Width - 100, ClientSize.Height - 35);
            Controls.Add(btnNext);
            ctrlSetupType.InstallButtonClick += (sender, e) => ShowInstallDir(SetupType.Install);
            ctrlSetupType.UninstallButtonClick += (sender, e) => ShowInstallDir(SetupType.Uninstall);
            ctrlInstallDir.InstallDirChanged += (sender, e) => btnNext.Enabled = ctrlInstallDir.InstallDirIsNotEmpty;
            ctrlWebOptions.OptionsChanged += (sender, e) => btnNext.Enabled = ctrlWebOptions.ParamsAreCorrect;
            btnNext.Click += btnNext_Click;
            // Next starts disabled because this page moves on only through its own Install and
            // Uninstall buttons, and btnNext_Click has no branch for it.
            ShowPage(ctrlSetupType, false);
        }

        /// <summary>
        /// The caller passes Next's enabled state because each page has its own validity check.
        /// </summary>
        private void ShowPage(Control newPage, bool nextEnabled)
        {
            Controls.Remove(page);
            page = newPage;
            Controls.Add(page);
            btnNext.Enabled = nextEnabled;
        }

        private void ShowInstallDir(SetupType type)
        {
            setupType = type;
            ctrlInstallDir.ViewMode = setupType;

            // The registry is read only while InitialUse is set, and clearing the flag keeps a
            // later call from overwriting what the user has typed.
            if (ctrlInstallDir.InitialUse)
            {
                ctrlInstallDir.ReadFromRegistry();
                ctrlInstallDir.InitialUse = false;
            }

            ShowPage(ctrlInstallDir, ctrlInstallDir.InstallDirIsNotEmpty);
        }

        private void ShowWebOptions()
        {
            ctrlWebOptions.ViewMode = setupType;
            // The IIS sites and pools are loaded before the registry read so that a stored site
            // name can be chosen from the loaded list; InitialUse is passed as true only on the
            // first visit, which asks for auto-selection instead of keeping the current choice.
            ctrlWebOptions.LoadIisConfig(ctrlWebOptions.InitialUse);

            if (ctrlWebOptions.InitialUse)
            {
                ctrlWebOptions.ReadFromRegisrty();
                ctrlWebOptions.InitialUse = false;
            }

            ShowPage(ctrlWebOptions, ctrlWebOptions.ParamsAreCorrect);
        }

        private void ShowProgress()
        {
            // Next is disabled here, and btnNext_Click has no branch for the progress page, so
            // this is the last step.
            ShowPage(ctrlProgress, false);
            IInstallLog log = ctrlProgress;
            log.WriteLine(setupType == SetupType.Install ? "Install" : "Uninstall", LogMessageType.Success);
            log.WriteLine("Applications: " + string.Join(", ", AppNames.Server, AppNames.Comm, AppNames.Web,
                AppNames.Agent, AppNames.Admin, AppNames.SchemeEditor, AppNames.TableEditor));
            log.WriteLine("Folder: " + ctrlInstallDir.InstallDir);

            var webOptions = new InstallOptions.WebOptions();
            ctrlWebOptions.FillWebOptions(webOptions);
            log.WriteLine(string.Format("Virtual folder: {0}, web site: {1}, application pool: {2}",
                webOptions.VirtualDir, webOptions.SiteName, webOptions.PoolName == "" ? "auto" : webOptions.PoolName));
            log.WriteLine("Nothing was installed or deleted.", LogMessageType.Warning);

            string fileName = Path.Combine(Path.GetTempPath(), "ScadaSetup.log");
            ctrlProgress.SaveToFile(fileName);
            // The path is logged as an absolute file URI, a link that the progress page's log
            // hands to the shell when clicked.
            log.WriteLine("Log saved: " + new Uri(fileName).AbsoluteUri);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (page == ctrlInstallDir)
            {
                ShowWebOptions();
            }
            else if (page == ctrlWebOptions)
            {
                ctrlReadyToInstall.ViewMode = setupType;
                ShowPage(ctrlReadyToInstall, true);
            }
            else if (page == ctrlReadyToInstall)
            {
                ShowProgress();
            }
        }

        /// <summary>
        /// WinForms needs a single-threaded apartment on the UI thread for its OLE-based features,
        /// such as the clipboard and drag and drop.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmSetup());
        }
    }
}

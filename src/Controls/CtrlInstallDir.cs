/*
 * Provides a wizard page where the user types or browses to the directory to install into or
 * delete from, with C:\SCADA\ as the default. ViewMode switches the label and the folder dialog
 * caption between install and uninstall wording. It also decides whether the recommendation label
 * may show. Every change to the text box raises InstallDirChanged for the host. This includes
 * typing, a dialog pick, SetToDefault and ReadFromRegistry, and each change first refreshes the
 * recommendation label.
 */
using Scada.Setup.Code;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scada.Setup.Controls
{
    public class CtrlInstallDir : UserControl
    {
        private SetupType viewMode;

        private System.ComponentModel.IContainer components = null;
        private TextBox txtInstallDir;
        private Button btnBrowse;
        private Label lblInstallDir;
        private FolderBrowserDialog folderBrowserDialog;
        private Label lblRecommend;

        public CtrlInstallDir()
        {
            InitializeComponent();
            InitialUse = true;
            ViewMode = SetupType.Install;
            // The recommendation names the same path that SetToDefault and ReadFromRegistry fall
            // back to.
            lblRecommend.Text = string.Format(SetupUtils.UseRussian ? "Рекомендуется {0}" : "{0} is recommended", "C:\\SCADA\\");
            // TextChanged is already wired by InitializeComponent, so this assignment runs
            // txtInstallDir_TextChanged. Because the text equals the default, the recommendation
            // stays hidden.
            txtInstallDir.Text = "C:\\SCADA\\";
        }

        public bool InitialUse { get; set; }

        public SetupType ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                viewMode = value;
                // Called before the texts change, so the label follows the new mode at once. In
                // any mode other than Install it is hidden.
                SetLblRecommendVisible();

                if (viewMode == SetupType.Install)
                {
                    if (SetupUtils.UseRussian)
                    {
                        lblInstallDir.Text = "Директория установки";
                        folderBrowserDialog.Description = "Выберите директорию установки";
                    }
                    else
                    {
                        lblInstallDir.Text = "Installation directory";
                        folderBrowserDialog.Description = "Choose the installation directory";
                    }
                }
                else
                {
                    if (SetupUtils.UseRussian)
                    {
                        lblInstallDir.Text = "Директория, из которой удалять";
                        folderBrowserDialog.Description = "Выберите директорию установки, из которой удалять";
                    }
                    else
                    {
                        lblInstallDir.Text = "Directory from which to delete";
                        folderBrowserDialog.Description = "Choose the directory from which to delete";
                    }
                }
            }
        }

        public string InstallDir
        {
            get
            {
                // Trimmed, so spaces around the path never reach the caller. A whitespace-only
                // entry gives "" here and false from InstallDirIsNotEmpty, so the two agree.
                return txtInstallDir.Text.Trim();
            }
        }

        public bool InstallDirIsNotEmpty
        {
            get
            {
                return !string.IsNullOrWhiteSpace(txtInstallDir.Text);
            }
        }

        private void SetLblRecommendVisible()
        {
            // Shows the hint only in install mode, when the normalized entry differs from the
            // default. An entry that normalizes to C:\SCADA\ hides it, while D:\SCADA\ shows it.
            lblRecommend.Visible = viewMode == SetupType.Install && SetupUtils.NormalDir(txtInstallDir.Text) != "C:\\SCADA\\";
        }

        [System.ComponentModel.Category("Property Changed")]
        public event EventHandler InstallDirChanged;

        public void SetToDefault()
        {
            txtInstallDir.Text = "C:\\SCADA\\";
        }

        public void ReadFromRegistry()
        {
            try
            {
                // The 64-bit registry view is requested explicitly, so the same key is read
                // whether the process runs as 32-bit or 64-bit.
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).
                    OpenSubKey("Software\\SCADA\\ScadaSetup", false))
                {
                    // A missing value falls back through GetValue's default argument. A missing
                    // key makes OpenSubKey return null, and dereferencing it lands in the catch
                    // below.
                    txtInstallDir.Text = regKey.GetValue("InstallDir", "C:\\SCADA\\").ToString();
                }
            }
            catch
            {
                // Any failure, such as a missing key or denied access, resets the entry to the
                // default path.
                txtInstallDir.Text = "C:\\SCADA\\";
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current entry, so browsing starts from what the user already
            // typed.
            folderBrowserDialog.SelectedPath = txtInstallDir.Text.Trim();

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // On Cancel the entry is left unchanged.
                txtInstallDir.Text = folderBrowserDialog.SelectedPath;
            }

            // Focus returns to the text box with nothing highlighted, whether or not a folder was
            // chosen.
            txtInstallDir.Focus();
            txtInstallDir.DeselectAll();
        }
        
        private void txtInstallDir_TextChanged(object sender, EventArgs e)
        {
            SetLblRecommendVisible();
            // The recommendation is updated before the host is notified, so handlers see a
            // matching label.
            OnInstallDirChanged();
        }

        private void OnInstallDirChanged()
        {
            if (InstallDirChanged != null)
                InstallDirChanged(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtInstallDir = new TextBox();
            this.btnBrowse = new Button();
            this.lblInstallDir = new Label();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.lblRecommend = new Label();
            this.SuspendLayout();
            // 
            // txtInstallDir
            // 
            this.txtInstallDir.BackColor = Color.Black;
            this.txtInstallDir.ForeColor = Color.White;
            this.txtInstallDir.Location = new Point(53, 75);
            this.txtInstallDir.Name = "txtInstallDir";
            this.txtInstallDir.Size = new Size(483, 20);
            this.txtInstallDir.TabIndex = 0;
            this.txtInstallDir.TextChanged += new EventHandler(this.txtInstallDir_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.FlatStyle = FlatStyle.Flat;
            this.btnBrowse.Location = new Point(542, 73);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(27, 25);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // lblInstallDir
            // 
            this.lblInstallDir.AutoSize = true;
            this.lblInstallDir.Location = new Point(50, 59);
            this.lblInstallDir.Name = "lblInstallDir";
            this.lblInstallDir.Size = new Size(100, 13);
            this.lblInstallDir.TabIndex = 2;
            this.lblInstallDir.Text = "Installation directory";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Выберите директорию установки";
            // 
            // lblRecommend
            // 
            this.lblRecommend.Location = new Point(286, 59);
            this.lblRecommend.Name = "lblRecommend";
            this.lblRecommend.Size = new Size(250, 13);
            this.lblRecommend.TabIndex = 3;
            this.lblRecommend.Text = "Recommend";
            this.lblRecommend.TextAlign = ContentAlignment.TopRight;
            this.lblRecommend.Visible = false;
            // 
            // CtrlInstallDir
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblRecommend);
            this.Controls.Add(this.lblInstallDir);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtInstallDir);
            this.Name = "CtrlInstallDir";
            this.Padding = new Padding(50, 10, 30, 10);
            this.Size = new Size(600, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Collects the IIS settings for the web part: virtual directory, web site and application pool.
 * LoadIisConfig fills the site and pool lists from IIS through ServerManager, falling back to
 * Default Web Site and DefaultAppPool when nothing can be read. It then either selects defaults or
 * restores the earlier choices by name. ReadFromRegisrty looks up the saved site among the loaded
 * items, so the lists must be filled first. FillWebOptions copies the final values into
 * InstallOptions.WebOptions, and every edit updates that field's error icon and raises
 * OptionsChanged so the host can recheck ParamsAreCorrect.
 */
using Microsoft.Web.Administration;

using Microsoft.Win32;
using Scada.Setup.Code;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Scada.Setup.Controls
{
    public partial class CtrlWebOptions : UserControl
    {
        private const string DefaultVirtualDir = "Scada";
        private const string DefaultWebSite = "Default Web Site";
        private SetupType viewMode;

        private System.ComponentModel.IContainer components = null;
        private Label lblSite;
        private ComboBox cbPool;
        private Label lblVirtualDir;
        private TextBox txtVirtualDir;
        private ComboBox cbSite;
        private Label lblPool;
        private PictureBox pbVirtualDirError;
        private PictureBox pbSiteError;
        private PictureBox pbPoolError;


        public CtrlWebOptions()
        {
            InitializeComponent();
            Translate();
            InitialUse = true;
            ViewMode = SetupType.Install;
        }

        public bool InitialUse { get; set; }

        public SetupType ViewMode
        {
            get { return viewMode; }
            set
            {
                viewMode = value;
                // The pool is chosen only when installing. In other modes its label and list are
                // hidden, and ParamsAreCorrect ignores it.
                lblPool.Visible = cbPool.Visible = viewMode == SetupType.Install;
            }
        }

        public bool ParamsAreCorrect
        {
            get
            {
                // Valid when the virtual directory is not blank and a site is selected. A pool
                // must also be selected, unless the mode is Uninstall.
                return txtVirtualDir.Text.Trim() != "" && cbSite.SelectedIndex >= 0 && 
                    (viewMode == SetupType.Uninstall || cbPool.SelectedIndex >= 0);
            }
        }

        [System.ComponentModel.Category("Property Changed")]
        public event EventHandler OptionsChanged;

        private void Translate()
        {
            if (SetupUtils.UseRussian)
            {
                lblVirtualDir.Text = "Виртуальная директория";
                lblSite.Text = "Веб-сайт";
                lblPool.Text = "Пул приложений";
            }
        }

        /// <summary>
        /// When autoSelect is true, the lists are filled with defaults: Scada, Default Web Site and
        /// the auto pool entry. When it is false, the site and pool selected before the reload are
        /// restored by name.
        /// </summary>
        public void LoadIisConfig(bool autoSelect)
        {
            ServerManager serverMgr;

            try
            {
                serverMgr = new ServerManager();
            }
            catch
            {
                // With a null manager, reading serverMgr.Sites below throws. That catch absorbs
                // it, and the site list falls back to the default.
                serverMgr = null;
            }

            List<string> siteNames = new List<string>();

            try
            {
                foreach (Site site in serverMgr.Sites)
                {
                    siteNames.Add(site.Name);
                }

                // Sorting makes the order independent of IIS, and the index searches below rely on
                // this same order.
                siteNames.Sort();
            }
            catch
            {
                // Не удалось загрузить список веб-сайтов.
            }

            if (siteNames.Count == 0)
            {
                // At least one site is always present, so selecting index 0 later is valid.
                siteNames.Add(DefaultWebSite);
            }

            // The selection is captured before Items.Clear discards it, so a refresh can restore
            // it by name.
            string prevSiteName = cbSite.SelectedItem == null ? "" : cbSite.SelectedItem.ToString();
            cbSite.Items.Clear();
            cbSite.Items.AddRange(siteNames.ToArray());

            List<WebAppPool.PoolInfo> poolList = new List<WebAppPool.PoolInfo>();

            try
            {
                WebAppPool.FillPoolInfoList(poolList, serverMgr);
            }
            catch
            {
                // Не удалось получить информацию о пулах приложений
            }

            if (poolList.Count == 0)
            {
                // Marked as default and proper, so the pool list is never empty either.
                poolList.Add(new WebAppPool.PoolInfo() { Name = "DefaultAppPool", IsDefault = true, Proper = true });
            }

            string prevPoolName = cbPool.SelectedItem == null ? "" : cbPool.SelectedItem.ToString();
            cbPool.Items.Clear();
            // Index 0 is the auto-select entry, so pool list index i appears at combo index i + 1.
            cbPool.Items.Add(SetupUtils.UseRussian ? "<Выбрать автоматически>" : "<Auto select>");
            cbPool.Items.AddRange(poolList.ToArray());

            // заполнение по умолчанию
            if (autoSelect)
            {
                // The virtual directory is overwritten only in this mode. A refresh keeps whatever
                // the user typed.
                txtVirtualDir.Text = DefaultVirtualDir;

                int siteCnt = siteNames.Count;
                int defaultIndex = -1;

                for (int i = 0; i < siteCnt; i++)
                {
                    if (siteNames[i] == DefaultWebSite)
                    {
                        defaultIndex = i;
                        break;
                    }
                }

                // Prefers Default Web Site, otherwise the first site in sorted order. For example,
                // [Alpha, Default Web Site] gives index 1, and [Alpha, Beta] gives index 0.
                cbSite.SelectedIndex = defaultIndex < 0 ? 0 : defaultIndex;
                cbPool.SelectedIndex = 0;
            }
            // заполнение после обновления
            else
            {
                // If the previous site no longer exists, nothing is selected. ParamsAreCorrect
                // then stays false until the user picks a site.
                if (prevSiteName != "")
                {
                    int siteCnt = siteNames.Count;
                    for (int i = 0; i < siteCnt; i++)
                    {
                        if (prevSiteName == siteNames[i])
                        {
                            cbSite.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Starts at the auto-select entry, used when no pool was selected or the old one
                // is gone.
                int prevPoolIndex = 0;

                if (prevPoolName != "")
                {
                    int poolCnt = poolList.Count;
                    for (int i = 0; i < poolCnt; i++)
                    {
                        if (prevPoolName == poolList[i].Name)
                        {
                            // The +1 skips the auto entry. A match at list index 2 selects combo
                            // index 3.
                            prevPoolIndex = i + 1;
                            break;
                        }
                    }
                }

                cbPool.SelectedIndex = prevPoolIndex;
            }
        }

        /// <summary>
        /// Expects LoadIisConfig to have filled cbSite. A saved site name that is not in the list
        /// gives IndexOf -1, which leaves no site selected and shows the site error icon.
        /// </summary>
        public void ReadFromRegisrty()
        {
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).
                    OpenSubKey("Software\\SCADA\\ScadaSetup", false))
                {
                    if (regKey == null)
                    {
                        txtVirtualDir.Text = DefaultVirtualDir;
                        cbSite.SelectedIndex = cbSite.Items.IndexOf(DefaultWebSite);
                    }
                    else
                    {
                        txtVirtualDir.Text = regKey.GetValue("VirtualDir", DefaultVirtualDir).ToString();
                        // GetValue returns an object, but IndexOf compares by Equals, so a string
                        // value matches a string item.
                        cbSite.SelectedIndex = cbSite.Items.IndexOf(regKey.GetValue("WebSiteName", DefaultWebSite));
                    }
                }
            }
            catch
            {
                // Any registry failure falls back to the same defaults as a missing key.
                txtVirtualDir.Text = DefaultVirtualDir;
                cbSite.SelectedIndex = cbSite.Items.IndexOf(DefaultWebSite);
            }
        }

        public void FillWebOptions(InstallOptions.WebOptions webOpt)
        {
            if (webOpt == null)
                throw new ArgumentNullException("webOpt");

            webOpt.VirtualDir = txtVirtualDir.Text.Trim();
            // With a drop-down list, Text is the selected site's name, or empty when nothing is
            // selected.
            webOpt.SiteName = cbSite.Text;
            // The auto-select entry is a plain string, not a PoolInfo. The cast therefore gives
            // null and PoolName becomes "".
            webOpt.PoolName = (cbPool.SelectedItem as WebAppPool.PoolInfo)?.Name ?? "";
        }

        private void txtVirtualDir_TextChanged(object sender, EventArgs e)
        {
            // Each handler shows its field's error icon while the value is invalid, then notifies
            // the host.
            pbVirtualDirError.Visible = string.IsNullOrWhiteSpace(txtVirtualDir.Text);
            OnOptionsChanged();
        }

        private void cbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            pbSiteError.Visible = cbSite.SelectedIndex < 0;
            OnOptionsChanged();
        }

        private void cbPool_SelectedIndexChanged(object sender, EventArgs e)
        {
            pbPoolError.Visible = cbPool.SelectedIndex < 0;
            OnOptionsChanged();
        }

        private void OnOptionsChanged()
        {
            if (OptionsChanged != null)
                OptionsChanged(this, EventArgs.Empty);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlWebOptions));
            this.lblSite = new Label();
            this.cbPool = new ComboBox();
            this.lblVirtualDir = new Label();
            this.txtVirtualDir = new TextBox();
            this.cbSite = new ComboBox();
            this.lblPool = new Label();
            this.pbVirtualDirError = new PictureBox();
            this.pbSiteError = new PictureBox();
            this.pbPoolError = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbVirtualDirError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSiteError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPoolError)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSite
            // 
            this.lblSite.AutoSize = true;
            this.lblSite.Location = new Point(172, 83);
            this.lblSite.Name = "lblSite";
            this.lblSite.Size = new Size(49, 13);
            this.lblSite.TabIndex = 2;
            this.lblSite.Text = "Web site";
            // 
            // cbPool
            // 
            this.cbPool.BackColor = Color.Black;
            this.cbPool.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPool.FlatStyle = FlatStyle.Flat;
            this.cbPool.ForeColor = Color.White;
            this.cbPool.FormattingEnabled = true;
            this.cbPool.Location = new Point(175, 149);
            this.cbPool.Name = "cbPool";
            this.cbPool.Size = new Size(250, 21);
            this.cbPool.TabIndex = 5;
            this.cbPool.SelectedIndexChanged += new EventHandler(this.cbPool_SelectedIndexChanged);
            // 
            // lblVirtualDir
            // 
            this.lblVirtualDir.AutoSize = true;
            this.lblVirtualDir.Location = new Point(172, 34);
            this.lblVirtualDir.Name = "lblVirtualDir";
            this.lblVirtualDir.Size = new Size(79, 13);
            this.lblVirtualDir.TabIndex = 0;
            this.lblVirtualDir.Text = "Virtual directory";
            // 
            // txtVirtualDir
            // 
            this.txtVirtualDir.BackColor = Color.Black;
            this.txtVirtualDir.ForeColor = Color.White;
            this.txtVirtualDir.Location = new Point(175, 50);
            this.txtVirtualDir.Name = "txtVirtualDir";
            this.txtVirtualDir.Size = new Size(250, 20);
            this.txtVirtualDir.TabIndex = 1;
            this.txtVirtualDir.TextChanged += new EventHandler(this.txtVirtualDir_TextChanged);
            // 
            // cbSite
            // 
            this.cbSite.BackColor = Color.Black;
            this.cbSite.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSite.FlatStyle = FlatStyle.Flat;
            this.cbSite.ForeColor = Color.White;
            this.cbSite.FormattingEnabled = true;
            this.cbSite.Location = new Point(175, 99);
            this.cbSite.Name = "cbSite";
            this.cbSite.Size = new Size(250, 21);
            this.cbSite.TabIndex = 3;
            this.cbSite.SelectedIndexChanged += new EventHandler(this.cbSite_SelectedIndexChanged);
            // 
            // lblPool
            // 
            this.lblPool.AutoSize = true;
            this.lblPool.Location = new Point(172, 133);
            this.lblPool.Name = "lblPool";
            this.lblPool.Size = new Size(82, 13);
            this.lblPool.TabIndex = 4;
            this.lblPool.Text = "Application pool";
            // 
            // pbVirtualDirError
            // 
            this.pbVirtualDirError.Image = ((Image)(resources.GetObject("pbVirtualDirError.Image")));
            this.pbVirtualDirError.Location = new Point(431, 52);
            this.pbVirtualDirError.Name = "pbVirtualDirError";
            this.pbVirtualDirError.Size = new Size(16, 16);
            this.pbVirtualDirError.TabIndex = 6;
            this.pbVirtualDirError.TabStop = false;
            // 
            // pbSiteError
            // 
            this.pbSiteError.Image = ((Image)(resources.GetObject("pbSiteError.Image")));
            this.pbSiteError.Location = new Point(431, 101);
            this.pbSiteError.Name = "pbSiteError";
            this.pbSiteError.Size = new Size(16, 16);
            this.pbSiteError.TabIndex = 7;
            this.pbSiteError.TabStop = false;
            // 
            // pbPoolError
            // 
            this.pbPoolError.Image = ((Image)(resources.GetObject("pbPoolError.Image")));
            this.pbPoolError.Location = new Point(431, 151);
            this.pbPoolError.Name = "pbPoolError";
            this.pbPoolError.Size = new Size(16, 16);
            this.pbPoolError.TabIndex = 8;
            this.pbPoolError.TabStop = false;
            // 
            // CtrlWebOptions
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pbPoolError);
            this.Controls.Add(this.pbSiteError);
            this.Controls.Add(this.pbVirtualDirError);
            this.Controls.Add(this.cbSite);
            this.Controls.Add(this.lblPool);
            this.Controls.Add(this.txtVirtualDir);
            this.Controls.Add(this.lblVirtualDir);
            this.Controls.Add(this.cbPool);
            this.Controls.Add(this.lblSite);
            this.Name = "CtrlWebOptions";
            this.Padding = new Padding(50, 10, 50, 10);
            this.Size = new Size(600, 300);
            ((System.ComponentModel.ISupportInitialize)(this.pbVirtualDirError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSiteError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPoolError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

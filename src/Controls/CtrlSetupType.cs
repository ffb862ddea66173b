/*
 * Offers the first wizard choice as two buttons, install and uninstall. Each click is forwarded to
 * the host as InstallButtonClick or UninstallButtonClick, with this control as sender. The
 * captions come from the designer in English and are replaced by Russian ones when
 * SetupUtils.UseRussian is set.
 */
using Scada.Setup.Code;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scada.Setup.Controls
{
    public partial class CtrlSetupType : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Button btnInstall;
        private Button btnUninstall;

        public CtrlSetupType()
        {
            InitializeComponent();
            Translate();
        }

        /// <summary>
        /// Only the Russian case needs work, since InitializeComponent already sets the English
        /// captions.
        /// </summary>
        private void Translate()
        {
            if (SetupUtils.UseRussian)
            {
                btnInstall.Text = "УСТАНОВИТЬ";
                btnUninstall.Text = "УДАЛИТЬ";
            }
        }

        [System.ComponentModel.Category("Action")]
        public event EventHandler InstallButtonClick;

        [System.ComponentModel.Category("Action")]
        public event EventHandler UninstallButtonClick;

        /// <summary>
        /// The event is re-raised with the control as sender, so handlers never see the inner
        /// button.
        /// </summary>
        private void btnInstall_Click(object sender, EventArgs e)
        {
            OnInstallButtonClick();
        }

        /// <summary>
        /// Handled the same way as the install button, through its own event.
        /// </summary>
        private void btnUninstall_Click(object sender, EventArgs e)
        {
            OnUninstallButtonClick();
        }

        private void OnInstallButtonClick()
        {
            // Skips raising when no host has subscribed.
            if (InstallButtonClick != null)
                InstallButtonClick(this, EventArgs.Empty);
        }

        private void OnUninstallButtonClick()
        {
            if (UninstallButtonClick != null)
                UninstallButtonClick(this, EventArgs.Empty);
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
            this.btnInstall = new Button();
            this.btnUninstall = new Button();
            this.SuspendLayout();
            // 
            // btnInstall
            // 
            this.btnInstall.FlatStyle = FlatStyle.Flat;
            this.btnInstall.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnInstall.Location = new Point(225, 75);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new Size(150, 50);
            this.btnInstall.TabIndex = 0;
            this.btnInstall.Text = "INSTALL";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new EventHandler(this.btnInstall_Click);
            // 
            // btnUninstall
            // 
            this.btnUninstall.FlatStyle = FlatStyle.Flat;
            this.btnUninstall.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnUninstall.Location = new Point(225, 135);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new Size(150, 30);
            this.btnUninstall.TabIndex = 1;
            this.btnUninstall.Text = "UNINSTALL";
            this.btnUninstall.UseVisualStyleBackColor = true;
            this.btnUninstall.Click += new EventHandler(this.btnUninstall_Click);
            // 
            // CtrlSetupType
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnUninstall);
            this.Controls.Add(this.btnInstall);
            this.Name = "CtrlSetupType";
            this.Size = new Size(600, 300);
            this.ResumeLayout(false);
        }
    }
}

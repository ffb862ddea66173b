/*
 * Shows one centered hint asking the user to press Next. It is worded for installation or
 * uninstallation by ViewMode, and in Russian or English by SetupUtils.UseRussian.
 */
using Scada.Setup.Code;
using System.Drawing;
using System.Windows.Forms;

namespace Scada.Setup.Controls
{
    public partial class CtrlReadyToInstall : UserControl
    {
        private SetupType viewMode;

        private System.ComponentModel.IContainer components = null;
        private Label lblTip;

        public CtrlReadyToInstall()
        {
            InitializeComponent();
            // Going through the property runs its setter, which replaces the designer's English
            // text with the localized hint.
            ViewMode = SetupType.Install;
        }

        public SetupType ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                viewMode = value;

                if (viewMode == SetupType.Install)
                {
                    lblTip.Text = SetupUtils.UseRussian ? "Нажмите кнопку Далее, чтобы запустить процесс установки." :
                        "Click the Next button to start the installation process.";
                }
                else
                {
                    // Any mode other than Install gets the uninstall wording.
                    lblTip.Text = SetupUtils.UseRussian ? "Нажмите кнопку Далее, чтобы запустить процесс удаления." :
                        "Click the Next button to start the uninstallation process.";
                }
            }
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
            this.lblTip = new Label();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblTip.Location = new Point(53, 75);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new Size(494, 23);
            this.lblTip.TabIndex = 0;
            this.lblTip.Text = "Click the Next button to start the installation process.";
            this.lblTip.TextAlign = ContentAlignment.TopCenter;
            // 
            // CtrlReadyToInstall
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblTip);
            this.Name = "CtrlReadyToInstall";
            this.Padding = new Padding(50, 10, 50, 10);
            this.Size = new Size(600, 300);
            this.ResumeLayout(false);
        }
    }
}

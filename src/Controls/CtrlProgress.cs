/*
 * Shows the installation log as colored lines in a read-only rich text box and serves as the
 * IInstallLog that setup steps write to. Message types map to fixed colors. Writes from other
 * threads are marshalled to the UI thread before touching the box. The collected text can be saved
 * as a UTF-8 file, and links in the log open through the shell when clicked.
 */
using Scada.Setup.Code;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Scada.Setup.Controls
{
    public class CtrlProgress : UserControl, IInstallLog
    {
        private delegate void WriteLineDelegate(string s, Color color);

        private System.ComponentModel.IContainer components = null;
        private RichTextBox rtxtLog;
        private Panel pnlBorder;

        public CtrlProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Success is green, Warning orange and Error red. Any other type, including Default, gets
        /// the near-white text color.
        /// </summary>
        private Color GetColorByMessageType(LogMessageType logMessageType)
        {
            switch(logMessageType)
            {
                case LogMessageType.Success:
                    return Color.FromArgb(146, 187, 117);
                case LogMessageType.Warning:
                    return Color.FromArgb(201, 148, 99);
                case LogMessageType.Error:
                    return Color.FromArgb(212, 103, 112);
                default:
                    return Color.FromArgb(241, 241, 241);
            }
        }

        public void WriteLine(string s, Color color)
        {
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has appended the line, so lines from a worker
                // thread keep their order.
                Invoke(new WriteLineDelegate(WriteLine), s, color);
            }
            else
            {
                // Placing an empty selection at the end makes SelectionColor apply only to the
                // text appended next.
                rtxtLog.SelectionStart = rtxtLog.TextLength;
                rtxtLog.SelectionLength = 0;
                rtxtLog.SelectionColor = color;
                rtxtLog.AppendText(s + "\r\n");
                // Restores the box's own color so later text is not tinted by this line's color.
                rtxtLog.SelectionColor = rtxtLog.ForeColor;
            }
        }

        public void WriteLine(string s = "", LogMessageType logMessageType = LogMessageType.Default)
        {
            WriteLine(s, GetColorByMessageType(logMessageType));
        }

        public void SaveToFile(string fileName)
        {
            try
            {
                // Only plain text is written, so the colors are lost. Lines are rejoined with
                // CRLF.
                File.WriteAllText(fileName, string.Join("\r\n", rtxtLog.Lines), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // A failed save is reported in a message box and not rethrown, so the caller never
                // gets an exception.
                MessageBox.Show((SetupUtils.UseRussian ? "Ошибка при записи журнала в файл:\n" : "Error writing log to file:\n")
                    + ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void rtxtLog_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start(e.LinkText);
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
            this.rtxtLog = new RichTextBox();
            this.pnlBorder = new Panel();
            this.pnlBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtxtLog
            // 
            this.rtxtLog.BackColor = Color.Black;
            this.rtxtLog.BorderStyle = BorderStyle.None;
            this.rtxtLog.Dock = DockStyle.Fill;
            this.rtxtLog.Font = new Font("Consolas", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.rtxtLog.ForeColor = Color.White;
            this.rtxtLog.Location = new Point(0, 0);
            this.rtxtLog.Name = "rtxtLog";
            this.rtxtLog.ReadOnly = true;
            this.rtxtLog.Size = new Size(572, 285);
            this.rtxtLog.TabIndex = 0;
            this.rtxtLog.Text = "";
            this.rtxtLog.LinkClicked += new LinkClickedEventHandler(this.rtxtLog_LinkClicked);
            // 
            // pnlBorder
            // 
            this.pnlBorder.BorderStyle = BorderStyle.FixedSingle;
            this.pnlBorder.Controls.Add(this.rtxtLog);
            this.pnlBorder.Location = new Point(13, 0);
            this.pnlBorder.Name = "pnlBorder";
            this.pnlBorder.Size = new Size(574, 287);
            this.pnlBorder.TabIndex = 1;
            // 
            // CtrlProgress
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlBorder);
            this.Name = "CtrlProgress";
            this.Padding = new Padding(10, 0, 10, 10);
            this.Size = new Size(600, 300);
            this.pnlBorder.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

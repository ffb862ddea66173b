/*
 * Tests the progress page's log. Lines written from a worker thread must reach the rich text box
 * in the color of their message type. The saved file must be UTF-8 with CRLF line ends. A failed
 * save must show an error window instead of throwing. A clicked link must be passed to the shell
 * to open.
 */
using Scada.Setup.Code;
using Scada.Setup.Controls;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Scada.Setup.Tests
{
    public class CtrlProgressTests
    {
        [Fact]
        public void LinesFromAWorkerThreadAppearInTheirColor()
        {
            using (var host = new Host<CtrlProgress>())
            {
                RichTextBox rtxtLog = host.Find<RichTextBox>("rtxtLog");
                IInstallLog log = host.Page;
                log.WriteLine("Start");
                // Writes from a non-UI thread, so the page has to move the call onto the UI
                // thread.
                var worker = new Thread(() => log.WriteLine("Copied", LogMessageType.Success));
                worker.Start();

                // Pumps the message queue until the worker ends, so that a write handed to the UI
                // thread is processed while this thread waits.
                while (worker.IsAlive)
                {
                    Application.DoEvents();
                }

                // Each WriteLine ends its line, so Lines has a trailing empty entry.
                Assert.Equal(new[] { "Start", "Copied", "" }, rtxtLog.Lines);
                rtxtLog.Select(rtxtLog.Text.IndexOf("Copied"), 6);
                // Selects the six characters of "Copied" to read the color that Success gives.
                Assert.Equal(Color.FromArgb(146, 187, 117).ToArgb(), rtxtLog.SelectionColor.ToArgb());
                rtxtLog.Select(0, 5);
                // Selects the five characters of "Start", which was written with the Default type.
                Assert.Equal(Color.FromArgb(241, 241, 241).ToArgb(), rtxtLog.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void LogIsSavedAsUtf8WithCrLf()
        {
            using (var host = new Host<CtrlProgress>())
            {
                string fileName = Path.GetTempFileName();
                host.Page.WriteLine("Установка");
                // The color passed with a line affects only its display; the saved text below
                // holds no trace of it.
                host.Page.WriteLine("Done", Color.Red);
                host.Page.SaveToFile(fileName);
                // The Cyrillic line shows that the encoding round-trips as UTF-8.
                Assert.Equal("Установка\r\nDone\r\n", File.ReadAllText(fileName, Encoding.UTF8));
                File.Delete(fileName);
            }
        }

        [Fact]
        public void SaveErrorIsShownNotThrown()
        {
            using (var host = new Host<CtrlProgress>())
            using (var timer = new System.Windows.Forms.Timer() { Interval = 100 })
            {
                bool shown = false;
                // The timer ticks inside the modal loop of the error window that SaveToFile opens,
                // closes that window and lets SaveToFile return; without it the call would not
                // come back.
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Text == "Ошибка")
                        {
                            shown = true;
                            form.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                // The folder does not exist, so the write fails.
                host.Page.SaveToFile(Path.Combine(Path.GetTempPath(), "no such folder", "log.txt"));
                Assert.True(shown);
            }
        }

        [Fact]
        public void ClickedLinkIsHandedToTheShell()
        {
            using (var host = new Host<CtrlProgress>())
            {
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                string script = Path.Combine(dir, "open.sh");
                // The script leaves a marker file next to itself, which shows that it was run;
                // chmod makes it executable on a Unix-like host.
                File.WriteAllText(script, "#!/bin/sh\ntouch \"$0.opened\"\n");
                Process.Start("chmod", "+x " + script).WaitForExit();

                // OnLinkClicked is protected, so reflection is used to raise the click as the
                // control would.
                typeof(RichTextBox).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(host.Find<RichTextBox>("rtxtLog"), new object[] { new LinkClickedEventArgs(script) });

                // The shell starts the script asynchronously, so the test polls for up to 100 × 50
                // ms, that is five seconds.
                for (int i = 0; i < 100 && !File.Exists(script + ".opened"); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.True(File.Exists(script + ".opened"));
                Directory.Delete(dir, true);
            }
        }
    }
}

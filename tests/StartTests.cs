/*
 * Covers what a fresh start of Form1 leaves behind: its controls placed directly on the form, the
 * first-start and upgrade flags cleared, the trial day count, and the tray exit prompt. The trial
 * test writes an end date into the registry and runs the timer tick by hand instead of waiting for
 * it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using User32;
using WindowsFormsApplication.Properties;
using Xunit;

namespace WindowsFormsApplication.Tests
{
    public class StartTests : Ui
    {
        [Fact]
        public void StartShowsTheMainWindowClearsFirstStartAndUpgradesSettings()
        {
            using (Form1 form = Started())
            {
                foreach (string name in new[] { "pictureBox1", "textBox4", "button4", "button7", "button8", "button3", "button1" })
                {
                    // Each named control must sit directly on the form, not inside a container.
                    Assert.Same(form, Get<Control>(form, name).Parent);
                }
                // Start must raise a message box whose text begins with this key followed by ": ".
                Assert.Contains(Boxes, box => box.StartsWith("MS4yLjcubWlzYy50ZXh0LjA=: "));
                Assert.False(Settings.Default.firststart);
                Assert.False(Settings.Default.CallUpgrade);
            }
        }

        [Fact]
        public void FirstStartLeavesThirteenDaysAndAnEndedTrialTurnsTheButtonsOff()
        {
            using (Form1 form = Started())
            {
                // After a first start the trial shows 13 days left and Form7 is not open.
                Assert.Equal(13, Settings.Default.dayst);
                Assert.Null(Open<Form7>());

                string ended = DateTime.Now.Date.AddDays(-1).ToShortDateString();
                // Stores yesterday's date, encrypted and Base64-encoded, under this registry value
                // so the trial reads as ended.
                Registry.CurrentUser.OpenSubKey(@"Software\WindowsFormsApplication", true).SetValue("MS4yLjcubWlzYy50ZXh0Ljc5Mw==",
                    Convert.ToBase64String(EncryptC.Encryption(ended, "MS4yLjcubWlzYy50ZXh0Ljc3MQ==")));
                // The tick is called directly so the check runs now instead of on the timer.
                form.timer9_Tick(null, EventArgs.Empty);

                Assert.NotNull(Open<Form7>());
                Assert.False(Get<Button>(form, "button4").Enabled);
                Assert.False(Get<Button>(form, "button7").Enabled);
                // With the trial over, Form7 opens and the start, network and settings buttons
                // turn off.
                Assert.False(Get<Button>(form, "button8").Enabled);
            }
        }

        [Fact]
        public void TrayExitAsksOnlyWhetherToClose()
        {
            using (Form1 form = Started())
            {
                // Clearing Boxes first means only the exit prompt is counted.
                Boxes.Clear();
                Get<ToolStripMenuItem>(form, "exitToolStripMenuItem").PerformClick();
                Assert.Single(Boxes);
                // Exactly one box is shown and the form stays undisposed after the click.
                Assert.False(form.IsDisposed);
            }
        }
    }
}

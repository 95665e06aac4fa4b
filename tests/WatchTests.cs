/*
 * Runs the watch modes against the VPN link toggled by Vpn: task mode, started by button4,
 * launches programs from Other/Programs.txt and reports drops; network mode, started by button7,
 * takes the LAN adapter down on a drop and brings it back on a second click. Manual detection
 * swaps the default check for a fixed VPN address set in Form2. Each step is polled with Within,
 * since the watch reacts on its own timers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WindowsFormsApplication.Properties;
using Xunit;

namespace WindowsFormsApplication.Tests
{
    // The watch jobs, run in the lab: the VPN goes down and up under stubs/vpn.
    public class WatchTests : Ui
    {
        [Fact]
        public void TaskModeStartsTheListedProgramsAndNotifiesADrop()
        {
            string marker = Path.Combine(Path.GetTempPath(), "started-" + Guid.NewGuid());
            string program = marker + ".sh";
            // The listed program is a shell script that only creates a marker file, so its start
            // can be checked from outside.
            File.WriteAllText(program, "#!/bin/sh\ntouch " + marker + "\n");
            // The script needs the execute bit to be started directly by path.
            Run("chmod", "+x " + program);
            // Programs.txt lists a name, then the program path, then two True lines.
            File.WriteAllText(Path.Combine(Folder, "Other", "Programs.txt"), "marker\n" + program + "\nTrue\nTrue\n");
            Settings.Default.customvpnb = true;
            Settings.Default.alarmsound = true;
            string alarm = Path.Combine(Folder, "alarm.mp3");
            File.WriteAllText(alarm, "");
            Vpn("up");
            using (Form1 form = Started())
            {
                TextBox status = Get<TextBox>(form, "textBox4");
                Get<Button>(form, "button4").PerformClick();
                Assert.Equal("Monitoring ...", status.Text);
                // The program must be started within 3 seconds of the watch starting.
                Assert.True(Within(3000, () => File.Exists(marker)));

                Vpn("down");
                // A drop must show Form4 and set the status to "Client Down".
                Assert.True(Within(5000, () => Open<Form4>() != null && status.Text == "Client Down"));

                string winmm = Environment.GetEnvironmentVariable("WINMM_LOG");
                // The WINMM_LOG file is emptied after the drop, so the check below counts only
                // play commands sent from here on.
                File.WriteAllText(winmm, "");
                Vpn("up");
                Assert.True(Within(5000, () => status.Text == "Running" && Open<Form4>() == null));
                // Between emptying the log and recovery, exactly one play command must be sent.
                Assert.Single(File.ReadAllLines(winmm), line => line.StartsWith("play "));
                // alarm.mp3 sits in the shared Folder, so it is removed before later tests run.
                File.Delete(alarm);
            }
        }

        [Fact]
        public void NetworkModeCutsTheAdaptersOnADropAndRestoresThem()
        {
            string log = Path.Combine(Folder, "Info", "logging.txt");
            // logging.txt is emptied so the "Update 'networkoff'" line can only come from this
            // drop.
            File.WriteAllText(log, "");
            Settings.Default.customvpnb = true;
            Vpn("up");
            using (Form1 form = Started())
            {
                Button network = Get<Button>(form, "button7");
                network.PerformClick();
                Vpn("down");
                Assert.True(Within(5000, () => File.ReadAllText(log).Contains("Update 'networkoff'")));
                Assert.True(Settings.Default.networkoff);
                // On the drop the LAN link lan0 is set down and networkoff is recorded as true.
                Assert.Equal("down", Link("lan0"));

                network.PerformClick();
                // A second click on button7 must bring lan0 back up and clear networkoff within 10
                // seconds.
                Assert.True(Within(10000, () => Link("lan0") == "up" && !Settings.Default.networkoff));
            }
        }

        [Fact]
        public void ManualDetectionReadsConnectedThenDisconnected()
        {
            Vpn("up");
            using (Form1 form = Started())
            {
                Get<Button>(form, "button8").PerformClick();
                Form2 settings = Open<Form2>();
                Get<Button>(settings, "button31").PerformClick();
                // A left-button MouseDown on radioButton2 switches the settings window to manual
                // detection before the address is typed.
                Call(settings, "radioButton2_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Get<TextBox>(settings, "textBox2").Text = "10.8.0.1";
                Get<Button>(settings, "button32").PerformClick();
                Assert.False(Settings.Default.detdef);
                Assert.Equal("10.8.0.1", Settings.Default.vpnip);

                TextBox status = Get<TextBox>(form, "textBox4");
                Get<Button>(form, "button4").PerformClick();
                Assert.True(Within(8000, () => status.Text == "Connected"));

                Vpn("down");
                // Once the link drops, the status must read "Disconnected" and Form4 must open
                // within 10 seconds.
                Assert.True(Within(10000, () => status.Text == "Disconnected" && Open<Form4>() != null));
            }
        }

        [Fact]
        public void ManualDetectionTakesAPingWithNoReplyForADrop()
        {
            Settings.Default.autostarttask = true;
            using (Form1 form = Started())
            {
                // A null reply stands for a ping that got no answer: a "No response from" box
                // appears and the status reads "Disconnected".
                form.DisplayReply(null);
                Assert.Contains(Boxes, box => box.Contains("No response from"));
                Assert.Equal("Disconnected", Get<TextBox>(form, "textBox4").Text);
            }
        }
    }
}

/*
 * Drives the client end to end against stub programs: each test fills Settings.Default, builds a
 * Form1 or Form2, clicks buttons or calls methods by name, then checks files, settings, message
 * boxes and the status text. Work done by background processes and timers is polled with Within
 * under a deadline rather than awaited. Vpn("up") and Vpn("down") toggle the link so the client
 * sees a connection come and go. Message boxes the client raises are gathered in Boxes, so
 * assertions match on their text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using User32;
using WindowsFormsApplication.Properties;
using Xunit;

namespace WindowsFormsApplication.Tests
{
    // OpenVPN, the settings window, the reminder, the alarm sound and the public IP, on their stand-ins.
    public class ClientTests : Ui
    {
        /// <summary>
        /// The test encrypts credentials with this key and expects them to decrypt with it after
        /// Form2 saves, so it has to be the key the settings window uses.
        /// </summary>
        const string SaveKey = "uNlb0dJhfFftswUC2hP04VRUfmDfhMYG";

        [Fact]
        public void OpenVpnConnectLogsTheClientAndBringsTheVpnUp()
        {
            // Starting with the link down means a later "Running" can only come from the connect
            // button.
            Vpn("down");
            string config = Config("remote vpnserver\n");
            // Pointing filename at the stub openvpn binary makes the connect run it instead of a
            // real client.
            Settings.Default.filename = Stub("bin/openvpn.exe");
            Settings.Default.config = config;
            using (Form1 form = Started())
            {
                Get<Button>(form, "button8").PerformClick();
                Form2 settings = Open<Form2>();
                Get<TextBox>(settings, "textBox5").Text = "alice";
                Get<TextBox>(settings, "textBox6").Text = "secret";
                // Saving the settings window with a user and password must write user.dat beside
                // the config file.
                Get<Button>(settings, "button9").PerformClick();
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(config), "user.dat")));

                Get<Button>(form, "button4").PerformClick();
                string log = Path.Combine(Folder, "openvpnlog.txt");
                Assert.NotNull(Open<Form5>());
                // Polls for up to 8 seconds until the log exists and holds the completion line
                // that ends the connect.
                Assert.True(Within(8000, () => File.Exists(log) && Shared(log).Contains("Initialization Sequence Completed")));
                // The log must name the user typed above, showing the credentials from user.dat
                // reached the client.
                Assert.Contains("for user alice", Shared(log));
                Assert.True(Within(8000, () => Get<TextBox>(form, "textBox4").Text == "Running"));
                Get<Process>(form, "p2").CancelOutputRead();
                // Once connected, user.dat must not hold the user name in readable form.
                Assert.DoesNotContain("alice", File.ReadAllText(Path.Combine(Path.GetDirectoryName(config), "user.dat")));
            }
        }

        [Fact]
        public void OpenvpnloginStopsWithoutUserDatOrCredentials()
        {
            Settings.Default.config = Config("remote vpnserver\n");
            // A stored user but no user.dat next to the config must end in the missing-login-file
            // message.
            Settings.Default.vpnuser = "stored";
            Settings.Default.stop = true;
            using (Form1 form = new Form1())
            {
                Call(form, "openvpnlogin");
                Assert.Contains(Boxes, box => box.Contains("Login file not found!"));
                // That failure must also clear the stop flag that was set above.
                Assert.False(Settings.Default.stop);

                // With no stored user either, the message changes to the missing-credentials one.
                Settings.Default.vpnuser = "";
                Call(form, "openvpnlogin");
                Assert.Contains(Boxes, box => box.Contains("Login credentials not found!"));
            }
        }

        [Fact]
        public void SettingsSaveKeepsWhatItDoesNotChangeAndTheGuiButtonsEditTheConfig()
        {
            string config = Config("remote vpnserver\n");
            Settings.Default.config = config;
            Settings.Default.predns = "10.0.2.3";
            Settings.Default.altdns = "10.0.2.4";
            Settings.Default.verurl1 = "http://one.example/";
            Settings.Default.verurl2 = "http://two.example/";
            Settings.Default.interval = 3000;
            Settings.Default.alarmsound = true;
            Settings.Default.xlayer = true;
            // Credentials are stored as Base64 of the encrypted bytes, the form the Decryption
            // calls below read back.
            Settings.Default.vpnuser = Convert.ToBase64String(EncryptC.Encryption("bob", SaveKey));
            Settings.Default.vpnpass = Convert.ToBase64String(EncryptC.Encryption("pw", SaveKey));
            using (Form2 settings = new Form2())
            {
                settings.Show();
                // Saving without editing anything must leave every setting above as it was,
                // credentials included.
                Get<Button>(settings, "button9").PerformClick();
            }
            Assert.Equal("10.0.2.3", Settings.Default.predns);
            Assert.Equal("10.0.2.4", Settings.Default.altdns);
            Assert.Equal("http://one.example/", Settings.Default.verurl1);
            Assert.Equal("http://two.example/", Settings.Default.verurl2);
            Assert.Equal(3000, Settings.Default.interval);
            Assert.True(Settings.Default.alarmsound && Settings.Default.xlayer);
            Assert.Equal("bob", EncryptC.Decryption(Settings.Default.vpnuser, SaveKey));
            Assert.Equal("pw", EncryptC.Decryption(Settings.Default.vpnpass, SaveKey));

            using (Form2 settings = new Form2())
            {
                settings.Show();
                Get<Button>(settings, "button37").PerformClick();
                // button37 must add exactly one line with this value to the config and set
                // extovpngui; button38 must take the line out again while keeping the rest of the
                // config.
                Assert.Single(File.ReadAllLines(config), line => line == "vvc/m7WwvFjTeYPyO5xVeA==");
                Assert.True(Settings.Default.extovpngui);

                Get<Button>(settings, "button38").PerformClick();
                Assert.DoesNotContain("vvc/m7WwvFjTeYPyO5xVeA==", File.ReadAllText(config));
                Assert.Contains("remote vpnserver", File.ReadAllText(config));
                Assert.False(Settings.Default.extovpngui);
            }
        }

        [Fact]
        public void TheReminderRenewsTheLladdrAndMovesTheDayOn()
        {
            // The config starts with a known lladdr so the test can tell that the tick replaced
            // it.
            string config = Config("remote vpnserver\nlladdr 02:00:00:00:00:01\n");
            Settings.Default.config = config;
            Settings.Default.filename = Stub("bin/openvpn.exe");
            Settings.Default.reminder = true;
            Settings.Default.autoid = true;
            Settings.Default.year = DateTime.Now.Year;
            // Setting days to today's day of the year makes the reminder due on this tick.
            Settings.Default.days = DateTime.Now.DayOfYear;
            using (Form1 form = new Form1())
            {
                Call(form, "timer11_Tick", null, EventArgs.Empty);
            }
            string lladdr = File.ReadAllLines(config).Single(line => line.StartsWith("lladdr "));
            // The new lladdr must be six lowercase hex pairs joined by colons, and the other
            // config lines must survive the rewrite.
            Assert.Matches("^lladdr [0-9a-f]{2}(:[0-9a-f]{2}){5}$", lladdr);
            Assert.NotEqual("lladdr 02:00:00:00:00:01", lladdr);
            Assert.Contains("remote vpnserver", File.ReadAllText(config));
            // The next reminder lands 30 days on: on day 100 of the year, days becomes 130.
            Assert.Equal(DateTime.Now.DayOfYear + 30, Settings.Default.days);
        }

        [Fact]
        public void RecalculateCarriesTheReminderDayIntoTheNewYear()
        {
            int lastYear = DateTime.Now.Year - 1;
            Settings.Default.year = lastYear;
            // Day 370 of last year lies past its end, so recalculate must carry it over: if last
            // year had 365 days, 370 - 365 = 5.
            Settings.Default.days = 370;
            using (Form2 settings = new Form2())
            {
                settings.recalculate();
                Assert.Equal(370 - (DateTime.IsLeapYear(lastYear) ? 366 : 365), Settings.Default.days);
                Assert.Equal(DateTime.Now.Year, Settings.Default.year);

                // With year now current, a second call must leave days alone rather than subtract
                // again.
                settings.recalculate();
                Assert.Equal(370 - (DateTime.IsLeapYear(lastYear) ? 366 : 365), Settings.Default.days);
            }
        }

        [Fact]
        public void TheAlarmSoundOpensPlaysAndClosesOnADrop()
        {
            // The file named by WINMM_LOG is where the tests read the MCI command strings the
            // client sent; it is emptied first so only this test's commands match.
            string winmm = Environment.GetEnvironmentVariable("WINMM_LOG");
            File.WriteAllText(winmm, "");
            // An empty notification.mp3 is enough, since only the commands naming it are checked.
            File.WriteAllText(Path.Combine(Folder, "notification.mp3"), "");
            Settings.Default.alarmsound = true;
            Settings.Default.customvpnb = true;
            Vpn("up");
            using (Form1 form = Started())
            {
                // button7 starts a watch while the link is up, so the following Vpn("down") is
                // seen as a drop.
                Get<Button>(form, "button7").PerformClick();
                Vpn("down");
                Assert.True(Within(5000, () => File.ReadAllText(winmm).Contains("play MediaFile")));
                Assert.Matches("open \".*notification.mp3\" type mpegvideo alias MediaFile", File.ReadAllText(winmm));
                // The sound must be opened under the alias MediaFile, played, and closed again
                // within 15 seconds.
                Assert.True(Within(15000, () => File.ReadAllText(winmm).Contains("close MediaFile")));
            }
        }

        [Fact]
        public void GetPublicIPReadsTheCallersAddressFromTheIpCheck()
        {
            // The ipcheck stub listens on port 8089 and is polled until it accepts a TCP
            // connection, so the request below cannot run before it is ready.
            using (Process ipcheck = Process.Start(new ProcessStartInfo(Stub("ipcheck"), "8089") { UseShellExecute = false }))
            {
                Assert.True(Within(5000, () =>
                {
                    try
                    {
                        new TcpClient("127.0.0.1", 8089).Close();
                        return true;
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                }));
                // http_proxy sends the client's HTTP request to the stub, which answers with the
                // address the request came from, here 127.0.0.1.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8089");
                try
                {
                    using (Form1 form = new Form1())
                    {
                        Assert.Equal("127.0.0.1", form.GetPublicIP());
                    }
                }
                finally
                {
                    // Killing the stub in finally frees port 8089 even when the assertion fails.
                    ipcheck.Kill();
                }
            }
        }
    }
}

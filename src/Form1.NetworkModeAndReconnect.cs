/*
 * Carries the VPN-loss response. The start/stop button arms detection timers, and each tick
 * compares a fresh address with a reference captured while the VPN was up. On a mismatch,
 * detect2off cuts the network by releasing the DHCP lease on every adapter, shows alerts and
 * starts a scrolling warning. timer5 polls until the VPN is online and then hands over to the
 * detection timers chosen by the detdef setting: timer1 or timer2 when true, timer14 when false.
 * The settings flags stop and networkoff decide which branch the next button click takes. The file
 * also holds the tray and menu handlers, the exit path, WMI lease release and renew, launching
 * user-listed programs and picking a local IPv4 address.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace WindowsFormsApplication
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// Three-way toggle. If networkoff is set, the cut state is ended: all monitors stop and
        /// timer10 starts. If stop is set, monitoring is running and is switched off. Otherwise
        /// monitoring starts, at once when the VPN is already up, or after launching a connection
        /// and letting timer5 wait for it.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {   
            if (Properties.Settings.Default.networkoff == true)
            {
                // Makes the ScrollTextbox thread leave its loop at its next 100 ms step.
                marqoff = true;
                textBox4.Text = "";
                timer1.Enabled = false;
                timer2.Enabled = false;
                timer4.Enabled = false;
                timer5.Enabled = false;
                timer6.Enabled = false;
                timer7.Enabled = false;
                timer8.Enabled = false;
                timer9.Enabled = false;
                timer10.Enabled = true;
                timer11.Enabled = false;
                timer12.Enabled = false;
                timer13.Enabled = false;
                timer14.Enabled = false;
                timer15.Enabled = false;
                button7.Image = Properties.Resources.button2d;

                // timer16 is started only when detdef is true; otherwise the user is told and it
                // stays off.
                if (Properties.Settings.Default.detdef == false)
                {
                    MessageBox.Show("Only in detection method 'AUTO' and 'MANUEL'.", "Info:");
                    timer1.Enabled = false;
                    timer16.Enabled = false;
                }
                else
                {
                    timer16.Enabled = true;
                }
            }
            else
            {
                if (Properties.Settings.Default.stop == true)
                {
                    if (Properties.Settings.Default.autoupdate)
                    {
                        // CancelAsync throws unless WorkerSupportsCancellation is true, so the
                        // flag is set first.
                        backgroundWorker1.WorkerSupportsCancellation = true;
                        backgroundWorker1.CancelAsync();
                        backgroundWorker1.Dispose();
                    }

                    pictureBox1.Image = Properties.Resources.vpncheckoff;
                    openvpnrun = true;
                    counter2 = 0;
                    TimerOff();
                    textBox4.Text = "";
                    button4.Image = Properties.Resources.button1;
                    button7.Image = Properties.Resources.button2;
                    Properties.Settings.Default.stop = false;
                    Properties.Settings.Default.Save();

                    // dnsfix reads the resetdhcp field, so it is set before the call: true here
                    // when stopping, false on the start path below.
                    if (Properties.Settings.Default.dnsl == true)
                    {
                        resetdhcp = true;
                        dnsfix();
                    }                 
                }
                else
                {
                    // stop is saved as true before checking the VPN, so the next click takes the
                    // stop branch even if this start attempt returns early.
                    Properties.Settings.Default.stop = true;
                    Properties.Settings.Default.Save();
                    timer1.Enabled = false;
                    timer8.Enabled = false;
                    CheckVpnOnline();
                    // These two flags select what timer5 does once the VPN is up: arm timer2 or
                    // timer14, rather than running the user's programs.
                    Properties.Settings.Default.autostartnet = true;
                    Properties.Settings.Default.autostarttask = false;
                    Properties.Settings.Default.Save();

                    // With detdef false, timer14 does the checking and needs both vpnip and vpnip2
                    // to be set; timer1 is left off either way.
                    if(Properties.Settings.Default.detdef == false)
                    {
                        if (Properties.Settings.Default.vpnip.Length > 0 && Properties.Settings.Default.vpnip2.Length > 0)
                        {
                            timer14.Enabled = true;
                        }
                        else
                        {
                            MessageBox.Show("Only in detection method 'MANUEL'.", "Error:");
                        }

                        timer1.Enabled = false;
                    }
                    else
                    {
                        // VPN already up: arm detection at once and skip the connection attempt.
                        if (vpnonline == true)
                        {
                            startupsw = 0;

                            if(Properties.Settings.Default.detdef == true)
                            {
                                timer2.Enabled = true;
                                timer14.Enabled = false;
                            }
                            else
                            {
                                timer2.Enabled = false;
                                timer5.Enabled = false;
                                timer14.Enabled = true;
                            }

                            // Any alert window still open from an earlier cut is closed.
                            Form4 f4eo = (Form4)IsFormAlreadyOpen(typeof(Form4));
                            if (f4eo != null) { f4eo.Close(); }
                            pictureBox1.Image = Properties.Resources.vpncheckon;
                            button7.Image = Properties.Resources.button2d;

                            if (Properties.Settings.Default.dnsl == true)
                            {
                                resetdhcp = false;
                                dnsfix();
                            }

                            textBox4.Text = "";
                            notifyIcon1.ShowBalloonTip(5, "", "", ToolTipIcon.None);
                            // GetIP1 is called here so timer2 has a reference address to compare
                            // with GetIP2 on every tick.
                            GetIP1();
                            vopn();

                            // When the last line of the client's config file, as read by vopn,
                            // equals this marker, the whole file is read, passed with the key
                            // string to User32.EncryptC.Encryption, and replaced by the Base64 of
                            // the result.
                            if (vopnstr == "<OpenVPNUIDLL>")
                            {
                                string path = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\OpenVPN GUI.dll.config";
                                StreamReader sr = new StreamReader(path);
                                string doneString1 = sr.ReadToEnd();
                                sr.Close();
                                byte[] done = User32.EncryptC.Encryption(doneString1, "protect");
                                string done3 = Convert.ToBase64String(done);
                                StreamWriter sw = new StreamWriter(path);
                                sw.Write(done3);
                                sw.Close();
                            }
                        }
                        else
                        {
                            // VPN not up yet. A connection is launched here unless customvpnb is
                            // set; in that case only the waiting timers start.
                            if (Properties.Settings.Default.customvpnb == false)
                            {
                                if (Properties.Settings.Default.ras == true)
                                {
                                    // The dial-up path; if the user or password setting is empty
                                    // after login, it returns without arming timer5.
                                    login();

                                    if (Properties.Settings.Default.user.Length > 0 & Properties.Settings.Default.password.Length > 0)
                                    {
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    // The other path needs an ovpn config path; without one,
                                    // everything stops and the user is told.
                                    if (Properties.Settings.Default.config.Length == 0)
                                    {
                                        TimerOff();
                                        textBox4.Text = "";
                                        MessageBox.Show("Create an ovpn-Connection in Application Settings.", "Error:");
                                        return;
                                    }
                                    else
                                    {
                                        openvpnlogin();
                                        openvpnrun = false;
                                    }
                                }
                            }

                            pictureBox1.Image = Properties.Resources.vpncheckoff;
                            textBox4.Text = "";
                            notifyIcon1.ShowBalloonTip(5, "", "", ToolTipIcon.None);
                            // timer5 polls CheckVpnOnline and arms detection once the VPN reports
                            // online.
                            timer16.Enabled = true;
                            timer5.Enabled = true;
                        }                             
                    }                    
                }
            }
        }

        /// <summary>
        /// Pauses whichever of timer1, timer2 and timer6 is running and remembers it in the
        /// matching timerNsave flag. It then refreshes the route check and the reference address,
        /// and restarts the paused timer. Each block disables all three timers, so only the first
        /// running one in the order timer1, timer2, timer6 is recorded and restarted. timer1 and
        /// timer2 come back as themselves when detdef is true and as timer14 otherwise; timer6
        /// always comes back as itself.
        /// </summary>
        private void nchange()
        {
            if (timer1.Enabled == true)
            {
                timer1.Enabled = false;
                timer2.Enabled = false;
                timer6.Enabled = false;
                timer1save = true;
                nchangebool = false;
            }

            if (timer2.Enabled == true)
            {
                timer1.Enabled = false;
                timer2.Enabled = false;
                timer6.Enabled = false;
                timer2save = true;
                nchangebool = false;
            }

            if (timer6.Enabled == true)
            {
                timer1.Enabled = false;
                timer2.Enabled = false;
                timer6.Enabled = false;
                timer6save = true;
                nchangebool = false;
            }

            // The route check and the new reference address are taken while the detection timers
            // are off.
            checkroute();
            GetIP1();

            if (timer1save == true)
            {
                if(Properties.Settings.Default.detdef == true)
                {
                    timer1.Enabled = true;
                }
                else
                {
                    timer14.Enabled = true;
                }
                
                timer1save = false;
            }

            if (timer2save == true)
            {
                if (Properties.Settings.Default.detdef == true)
                {
                    timer2.Enabled = true;
                }
                else
                {
                    timer14.Enabled = true;
                }

                timer2save = false;
            }

            if (timer6save == true)
            {
                timer6.Enabled = true;
                timer6save = false;
            }
        }

        private void timer2_Tick(object sender, EventArgs e)
        {
            if (nchangebool == true)
            {
                nchange();
            }

            // With xlayer, ras and a vpn name set, timer19 is kept running; when xlayerpptp has
            // been raised, it is cleared and the cut happens without comparing addresses.
            if (Properties.Settings.Default.xlayer == true && Properties.Settings.Default.ras == true && Properties.Settings.Default.vpn.Length > 0)
            {
                timer19.Enabled = true;

                if(xlayerpptp == true)
                {
                    xlayerpptp = false;
                    timer2.Enabled = false;
                    detect2off();
                    return;
                }
            }

            GetIP2();

            if (GetIP1s != GetIP2s)
            {
                detect2off();
            }
        }

        /// <summary>
        /// Response to a lost VPN. It shows the alert window (with a sound), kills the VPN client
        /// process, stops the monitors and releases every DHCP lease. It then starts the marquee
        /// and saves networkoff, so the next button7 click takes the restore branch. When running
        /// as administrator, it appends a line to Info\logging.txt.
        /// </summary>
        private void detect2off()
        {
            timer19.Enabled = false;

            if (Properties.Settings.Default.notifywindow == true)
            {
                Form4 f4eo = (Form4)IsFormAlreadyOpen(typeof(Form4));
                if (f4eo == null)
                {
                    if (Properties.Settings.Default.alarmsound == true)
                    {
                        // startupsw of 0 plays the sound; any other value skips it once and resets
                        // it to 0, so the next cut plays it.
                        if (startupsw == 0)
                        {
                            string path = startpath2.Substring(0, startpath2.Length - filel) + "\\notification.mp3";

                            if (File.Exists(path))
                            {
                                MP3Player player = new MP3Player();
                                player.Open(path);
                                player.Play(false);
                                timer20.Enabled = true;
                            }
                        }
                        else
                        {
                            startupsw = 0;
                        }
                    }

                    f4eo = new Form4();
                    f4eo.Show();
                }
            }

            // Only in the non-dial-up mode: processes named after the config file (without
            // extension) are killed and awaited. Any failure is ignored, so the cut still goes
            // ahead.
            if (Properties.Settings.Default.ras == false)
            {
                try
                {
                    if (Properties.Settings.Default.customvpnb == false)
                    {
                        Process[] controlprocessCollection = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Properties.Settings.Default.config));

                        foreach (Process controlprocess in controlprocessCollection)
                        {
                            controlprocess.Kill();
                            controlprocess.WaitForExit();
                        }
                    }
                }
                catch (Exception) { }
            }

            openvpnrun = false;
            pictureBox1.Image = Properties.Resources.vpncheckoff;
            timer1.Enabled = false;
            timer2.Enabled = false;
            timer4.Enabled = false;
            timer5.Enabled = false;
            timer6.Enabled = false;
            timer7.Enabled = false;
            timer8.Enabled = false;
            timer10.Enabled = false;
            // Releasing the leases is what takes the machine off the network while the VPN is
            // gone.
            Disconnect();
            marqoff = false;

            // The marquee runs on its own thread because its loop sleeps between steps; marqoff is
            // cleared first, otherwise the loop would end at once.
            Thread workerThread = new Thread(new ThreadStart(ScrollTextbox));
            workerThread.Start();
            voff = 0;

            // With detdef true, timer5 is restarted to wait for the VPN to return; otherwise
            // timer14 stops and the alert window is made sure to be open.
            if(Properties.Settings.Default.detdef == true)
            {
                timer16.Enabled = true;
                timer5.Enabled = true;
            }
            else
            {
                timer14.Enabled = false;
                exittasks();
                Form4 f4eo = (Form4)IsFormAlreadyOpen(typeof(Form4));
                if (f4eo == null)
                {
                    f4eo = new Form4();
                    f4eo.Show();
                }
            }

            // Saved so the state survives a restart and button7 knows the network is cut.
            Properties.Settings.Default.networkoff = true;
            Properties.Settings.Default.Save();

            exittasks();
            WindowsIdentity wp = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(wp);
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // An existing log is read in full and rewritten with the new line appended;
                // otherwise a new file is created with just this line.
                if (File.Exists(startpath2.Substring(0, startpath2.Length - filel) + "\\Info\\logging.txt"))
                {
                    StreamReader sr = new StreamReader(startpath2.Substring(0, startpath2.Length - filel) + "\\Info\\logging.txt");
                    string doneString = sr.ReadToEnd();
                    sr.Close();

                    StreamWriter sw1 = new StreamWriter(startpath2.Substring(0, startpath2.Length - filel) + "\\Info\\logging.txt");
                    sw1.WriteLine(doneString + DateTime.Now + " | Update 'networkoff'");
                    sw1.Close();
                    return;
                }

                //logging
                StreamWriter logging = new StreamWriter(startpath2.Substring(0, startpath2.Length - filel) + "\\Info\\logging.txt");
                logging.WriteLine(DateTime.Now + " | Update 'networkoff'");
                logging.Close();
            }
        }

        /// <summary>
        /// Rotates the marquee text left by one character every 100 ms. For example, "ab " becomes
        /// "b a" and then " ab". The ten trailing spaces leave a gap between repeats. Any
        /// exception, for example from Invoke after the form is gone, ends the thread quietly.
        /// </summary>
        private void ScrollTextbox()
        {
            string firstchar = string.Empty;
            string rest = string.Empty;

            rest = marqueeText + " " + " " + " " + " " + " " + " " + " " + " " + " " + " ";

            try
            {
                while (true)
                {
                    if (marqoff)
                    {
                        break;
                    }

                    firstchar = rest.Substring(0, 1);
                    rest = rest.Remove(0, 1) + firstchar;
                    // Invoke blocks until the UI thread has set the text, so steps never pile up.
                    textBox4.Invoke(new ScrollTextboxCallback(this.UpdateTextBox), new object[] { rest });
                    Thread.Sleep(100);
                }
            }
            catch (Exception) { }
        }

        private void UpdateTextBox(string m_text)
        {
            textBox4.Text = m_text;
        }

        /// <summary>
        /// Opens the settings window and hands it PassData as its callback for reporting changes.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            var passform = new Form2();
            passform.passControl = PassData;
            passform.Show();
        }

       
        /// <summary>
        /// Restores the window from the tray and keeps it above other windows.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowInTaskbar = true;
            Show();
            WindowState = FormWindowState.Normal;
            TopMost = true;
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                ShowInTaskbar = true;
                Show();
                WindowState = FormWindowState.Normal;
                TopMost = true;
            }
        }

        /// <summary>
        /// Exit from the tray menu. If the config marker is present, it first rewrites the config
        /// as in button7_Click. It returns silently while shutting down, when adminc is set, or
        /// once closeapp is already set. Other running copies of this executable are offered for
        /// termination, then the user confirms closing.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            vopn();

            if (vopnstr == "<OpenVPNUIDLL>")
            {
                string path = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\OpenVPN GUI.dll.config";
                StreamReader sr = new StreamReader(path);
                string doneString1 = sr.ReadToEnd();
                sr.Close();
                byte[] done = User32.EncryptC.Encryption(doneString1, "protect");
                string done3 = Convert.ToBase64String(done);
                StreamWriter sw = new StreamWriter(path);
                sw.Write(done3);
                sw.Close();
            }

            if (shuttingDown == true)
            {
                return;
            }

            if(Properties.Settings.Default.adminc == true)
            {
                return;
            }

            if (closeapp == true)
            {
                return;
            }

            // Processes with the same name as this executable; the current one is skipped by its
            // Id.
            Process[] controlprocessCollection2 = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Path.GetFileName(Application.ExecutablePath)));

            foreach (Process controlprocess in controlprocessCollection2)
            {
                if (controlprocess.Id == Process.GetCurrentProcess().Id) continue;
                try
                {
                    if (MessageBox.Show("Maybe the 'vpnsetup.ps1' is hung." + Environment.NewLine + Environment.NewLine + "Do you want close 'vpnsetup.ps1'?", "Info:", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Process[] controlprocessCollection3 = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Path.GetFileName(Application.ExecutablePath)));

                        foreach (Process controlprocess2 in controlprocessCollection3)
                        {
                            if (controlprocess2.Id != Process.GetCurrentProcess().Id)
                                controlprocess2.Kill();
                        }                
                    }
                }
                catch(Exception)
                {

                }
            }

            if (MessageBox.Show("Do you want to close VPNCheck Pro?", "Info:", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // closeapp is set before Close so that a repeated call returns at the check above
                // instead of asking again.
                closeapp = true;
                Close();
            }
            else
            {
                // On No, timer16 is re-enabled.
                timer16.Enabled = true;
            }
        }

        /// <summary>
        /// Calls the WMI method ReleaseDHCPLease on every Win32_NetworkAdapterConfiguration
        /// instance; the first exception stops the loop and shows one generic message.
        /// </summary>
        private static void Disconnect()
        {
            try
            {
                const string path = "Win32_NetworkAdapterConfiguration";

                var cls = new ManagementClass(path);
                var instances = cls.GetInstances();

                foreach (ManagementObject instance in instances)
                {
                    instance.InvokeMethod("ReleaseDHCPLease", null, null);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("An error has occured.", "Error:");
            }
        }

        /// <summary>
        /// Same as Disconnect, but renews each lease to bring the network back.
        /// </summary>
        private static void Reconnect()
        {
            try
            {
                const string path = "Win32_NetworkAdapterConfiguration";

                var cls = new ManagementClass(path);
                var instances = cls.GetInstances();

                foreach (ManagementObject instance in instances)
                {
                    instance.InvokeMethod("RenewDHCPLease", null, null);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("An error has occured.", "Error:");
            }
        }

        /// <summary>
        /// Leaves vopnstr holding the last line of the client's config file, which the marker
        /// checks compare. If the file cannot be read, the error is swallowed and vopnstr keeps its
        /// previous value.
        /// </summary>
        private void vopn()
        {
            try
            {
                string path = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\OpenVPN GUI.dll.config";
                using (StreamReader sr3 = new StreamReader(path))
                {
                    while (sr3.Peek() >= 0)
                    {
                        vopnstr = sr3.ReadLine();
                    }
                }
            }
            catch (Exception) { }            
        }

        /// <summary>
        /// Polling tick that waits for the VPN. While it is offline, each tick shows the alert
        /// (unless cnoti is set), marks monitoring as running and retries the login for the
        /// configured connection type. Once it is online, the tick clears cnoti, optionally closes
        /// the client GUI, arms detection according to the autostart flags, re-protects the config
        /// and stops itself.
        /// </summary>
        private void timer5_Tick(object sender, EventArgs e)
        {
            CheckVpnOnline();
            
            if (vpnonline == false)
            {
                exittasks();
                textBox4.Text = "";

                if (Properties.Settings.Default.notifywindow == true)
                {
                    if (Properties.Settings.Default.cnoti == false)
                    {
                        Form4 f4eo = (Form4)IsFormAlreadyOpen(typeof(Form4));
                        if (f4eo == null)
                        {
                            f4eo = new Form4();
                            f4eo.Show();
                        }
                    }
                }

                Properties.Settings.Default.stop = true;
                Properties.Settings.Default.Save();

                // A login is retried on every tick while offline, but only when one of the
                // autostart modes is set and customvpnb is off.
                if (Properties.Settings.Default.autostartnet == true || Properties.Settings.Default.autostarttask == true)
                {
                    if (Properties.Settings.Default.customvpnb == false)
                    {
                        if (Properties.Settings.Default.ras == true)
                        {
                            login();
                        }
                        else
                        {
                            openvpnlogin();
                        }
                    }
                }
                return;
            }

            if (vpnonline == true)
            {
                Properties.Settings.Default.cnoti = false;
                Properties.Settings.Default.Save();

                if (Properties.Settings.Default.openvguic)
                {
                    if (Properties.Settings.Default.customvpnb == false)
                    {
                        // With openvguic set, processes named after the filename setting are
                        // killed once the VPN is up; a failure here is rethrown out of the tick.
                        Process[] controlprocessCollection = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Properties.Settings.Default.filename));

                        foreach (Process controlprocess in controlprocessCollection)
                        {
                            try
                            {
                                controlprocess.Kill();
                                controlprocess.WaitForExit();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }

                    // The notification area is refreshed only when the UI culture tag contains
                    // "fr"; errors from that refresh are ignored.
                    if (CultureInfo.CurrentUICulture.IetfLanguageTag.ToString().Contains("fr"))
                    {
                        try
                        {
                            RefreshNotificationArea();
                        }
                        catch (Exception) { }
                    }
                }

                counter2 = 0;
                openvpnrun = false;

                // Task mode runs the user's programs, takes a reference address and arms timer1
                // (or timer14 for detdef false). If autostartnet is also set, the next block runs
                // too.
                if (Properties.Settings.Default.autostarttask == true)
                {
                    runapps();
                    Properties.Settings.Default.stop = true;
                    Properties.Settings.Default.Save();
                    GetIP1();

                    if(Properties.Settings.Default.detdef == true)
                    {
                        timer1.Enabled = true;
                    }
                    else
                    {
                        timer14.Enabled = true;
                    }

                    timer2.Enabled = false;
                    timer3.Enabled = false;
                    timer5.Enabled = false;
                    timer13.Enabled = false;
                }

                // Network mode arms timer2 (or timer14) and takes the reference address after the
                // timers are set.
                if (Properties.Settings.Default.autostartnet == true)
                {
                    Properties.Settings.Default.stop = true;
                    Properties.Settings.Default.Save();

                    if(Properties.Settings.Default.detdef == true)
                    {
                        timer2.Enabled = true;
                    }
                    else
                    {
                        timer14.Enabled = true;
                    }

                    timer3.Enabled = false;
                    timer5.Enabled = false;
                    timer13.Enabled = false;
                    GetIP1();
                }

                Properties.Settings.Default.configupdate = false;

                if (Properties.Settings.Default.dnsl == true)
                {
                    resetdhcp = false;
                    // timer17 handles the DNS step later; resetdhcp false marks this as the
                    // connect direction.
                    timer17.Enabled = true;
                }

                vopn();

                if (vopnstr == "<OpenVPNUIDLL>")
                {
                    string path = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\OpenVPN GUI.dll.config";
                    StreamReader sr = new StreamReader(path);
                    string doneString1 = sr.ReadToEnd();
                    sr.Close();
                    byte[] done = User32.EncryptC.Encryption(doneString1, "protect");
                    string done3 = Convert.ToBase64String(done);
                    StreamWriter sw = new StreamWriter(path);
                    sw.Write(done3);
                    sw.Close();
                }

                timer5.Enabled = false;
                timer5.Stop();
            }
        }

        /// <summary>
        /// Reads Programs.txt as four-line records: name, path, enabled and autostart. A program is
        /// launched when the autostart line equals "True". For example, the record "Editor",
        /// "C:\e.exe", "True", "True" starts C:\e.exe. The first name read while checkapps is set
        /// decides appstate: an empty name gives false.
        /// </summary>
        private void runapps()
        {
            if (File.Exists(startpath + "\\Other\\Programs.txt"))
            {
                //read data from user file
                using (StreamReader readsr = new StreamReader(startpath + "\\Other\\Programs.txt"))
                {
                    while (!readsr.EndOfStream)
                    {
                        counter++;

                        if (counter == 1)
                        {
                            filename = readsr.ReadLine();

                            if (checkapps == true)
                            {
                                if (filename.Length == 0)
                                {
                                    appstate = false;
                                }
                                else
                                {
                                    appstate = true;
                                }

                                checkapps = false;
                            }
                        }

                        if (counter == 2)
                        {
                            filepath = readsr.ReadLine();
                        }

                        if (counter == 3)
                        {
                            enabled = readsr.ReadLine();
                        }

                        if (counter == 4)
                        {
                            autostart = readsr.ReadLine();

                            if (autostart == "True")
                            {
                                try
                                {
                                    Process.Start(filepath);
                                }
                                catch (Exception)
                                {
                                    MessageBox.Show("Error in application '" + filename + "'." + Environment.NewLine + "Please deactivate this application or restart 'VPNCheck Pro'.", "Error:");
                                }
                            }

                            // Resetting after the fourth line starts the next record at the name
                            // line.
                            counter = 0;
                        }
                    }

                    readsr.Close();
                }
            }
            else
            {
                MessageBox.Show("User file is missing." + Environment.NewLine + "Please restart 'VPNCheck Pro'.", "Error:");
            }
        }

        /// <summary>
        /// One-shot startup tick. It attaches the minimize handler and hides the window when
        /// minimizestart is set. It disables itself on both paths, so the handler is attached only
        /// once.
        /// </summary>
        private void timer4_Tick(object sender, EventArgs e)
        {
            // Attach to the resize event handler
            this.Resize += new System.EventHandler(MainForm_Minimize);

            if (Properties.Settings.Default.minimizestart)
            {
                Hide();
                WindowState = FormWindowState.Minimized;
                TopMost = true;
                timer4.Enabled = false;
            }                
            else
            {
                timer4.Enabled = false;
            }
        }

        private void GetLocalIP()
        {
            checkroute();

            if (Environment.OSVersion.Version.Major == 5) //XP 
            {
                ArrayList al = new ArrayList();
                string strHostName = System.Net.Dns.GetHostName();
                IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);
                IPAddress[] addr = ipEntry.AddressList;

                for (int i = 0; i < addr.Length; i++)
                {
                    if (addr[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        al.Add(Convert.ToString(addr[i]));
                    }
                }

                if (Properties.Settings.Default.reverse == true)
                {
                    al.Reverse();
                }

                // The loop overwrites LocalIP on each pass, so only its final element counts.
                for (int j = vnresult; j < al.Count; j++)
                {
                    LocalIP = Convert.ToString(al[j]);
                }
            }
            else if (Environment.OSVersion.Version.Major >= 6) //Vista and later
            {
                ArrayList al = new ArrayList();
                string strHostName = System.Net.Dns.GetHostName();
                IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);
                IPAddress[] addr = ipEntry.AddressList;

                for (int i = 0; i < addr.Length; i++)
                {
                    if (addr[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        al.Add(Convert.ToString(addr[i]));
                    }
                }

                if (Properties.Settings.Default.reverse == true)
                {
                    al.Reverse();
                }

                for (int j = vnresult; j < al.Count; j++)
                {
                    LocalIP = Convert.ToString(al[j]);
                }
            }
        }
    }
}

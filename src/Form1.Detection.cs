/*
 * Watches whether the VPN link is up and reacts when it changes, through Form1's timers,
 * background workers and ping callbacks. backgroundWorker4's completion chooses between polling
 * with timer16, retrying against a second address, or falling back to ping checks on timer14 and a
 * one-shot recheck on timer17. timer16 calls CheckVpnOnline and, on connect, starts
 * backgroundWorker1 and backgroundWorker2 and calls vpn_connected. timer14 pings vpnip, and
 * PingCompletedCallback passes the reply to DisplayReply, which decides connected or disconnected
 * and tears the session down. Counters and latches in fields (count2, sw2, voff, updstart,
 * startupsw, wc1, pipb) carry state between ticks, and Properties.Settings flags choose each
 * branch.
 */
using System;
using System.ComponentModel;
using System.Deployment.Application;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using User32;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication {
    public partial class Form1 : Form {
        /// <summary>
        /// Runs each time backgroundWorker4 finishes, so it is the decision point of a retry loop.
        /// With constat true, sw2 becomes 1, which later lets timer16_Tick take its full connected
        /// path, and timer16 starts polling when detdef is on. Otherwise, and only when dnsl is on,
        /// failures are counted in count2: the first restarts the worker against another address,
        /// and the second switches to other timers and calls disvpn.
        /// </summary>
        void backgroundWorker4_RunWorkerCompleted(object sender,
                                                  RunWorkerCompletedEventArgs e) {
            if ( constat ) {
                sw2 = 1;

                if ( Properties.Settings.
                          Default.detdef ) {
                    timer16.Enabled = true;
                }
            }
            else {
                if ( Properties.Settings.
                          Default.dnsl ) {
                    // count2 goes from 0 to 1 on a first failure, which retries below; the next
                    // failure makes it 2, runs the fallback and returns it to 0. The success path
                    // above does not clear it.
                    count2 += 1;

                    if ( count2 == 2 ) {
                        count2 = 0;

                        // With detdef on, the fallback keeps polling through timer16 and also
                        // enables timer5; without it, timer14 takes over with ping checks.
                        if ( Properties.Settings.
                                  Default.detdef ) {
                            timer16.Enabled = true;
                            timer5.Enabled  = true;
                        }
                        else {
                            timer14.Enabled = true;
                        }

                        notifyIcon1.
                            ShowBalloonTip(5,
                                           String.Empty,
                                           String.Empty,
                                           ToolTipIcon.None);
                        // disvpn runs first; timer17 then rechecks the link once on its next tick
                        // and calls dnsfix and dnsreg only if the link is still down.
                        disvpn();

                        timer17.Enabled = true;
                    } else {
                        // A first failure retries: verurl2 is preferred when set, otherwise
                        // verurl1, and the chosen address is kept in pingaddr before the worker
                        // starts again.
                        if ( Properties.Settings.
                                  Default.verurl2.Length > 0 ) {
                            try {
                                pingaddr = Properties.Settings.
                                                       Default.verurl2;
                                notifyIcon1.
                                    ShowBalloonTip(5,
                                                   String.Empty,
                                                   String.Empty + pingaddr,
                                                   ToolTipIcon.None);

                                // The worker has already finished when this handler runs, so the
                                // IsBusy check normally passes and RunWorkerAsync starts the next
                                // attempt, whose completion comes back here. A failure to start
                                // shows a message box instead.
                                if ( !backgroundWorker4.IsBusy ) {
                                    backgroundWorker4.
                                        WorkerSupportsCancellation = true;
                                    backgroundWorker4.CancelAsync();
                                    backgroundWorker4.Dispose();
                                    backgroundWorker4.RunWorkerAsync();
                                }
                            }
                            catch ( Exception ) {
                                MessageBox.
                                    Show(String.Empty,
                                         String.Empty);
                            }
                        }
                        else {
                            try {
                                pingaddr = Properties.Settings.
                                                       Default.verurl1;
                                notifyIcon1.
                                    ShowBalloonTip(5,
                                                   String.Empty,
                                                   String.Empty + pingaddr,
                                                   ToolTipIcon.None);

                                if ( !backgroundWorker4.IsBusy ) {
                                    backgroundWorker4.
                                        WorkerSupportsCancellation = true;
                                    backgroundWorker4.CancelAsync();
                                    backgroundWorker4.Dispose();
                                    backgroundWorker4.RunWorkerAsync();
                                }
                            }
                            catch ( Exception ) {
                                MessageBox.
                                    Show(String.Empty,
                                         String.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops timer16 first so no status poll runs while the form is closing. When shuttingDown
        /// is set nothing else happens; otherwise, with dnsl on, dnsfix2 runs with resetdhcp set to
        /// true.
        /// </summary>
        void Form1_FormClosed(object sender,
                              FormClosedEventArgs e) {
            timer16.Enabled = false;

            if ( shuttingDown ) {
                return;
            }

            if ( Properties.Settings.
                      Default.dnsl ) {
                resetdhcp = true;
                dnsfix2();
            }
        }

        /// <summary>
        /// Puts the form into its connected state once timer16 has seen the link come up. It
        /// optionally plays alarm.mp3 and updates the status box, image and button images according
        /// to the autostart flags. It also closes any open Form4 window and calls vopn, and when
        /// vopnstr is then empty it rewrites config.conf in encrypted form.
        /// </summary>
        void vpn_connected() {
            if ( Properties.Settings.
                      Default.alarmsound ) {
                // The folder is startpath2 with its last filel characters dropped; for example,
                // with startpath2 C:\App\run.exe and filel 8, Substring(0, 14 - 8) keeps C:\App
                // and the sound path becomes C:\App\alarm.mp3.
                string soundpath = startpath2.Substring(
                                       0,
                                       startpath2.Length -
                                       filel)
                                   + "\\alarm.mp3";

                if ( File.Exists(soundpath) ) {
                    // timer20 starts with playback, and its first tick closes the player, so
                    // timer20's interval caps how long the alarm sounds.
                    mp3p = new MP3Player();
                    mp3p.Open(soundpath);
                    mp3p.Play(false);
                    timer20.Enabled = true;
                }

                // startupsw is cleared whenever alarmsound is on, whether or not the file exists,
                // so the next outage seen by timer16_Tick plays its alarm.
                startupsw = 0;
            }

            pictureBox1.Image = Resources.vpncheckon;

            if ( Properties.Settings.
                      Default.autostarttask ) {
                textBox4.Text = "Running";
                notifyIcon1.
                    ShowBalloonTip(5,
                                   String.Empty,
                                   String.Empty,
                                   ToolTipIcon.None);
            }

            if ( Properties.Settings.
                      Default.autostartnet ) {
                textBox4.Text = "Running";
                notifyIcon1.
                    ShowBalloonTip(5,
                                   String.Empty,
                                   String.Empty,
                                   ToolTipIcon.None);
            }

            // Any Form4 still open from an outage is closed because the link is now up; the null
            // check covers the case where none is open.
            Form4 form4 = ( Form4 )
                          IsFormAlreadyOpen(
                              typeof( Form4 ) );

            if ( form4 != null ) {
                form4.Close();
            }

            vopn();

            // When vopnstr is empty after vopn, config.conf in the folder of the config setting is
            // read whole and encrypted with EncryptC under a fixed key string. It is then written
            // back as base64 over the same file, the form EncryptC.Decryption reads. A missing
            // file makes the StreamReader throw out of this method.
            if ( vopnstr == String.Empty ) {
                string filePath = Path.GetDirectoryName(
                                      Properties.Settings.Default.config) +
                                  "\\config.conf";
                StreamReader streamReader = new StreamReader(filePath);
                string ststr = streamReader.ReadToEnd();
                streamReader.Close();

                byte[] value = EncryptC.Encryption(
                    ststr,
                    "ENCRYPTION_KEY_PLACEHOLDER");
                string converted2 = Convert.ToBase64String(value);

                StreamWriter streamWriter =
                    new StreamWriter(filePath);
                streamWriter.Write(converted2);
                streamWriter.Close();
            }

            pictureBox1.Image = Resources.vpncheckon;

            // The same autostart flags that set the status text above also switch button4 or
            // button7 to their alternate images.
            if ( Properties.Settings.
                      Default.autostarttask ) {
                button4.Image = Resources.button1d;
            }

            if ( Properties.Settings.
                      Default.autostartnet ) {
                button7.Image = Resources.button2d;
            }
        }

        /// <summary>
        /// Polls the link on each tick. While it is down, voff latches so exittasks and the down
        /// status run once per outage, and a Form4 window with an optional alarm opens unless one
        /// is already shown. Once the link is up, timer16 stops itself, and the connected work then
        /// depends on sw2, which backgroundWorker4's completion sets.
        /// </summary>
        void timer16_Tick(object sender, EventArgs e) {
            CheckVpnOnline();

            if ( !vpnonline ) {
                if ( voff == 0 ) {
                    voff = 1;
                    exittasks();

                    textBox4.Text = "Client Down";
                    pictureBox1.Image =
                        Resources.vpncheckoff;
                }

                #region only notifywindow

                // The window opens only when notifywindow is on and cnoti is off, and never a
                // second time while a Form4 is open, so repeated ticks during one outage neither
                // stack windows nor replay the alarm.
                if ( Properties.Settings.
                         Default.notifywindow &&
                     !Properties.Settings.
                         Default.cnoti ) {
                    Form4 form4 = (Form4)
                        IsFormAlreadyOpen(
                            typeof(Form4));

                    if ( form4 == null ) {

                        #region alarm sound

                        if ( Properties.Settings.
                                 Default.alarmsound ) {
                            // A nonzero startupsw suppresses exactly one alarm and is then reset
                            // to 0.
                            if ( startupsw == 0 ) {
                                string soundpath =
                                    startpath2.Substring(
                                        0,
                                        startpath2.Length -
                                        filel) + "\\alarm.mp3";

                                if ( File.Exists(soundpath) ) {
                                    mp3p =
                                        new MP3Player();
                                    mp3p.Open(soundpath);
                                    mp3p.Play(false);
                                    timer20.
                                        Enabled = true;
                                }
                            }
                            else {
                                startupsw = 0;
                            }
                        }

                        #endregion

                        form4 = new Form4();
                        form4.Show();
                    }
                }

                #endregion
            }
            else {
                // Clearing voff re-arms the one-time outage handling for the next drop.
                voff = 0;

                #region connected

                // timer16 is stopped on the first online tick, so the connected path below runs
                // once; in this file only backgroundWorker4's completion handler enables the timer
                // again.
                timer16.Stop();
                timer16.Enabled = false;

                // Without dnsl there is no backgroundWorker4 result to wait for, so sw2 is forced
                // to 1 and vpn_connected runs on this tick.
                if ( !Properties.Settings.Default.dnsl ) {
                    sw2 = 1;
                }

                // sw2 still 0 means backgroundWorker4 has not reported success, so only
                // backgroundWorker2 is started (when dnsl is on) and vpn_connected is not called
                // on this tick.
                if ( sw2 == 0 ) {
                    if ( Properties.Settings.
                              Default.dnsl ) {
                        try {
                            if ( !backgroundWorker2.IsBusy ) {
                                backgroundWorker2.
                                    WorkerSupportsCancellation =
                                    true;
                                backgroundWorker2.CancelAsync();
                                backgroundWorker2.Dispose();
                                backgroundWorker2.RunWorkerAsync();
                            }
                        } catch ( Exception ) {
                            MessageBox.
                                Show(String.Empty,
                                     String.Empty);
                        }
                    }
                }
                else {
                    // updstart latches, and nothing in this file clears it, so backgroundWorker1
                    // starts for autoupdate at most once however often the link reconnects.
                    if ( updstart == 0 ) {
                        updstart = 1;

                        if ( Properties.Settings.
                                  Default.autoupdate ) {
                            try {
                                if ( !backgroundWorker1.IsBusy ) {
                                    backgroundWorker1.
                                        WorkerSupportsCancellation =
                                        true;
                                    backgroundWorker1.CancelAsync();
                                    backgroundWorker1.Dispose();
                                    backgroundWorker1.RunWorkerAsync();
                                }
                            } catch ( Exception ) {
                                MessageBox.
                                    Show(String.Empty,
                                         String.Empty);
                            }
                        }
                    }

                    if ( Properties.Settings.
                              Default.dnsl ) {
                        try {
                            if ( !backgroundWorker2.IsBusy ) {
                                backgroundWorker2.
                                    WorkerSupportsCancellation =
                                    true;
                                backgroundWorker2.CancelAsync();
                                backgroundWorker2.Dispose();
                                backgroundWorker2.RunWorkerAsync();
                            }
                        } catch ( Exception ) {
                            MessageBox.
                                Show(String.Empty,
                                     String.Empty);
                        }
                    }

                    vpn_connected();
                }

                #endregion
            }
        }

        /// <summary>
        /// One-shot recheck armed by the backgroundWorker4 fallback: it disables itself before
        /// doing anything, so it runs once per arming. A link still down gets dnsfix and then
        /// dnsreg with resetdhcp set, and any exception from them shows a message box. A link that
        /// came back starts backgroundWorker2 instead, when dnsl is on and the worker is idle.
        /// </summary>
        void timer17_Tick(object sender, EventArgs e) {
            timer17.Enabled = false;
            CheckVpnOnline();

            if ( !vpnonline ) {
                try {
                    if ( Properties.Settings.
                              Default.dnsl ) {
                        resetdhcp = true;
                        dnsfix();
                        dnsreg();
                    }
                } catch ( Exception ) {
                    MessageBox.
                        Show(String.Empty,
                             String.Empty);
                }
            }
            else {
                if ( !backgroundWorker2.IsBusy ) {
                    if ( Properties.Settings.
                              Default.dnsl ) {
                        backgroundWorker2
                            .WorkerSupportsCancellation = true;
                        backgroundWorker2.CancelAsync();
                        backgroundWorker2.Dispose();
                        backgroundWorker2.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// One-shot handler that starts a windowless child process and feeds it the vpn setting,
        /// user and pass on standard input. Input is closed right after the write so the child sees
        /// end of input. The output reader is closed unread and the Process object is disposed
        /// without waiting, which releases this side's handle but leaves the child running.
        /// </summary>
        void timer18_Tick(object sender, EventArgs e) {
            timer18.Enabled = false;
            timer18.Stop();

            string pvar1 = String.Empty
                + Properties.Settings.
                      Default.vpn +
                String.Empty;
            textBox4.Text = String.Empty +
                            Properties.Settings.Default.vpn;

            ProcessStartInfo psi = new ProcessStartInfo {
                                       FileName =
                                           String.Empty
                                       ,
                                       RedirectStandardInput =
                                           true,
                                       RedirectStandardOutput =
                                           true,
                                       RedirectStandardError =
                                           true,
                                       Arguments = String.Empty,
                                       CreateNoWindow = true,
                                       UseShellExecute = false
                                   };
            // Three lines: the vpn setting, then user, then pass, separated by
            // Environment.NewLine; WriteLine below ends the last one.
            string p2 = String.Empty
                        + pvar1 + String.Empty
                        + Environment.NewLine
                        + String.Empty
                        + user +
                        String.Empty +
                        Environment.NewLine +
                        String.Empty
                        + pass;
            Process process = Process.Start(psi);
            StreamWriter inputWriter = process.StandardInput;
            StreamReader outputReader =
                process.StandardOutput;

            inputWriter.WriteLine(p2);
            inputWriter.Close();
            outputReader.Close();
            process.Dispose();
        }

        public string GetPublicIP() {
            pipb = 0;

            try {
                string url =
                    ( "http://ipcheck.example/ip.php" +
                      Properties.Settings.
                          Default.vpnip );
                WebRequest req =
                    WebRequest.Create(url);
                WebResponse resp =
                    req.GetResponse();
                StreamReader sr = new StreamReader(
                    resp.GetResponseStream());
                string response = sr.ReadToEnd().Trim();
                resp.Close();
                string[] a = response.Split(':');
                string a2 = a[1].Substring(1);
                string[] a3 = a2.Split('<');
                return a3[0];
            }
            catch ( Exception ) {
                string url =
                    String.Empty +
                    Properties.Settings.
                        Default.vpnip;
                WebRequest req =
                    WebRequest.Create(url);
                WebResponse resp =
                    req.GetResponse();
                StreamReader sr = new StreamReader(
                    resp.GetResponseStream());
                string response = sr.ReadToEnd().Trim();
                resp.Close();
                string[] a = response.Split(':');
                string[] a3 = a[0].Split('<');
                return a3[0];
            }
        }

        /// <summary>
        /// Runs when a ping sent by timer14_Tick finishes. On an error it calls TimerOff, shows the
        /// error and signals the AutoResetEvent passed as user state, then still goes on to
        /// DisplayReply with whatever reply is present. Exceptions from DisplayReply only reset
        /// pipb. The Ping and the event are disposed on every path, since each tick creates fresh
        /// ones.
        /// </summary>
        void PingCompletedCallback(object sender,
                                   PingCompletedEventArgs
                                   e) {
            if ( e.Error != null ) {
                TimerOff();
                MessageBox.Show(
                    String.Format(String.Empty,
                                  e.Error.ToString()),
                    String.Empty,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                (( AutoResetEvent )e.UserState).Set();
            }

            try {
                DisplayReply(e.Reply);
            } catch ( Exception ) {
                pipb = 0;
            }

            (( Ping )sender).Dispose();
            (( AutoResetEvent )e.UserState).Dispose();
        }

        /// <summary>
        /// Decides from one ping reply whether the VPN counts as connected, leaving the answer in
        /// pipb (1 connected, 0 not), then updates the form. A null reply only warns. A successful
        /// reply triggers a second probe with TTL 1 whose replying address must equal vpnip2. A
        /// failed reply from the ignip address is counted in wc1 rather than treated as a drop at
        /// once, and the count picks one of the two disconnect branches further down.
        /// </summary>
        public void DisplayReply(
            PingReply reply) {
            pipb = 0;

            if ( reply == null )
            {
                TimerOff();
                MessageBox.Show("No response from: " +
                                Properties.Settings.
                                    Default.vpnip2 + Environment.NewLine
                                + "Possible network connection problem",
                                "VPNCheck");
            }
            else if ( reply.Status == IPStatus.Success ) {
                wc1 = 0;
                // With Ttl 1 the echo request expires at the first hop, so the reply's Address is
                // the first router on the path, or the target itself if it is one hop away.
                // Comparing it with vpnip2 checks that the first hop is the address stored there.
                // The timeout is 5 ms.
                Ping myPing = new Ping();

                PingOptions options =
                    new PingOptions {
                                        DontFragment =
                                            true,
                                        Ttl = 1
                                    };

                Stopwatch timer = new Stopwatch();

                try {
                    PingReply rp = myPing.Send(
                        Properties.Settings.
                            Default.vpnip,
                        5,
                        new byte[32],
                        options);

                    // Stop the timer.
                    timer.Stop();
                    publicip = rp.Address.ToString();

                    // Strips leading and trailing whitespace from both values before they are
                    // compared, so a setting with a trailing line break still matches.
                    Regex rg = new Regex(
                                 @"(\A\s+|\s+\z)");
                    publicip =
                        rg.Replace(publicip, "");

                    vpnip2rgx = rg.Replace(Properties.
                                               Settings.
                                               Default.
                                               vpnip2,
                                           "");
                } catch ( Exception ) {
                    pipb = 0;
                }

                // If Send or the address read throws, publicip and vpnip2rgx keep the values from
                // an earlier call and this comparison uses those.
                if ( vpnip2rgx == publicip ) {
                    pipb = 1;
                }
                else {
                    pipb = 0;
                }
            }
            else {
                string ipa = reply.Address.ToString();

                if ( Properties.Settings.
                          Default.ignip.Length > 0 ) {
                    if ( ipa ==
                         Properties.Settings.
                             Default.ignip ) {
                        wc1 += 1;
                    }
                    else {
                        wc1 = 0;
                    }
                }

                // wc1 above 4 forces the not-connected outcome and selects the first disconnect
                // branch below.
                if ( wc1 > 4 ) {
                    pipb = 0;
                }
            }

            if ( pipb == 1 ) {
                textBox4.Text = "Connected";
                pictureBox1.Image =
                    Resources.vpncheckon;

                Form4 form4 = ( Form4 )
                              IsFormAlreadyOpen(
                                  typeof( Form4 ));

                if ( form4 != null ) {
                    form4.Close();
                }
            }
            else {
                timer5.Enabled = false;
                string ipn = reply?.Address.ToString();

                // The first branch runs when wc1 has passed 4 or the reply did not come from
                // ignip, a null reply included. The second runs while wc1 is at most 4 and the
                // reply came from ignip, and it adds one more to wc1. With ignip set and repeated
                // failed replies from it, wc1 goes from 0 to 1 above and 2 here, then to 3 and 4;
                // on the third reply it reaches 5, which passes 4 and switches to the first
                // branch.
                if ( wc1 > 4 ||
                     ipn !=
                     Properties.Settings.
                         Default.ignip ) {
                    textBox4.Text = "Disconnected";
                    pictureBox1.Image =
                        Resources.vpncheckoff;

                    // Without autostarttask the first branch only shows the Disconnected status.
                    // With it, the session is torn down: the Form4 window opens, rasdial and
                    // filename processes are killed, timers and tasks are stopped, and a log line
                    // is written.
                    if ( Properties.Settings.
                              Default.autostarttask ) {
                        #region notify

                        if ( Properties.Settings.
                                 Default.notifywindow ) {
                            Form4 form4 = ( Form4 )
                                          IsFormAlreadyOpen(
                                              typeof( Form4 )
                                              );

                            if ( form4 == null ) {
                                form4 = new Form4();
                                form4.Show();
                            }
                        }

                        #endregion

                        #region killrass

                        // Unless ras is set, every process named after rasdial.exe is killed and
                        // waited for; GetFileNameWithoutExtension reduces the path to the bare
                        // process name that GetProcessesByName expects. Errors are ignored so one
                        // failure does not stop the rest of the teardown.
                        if ( !Properties.Settings.
                                  Default.ras ) {
                            try {
                                foreach ( Process proc in
                                          Process.GetProcessesByName(
                                              Path
                                                  .
                                                  GetFileNameWithoutExtension
                                              (startpath +
                                               "\\files\\rasdial.exe")) ) {
                                    proc.Kill();
                                    proc.
                                        WaitForExit();
                                }
                            } catch ( Exception ) {
                            }
                        }

                        #endregion

                        // Unless customvpnb is set, processes named after the filename setting are
                        // killed the same way.
                        try {
                            if ( !Properties.Settings.
                                      Default.customvpnb
                                 ) {
                                foreach ( Process proc in
                                          Process.
                                              GetProcessesByName(
                                                  Path
                                                      .
                                                      GetFileNameWithoutExtension
                                                  (Properties.
                                                       Settings
                                                       .
                                                       Default
                                                       .filename))
                                        ) {
                                    proc.Kill();
                                    proc.WaitForExit();
                                }
                            }
                        } catch ( Exception ) {
                        }

                        openvpnrun = false;
                        pictureBox1.Image =
                            Resources.vpncheckoff;
                        timer1.Enabled = false;
                        timer2.Enabled = false;
                        timer7.Enabled = false;

                        // exittasks runs after the timers are off; timer13 is started only when
                        // dnsl is on.
                        exittasks();

                        if ( Properties.Settings.
                                  Default.dnsl ) {
                            timer13.Enabled = true;
                        }

                        // Only a process running as Administrator writes the log. hiddenm.txt, in
                        // the same folder as alarm.mp3, is read whole and rewritten with the old
                        // text plus one line of the current time and "IP Address disconnect.",
                        // which amounts to an append; the else case creates the file with that
                        // single line.
                        WindowsIdentity id =
                            WindowsIdentity.
                                GetCurrent();
                        WindowsPrincipal principal =
                            new WindowsPrincipal(
                                id);

                        if ( principal.IsInRole(
                                 WindowsBuiltInRole.
                                     Administrator) ) {
                            if (
                                File.Exists(
                                    startpath2.
                                        Substring(0,
                                                  startpath2.Length -
                                                  filel) +
                                    "\\hiddenm.txt") )
                            {
                                StreamReader text =
                                    new StreamReader
                                        (startpath2.
                                             Substring(
                                                 0,
                                                 startpath2.Length -
                                                 filel) +
                                         "\\hiddenm.txt"
                                        );
                                string textstr =
                                    text.ReadToEnd();
                                text.Close();
                                StreamWriter text2 =
                                    new StreamWriter(
                                        startpath2.
                                            Substring(
                                                0,
                                                startpath2.
                                                    Length -
                                                filel) +
                                        "\\hiddenm.txt");
                                text2.WriteLine(
                                    textstr +
                                    Convert.
                                        ToString(
                                            DateTime.
                                                Now) +
                                    " : " +
                                    Convert.
                                        ToString(
                                            "IP Address disconnect.")
                                );
                                text2.Close();
                            }
                            else {
                                StreamWriter text2 =
                                    new StreamWriter(
                                        startpath2.
                                            Substring(
                                                0,
                                                startpath2.
                                                    Length -
                                                filel) +
                                        "\\hiddenm.txt");
                                text2.WriteLine(
                                    Convert.
                                        ToString(
                                            DateTime.
                                                Now) +
                                    " : " +
                                    Convert.
                                        ToString(
                                            "IP Address disconnect.")
                                );
                                text2.Close();
                            }
                        }
                    }
                    else {
                        // The second branch also tears the session down but does not depend on
                        // autostarttask. It opens the Form4 window when notifywindow is on, kills
                        // rasdial, stops a wider set of timers, calls Disconnect and starts
                        // ScrollTextbox on a new thread.
                        if ( Properties.Settings.
                                 Default.ignip.Length > 0
                             &&
                             ipn ==
                             Properties.Settings.
                                 Default.ignip ) {
                            wc1 += 1;
                        }

                        #region notify

                        if ( Properties.Settings.
                                 Default.notifywindow ) {
                            Form4 form4 = ( Form4 )
                                          IsFormAlreadyOpen(
                                              typeof( Form4 )
                                              );

                            if ( form4 == null ) {
                                form4 = new Form4();
                                form4.Show();
                            }
                        }

                        #endregion

                        #region killrass

                        if ( !Properties.Settings.
                                  Default.ras ) {
                            try {
                                foreach ( Process proc in
                                          Process.GetProcessesByName(
                                              Path
                                                  .
                                                  GetFileNameWithoutExtension
                                              (startpath +
                                               "\\files\\rasdial.exe")) ) {
                                    proc.Kill();
                                    proc.
                                        WaitForExit();
                                }
                            } catch ( Exception ) {
                            }
                        }

                        #endregion

                        openvpnrun = false;
                        pictureBox1.Image =
                            Resources.vpncheckoff;
                        timer1.Enabled = false;
                        timer2.Enabled = false;
                        timer4.Enabled = false;
                        timer5.Enabled = false;
                        timer6.Enabled = false;
                        timer7.Enabled = false;
                        timer8.Enabled = false;
                        timer10.Enabled = false;
                        Disconnect();
                        // marqoff is cleared before the ScrollTextbox thread starts; that thread
                        // runs apart from the UI thread.
                        marqoff = false;
                        Thread thread = new Thread(
                                          ScrollTextbox);
                        thread.Start();
                        // vpnip2 is cleared and networkoff is set, each saved immediately so the
                        // change persists.
                        Properties.Settings.
                            Default.vpnip2 = String.Empty;
                        Properties.Settings.Default.Save();
                        Properties.Settings.
                            Default.networkoff = true;
                        Properties.Settings.Default.Save();
                        exittasks();

                        WindowsIdentity id =
                            WindowsIdentity.
                                GetCurrent();
                        WindowsPrincipal principal =
                            new WindowsPrincipal(id);

                        if ( principal.IsInRole(
                                 WindowsBuiltInRole.
                                     Administrator) ) {
                            if (
                                File.Exists(
                                    startpath2.Substring(
                                        0,
                                        startpath2.Length -
                                        filel) +
                                    "\\hiddenm.txt") )
                            {
                                StreamReader text =
                                    new StreamReader
                                        (startpath2.
                                             Substring(0,
                                                       startpath2.
                                                           Length -
                                                       filel) +
                                         "\\hiddenm.txt"
                                        );
                                string textstr =
                                    text.ReadToEnd();
                                text.Close();
                                StreamWriter text2 =
                                    new StreamWriter(
                                        startpath2.
                                            Substring(
                                                0,
                                                startpath2.
                                                    Length -
                                                filel) +
                                        "\\hiddenm.txt");
                                text2.WriteLine(
                                    textstr +
                                    Convert.
                                        ToString(
                                            DateTime.
                                                Now) +
                                    " : " +
                                    Convert.
                                        ToString(
                                            "IP Address disconnect.")
                                );
                                text2.Close();
                            }
                            else {
                                StreamWriter text2 =
                                    new StreamWriter(
                                        startpath2.
                                            Substring(
                                                0,
                                                startpath2.
                                                    Length -
                                                filel) +
                                        "\\hiddenm.txt");
                                text2.WriteLine(
                                    Convert.
                                        ToString(
                                            DateTime.
                                                Now) +
                                    " : " +
                                    Convert.
                                        ToString(
                                            "IP Address disconnect.")
                                );
                                text2.Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each tick starts one asynchronous ping to vpnip with a 3000 ms timeout, and
        /// PingCompletedCallback receives the result. The interval is set to 2000 ms on every tick,
        /// so only the first tick uses the designer value. Every tick creates its own Ping and
        /// AutoResetEvent, so a ping still waiting out its timeout can overlap the next one.
        /// </summary>
        void timer14_Tick(object sender, EventArgs e) {
            timer14.Interval = 2000;

            if ( Properties.Settings.
                      Default.vpnip.Length > 0 ) {
                try {
                    AutoResetEvent waiter =
                        new AutoResetEvent(false);

                    Ping pingSender =
                        new Ping();
                    // When the PingCompleted event is raised,
                    // the PingCompletedCallback method is called.
                    pingSender.PingCompleted +=
                        new PingCompletedEventHandler(
                            PingCompletedCallback);

                    pingSender.SendAsync(
                        Properties.Settings.
                            Default.vpnip,
                        3000,
                        waiter);
                } catch ( Exception ) {
                    MessageBox.
                        Show(String.Empty,
                             String.Empty);
                }
            }
            else {
                // Without a vpnip setting the timer stops itself, and the message depends on
                // vpnip2: when it is unset, the missing gateway adapter is reported; otherwise the
                // remote at vpnip2 is reported unavailable.
                timer14.Enabled = false;

                if ( Properties.Settings.
                         Default.vpnip2.Length == 0 ) {
                    MessageBox.Show(
                        "Network communications unavailable." +
                        Environment.NewLine + "Default gateway netowrk adapter not found." +
                        "Check with your network support.", "VPNCheck");

                    return;
                }

                MessageBox.Show(
                    "Communicating with remote unavailable" +
                    Environment.NewLine + "at remote ip adress: " +
                    Properties.Settings.
                        Default.vpnip2,
                    "VPNCheck");
            }
        }

        /// <summary>
        /// Runs newid on the worker's thread, away from the UI thread.
        /// </summary>
        void backgroundWorker3_DoWork_1(object sender,
                                        DoWorkEventArgs e) {
            newid();
        }

        /// <summary>
        /// net_adapters runs on every tick of timer19.
        /// </summary>
        void timer19_Tick(object sender, EventArgs e) {
            net_adapters();
        }

        /// <summary>
        /// Ends alarm playback started by vpn_connected or timer16_Tick and disables itself, so
        /// each start of timer20 stops one alarm after one interval.
        /// </summary>
        void timer20_Tick(object sender, EventArgs e) {
            mp3p.Close();
            timer20.Enabled = false;
        }

        /// <summary>
        /// Clicking the tray icon brings the window back: it shows in the taskbar, leaves the
        /// minimized state and stays above other windows because TopMost is set.
        /// </summary>
        void notifyIcon1_MouseClick(object sender,
                                    MouseEventArgs e) {
            ShowInTaskbar = true;
            Show();
            WindowState =
                FormWindowState.Normal;
            TopMost = true;
        }

        /// <summary>
        /// Disposes the designer's components container only when disposing is true, then lets the
        /// base Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if ( disposing && components != null ) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}

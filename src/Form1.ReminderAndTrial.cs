/*
 * Handles the timers, reminder and date check that keep the VPN connection monitored, along with
 * the form's close handling. Timer ticks compare stored addresses (GetIP1s/GetIP2s and
 * LocalIP/LocalIP2). When an address changes, the tick stops monitoring timers, rewrites settings,
 * starts the reconnect timers timer16 and timer5, or logs in again. Form fields such as vnresult,
 * vpnf, vpnc, pingaddr, veri, dns2 and dns4 carry state between handlers, and
 * Properties.Settings.Default carries state between runs. The reminder path runs from timer11
 * through reminder() into copenvpn() or newid(). The date check in count() can disable timers and
 * buttons and open Form7.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Management;
using User32;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace WindowsFormsApplication
{
    public partial class Form1 : Form
    {
        #region fixip
        /// <summary>
        /// Pings the host in the protectIP setting and ignores the reply. Any exception from the
        /// send is shown in full in a message box rather than stopping the timer.
        /// </summary>
        private void timer8_Tick(object sender, EventArgs e)
        {
            try
            {
                string ipHost = WindowsFormsApplication.Properties.Settings.Default.protectIP;

                // Ping timeouts are in milliseconds, so Send waits at most 5 ms and then returns a
                // timed-out reply instead of throwing.
                int timeout = 5;
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                    ping.Send(ipHost, timeout);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Sets veri before calling count() so that count() skips its days-left balloon and its
        /// 5-second sleep on this periodic path.
        /// </summary>
        public void timer9_Tick(object sender, EventArgs e)
        {
            veri = true;
            count();
        }

        #region getIP

        /// <summary>
        /// Runs checkroute(), then gets the host's IPv4 addresses through DNS, optionally reverses
        /// them, and shows each address from index vnresult onward in a message box. LocalIP ends
        /// up holding the last address shown. If vnresult is at or past the count, nothing is shown
        /// and LocalIP keeps its earlier value. Example: addresses [a, b, c] with vnresult 1 show
        /// b, then c, and leave LocalIP = c.
        /// </summary>
        private void GetLocalIP2()
        {
            checkroute();
            // Both version branches do the same work. A major version below 5 matches neither
            // branch and leaves LocalIP unchanged.
            if (Environment.OSVersion.Version.Major == 5)
            {
                //wszystkie wersje Windows XP

                ArrayList range = new ArrayList();
                string strHostName = System.Net.Dns.GetHostName();
                IPHostEntry iphostentry = System.Net.Dns.GetHostEntry(strHostName);
                IPAddress[] aryIP = iphostentry.AddressList;
                for (int i = 0; i < aryIP.Length; i++)
                {
                    // Only IPv4 entries are kept, so vnresult indexes the IPv4 list alone and IPv6
                    // entries never shift its positions.
                    if (aryIP[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        range.Add(Convert.ToString(aryIP[i]));


                    }
                }
                // Reversing changes which addresses sit at or after vnresult. For example, [a, b,
                // c] reversed is [c, b, a]; with vnresult 1 this shows b, then a, and LocalIP ends
                // as a.
                if (WindowsFormsApplication.Properties.Settings.Default.reverse)
                {
                    range.Reverse();
                }

                for (int I = vnresult; I < range.Count; I++)
                {
                    LocalIP = Convert.ToString(range[I]);
                    MessageBox.Show(LocalIP, CodeLib.Base64Decode("RVJST1I="));
                }

            }
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ArrayList range = new ArrayList();
                string strHostName = System.Net.Dns.GetHostName();
                IPHostEntry iphostentry = System.Net.Dns.GetHostEntry(strHostName);
                IPAddress[] aryIP = iphostentry.AddressList;
                for (int i = 0; i < aryIP.Length; i++)
                {
                    if (aryIP[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        range.Add(Convert.ToString(aryIP[i]));
                    }
                }
                if (WindowsFormsApplication.Properties.Settings.Default.reverse)
                {
                    range.Reverse();
                }
                // Same selection as the version 5 branch: every address from vnresult to the end
                // is shown in turn, and the last one assigned wins.
                for (int I = vnresult; I < range.Count; I++)
                {
                    LocalIP = Convert.ToString(range[I]);
                    MessageBox.Show(LocalIP, CodeLib.Base64Decode("RVJST1I="));
                }
            }

        }
        #endregion
        /// <summary>
        /// Refreshes LocalIP and writes it after a decoded prefix into textBox4. If GetLocalIP2
        /// found nothing at or after vnresult, the previous LocalIP is shown.
        /// </summary>
        private void button3_Click_2(object sender, EventArgs e)
        {
            GetLocalIP2();
            textBox4.Text = CodeLib.Base64Decode("TG9jYWwgSVA6IA==") + LocalIP;
        }

        /// <summary>
        /// Runs nchange first when nchangebool is set, then compares the address from GetIP2 with
        /// the stored one. A match means nothing changed, and the tick ends. A mismatch shows the
        /// off image, stops timer1 and this timer, clears textBox4 and raises the offline balloon.
        /// </summary>
        private void timer6_Tick(object sender, EventArgs e)
        {
            if (nchangebool)
            {
                nchange();
            }

            GetIP2();
            if (GetIP1s == GetIP2s)
            {
                return;
            }
            pictureBox1.Image = WindowsFormsApplication.Properties.Resources.vpncheckoff;
            timer1.Enabled = false;
            // Disabling timer6 makes the offline notice fire once per drop; watching resumes only
            // when other code enables timer6 again.
            timer6.Enabled = false;
            textBox4.Text = CodeLib.Base64Decode("");
            notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("VlBOIG9mZmxpbmU="), CodeLib.Base64Decode("VlBOIGlzIG9mZmxpbmU="), System.Windows.Forms.ToolTipIcon.None);
            // The reconnect timers start only when an autostart mode is on and detdef is set.
            // Otherwise monitoring stays stopped after the drop.
            if (WindowsFormsApplication.Properties.Settings.Default.autostartnet || WindowsFormsApplication.Properties.Settings.Default.autostarttask)
            {

                if (WindowsFormsApplication.Properties.Settings.Default.detdef)
                {
                    timer16.Enabled = true;
                    timer5.Enabled = true;
                   

                }
            }
        }

        #region form checker
        /// <summary>
        /// Returns the first open form whose exact runtime type equals FormType, or null if there
        /// is none. The GetType equality test means subclasses of FormType do not match.
        /// </summary>
        public static System.Windows.Forms.Form IsFormAlreadyOpen(Type FormType)
        {
            foreach (Form OpenForm in Application.OpenForms)
            {
                if (OpenForm.GetType() == FormType)
                    return OpenForm;
            }

            return null;
        }
        #endregion

        #region copenvpn
        /// <summary>
        /// Stops timer1 and timer2 while the question is open. On Yes it kills every openvpn
        /// process, calls newid, moves the reminder day, waits 5 seconds, logs in again and
        /// restarts whichever timers the autostart settings select. On No it only moves the
        /// reminder day, so both timers stay stopped.
        /// </summary>
        public void copenvpn()
        {
            timer1.Enabled = false;
            timer2.Enabled = false;
            DateTime dati = DateTime.Now;
            if (MessageBox.Show(CodeLib.Base64Decode("T3BlblZQTiBpcyBydW5uaW5n") + Environment.NewLine + CodeLib.Base64Decode("RG8geW91IHdhbnQgdG8ga2VlcCBpdCBydW5uaW5nPw=="), CodeLib.Base64Decode("T3BlblZQTiBhdXRvSUQ="), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
               foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension("openvpn.exe")))
                {
                    proc.Kill();
                }
                newid();
                notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("TmV3IGF1dG9JRA=="), CodeLib.Base64Decode("TmV3IGF1dG9JRCBoYXMgYmVlbiBzZXQ="), System.Windows.Forms.ToolTipIcon.None);
                // The next reminder day is today's day-of-year plus ldays. For example, day 350
                // with ldays 30 stores 380, a value DayOfYear never reaches because it tops out at
                // 366.
                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                Properties.Settings.Default.Save();
                // Thread.Sleep blocks the UI thread for five seconds between killing the processes
                // and calling openvpnlogin.
                Thread.Sleep(5000);
                openvpnlogin();
                if (WindowsFormsApplication.Properties.Settings.Default.autostarttask)
                {

                    timer1.Enabled = true;

                }
                if (WindowsFormsApplication.Properties.Settings.Default.autostartnet)
                {
                    timer2.Enabled = true;

                }
                return;
            }
            else
            {
                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                Properties.Settings.Default.Save();
            }
        }

        #endregion

        /// <summary>
        /// One-shot timer: it disables itself on the first tick and starts timer12 only when sw2 is
        /// 0.
        /// </summary>
        private void timer7_Tick(object sender, EventArgs e)
        {
            timer7.Enabled = false;
            timer7.Stop();
            if (sw2 == 0)
            {

                timer12.Enabled = true;

            }

        }
        /// <summary>
        /// Reads the local address and calls Reconnect; if LocalIP still equals LocalIP2, polling
        /// simply continues. On a change it optionally resets DNS, starts the reconnect timers,
        /// forces network autostart on, and stops itself. Unless a custom VPN is chosen, it then
        /// logs in through login (ras) or openvpnlogin.
        /// </summary>
        private void timer10_Tick(object sender, EventArgs e)
        {

            GetLocalIP();
            Reconnect();
            if (LocalIP == LocalIP2)
            {
                return;
            }
            if (WindowsFormsApplication.Properties.Settings.Default.dnsl)
            {
                try
                {
                    // dnsfix reads resetdhcp, which is set to true here, while timer3 calls dnsfix
                    // with it false. Exceptions are swallowed so that the rest of the recovery
                    // still runs.
                    resetdhcp = true;
                    dnsfix();

                }
                catch (Exception) { }
            }
            textBox4.Text = CodeLib.Base64Decode("");
            if (WindowsFormsApplication.Properties.Settings.Default.autostartnet || WindowsFormsApplication.Properties.Settings.Default.autostarttask)
            {

                if (WindowsFormsApplication.Properties.Settings.Default.detdef)
                {
                    timer16.Enabled = true;

                    timer5.Enabled = true;

                }
            }
            // These settings are saved before the login test below reads customvpnb, detdef and
            // ras.
            Properties.Settings.Default.networkoff = false;
            Properties.Settings.Default.autostartnet = true;
            Properties.Settings.Default.autostarttask = false;
            Properties.Settings.Default.Save();
            timer10.Enabled = false;
            if (WindowsFormsApplication.Properties.Settings.Default.customvpnb == false && WindowsFormsApplication.Properties.Settings.Default.detdef)
            {
                if (WindowsFormsApplication.Properties.Settings.Default.ras)
                {
                    login();
                }
                else
                {
                    openvpnlogin();
                }

            }

        }

        #region custom detect
        /// <summary>
        /// Reads the file named in the config setting line by line until a line contains the
        /// decoded pattern text. Contains is a literal substring test, so the pattern is not
        /// applied as a regex there. The loop stops at the first such line whether or not the regex
        /// below matches. Read errors are swallowed and leave foundText false.
        /// </summary>
        private void getoaddr()
        {
            foundText = false;


            try
            {
                StreamReader reader = new StreamReader(WindowsFormsApplication.Properties.Settings.Default.config);

                string line;
                string pattern = CodeLib.Base64Decode("aWZjb25maWctbG9jYWwgLisoMFteMF18WzEtOV0/WzAtOV18MWQ/WzAtOV1bMC05XXwyWzAtNF1bMC05XXwyNVswLTVdKS4podD8dHBzPzovLy4r");
                do
                {
                    line = reader.ReadLine();
                    if ((line != null) && line.Contains(pattern))
                    {
                        // Groups[0] is the whole match rather than a capture group, so pingaddr
                        // receives everything the expression matched, trimmed.
                        Match m = Regex.Match(line, CodeLib.Base64Decode("KD88PT19KSg/IQoqW14tXSpJUHY0IEFkZHJlc3MoWy4gXSpcWyk/KFxkezEsM30oKFwuXGR7MSwzfSl7Myw5fSkpJg=="), RegexOptions.Multiline);
                        if (m.Success)
                        {
                            vpnf = 1;
                            pingaddr = m.Groups[0].Value.Trim();
                        }
                        foundText = true;
                        break;
                    }
                }
                while (line != null && !foundText);

                reader.Close();

            }
            catch (Exception) { }


        }
        /// <summary>
        /// Finds the adapter whose Name equals the vpn setting and takes its first unicast address
        /// as pingaddr. vpnc counts adapters up to and including the match, which gives its 1-based
        /// position; vpnc2 counts again in the second loop. Example: adapters [A, B, VPN] give vpnc
        /// = 3, so the address comes from VPN. Both counters and vpnf are fields that this method
        /// never resets, so callers must zero them first for the positions to line up.
        /// </summary>
        private void getraddr()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                vpnc++;
                if (WindowsFormsApplication.Properties.Settings.Default.vpn == networkInterface.Name)
                {
                    vpnf = 1;

                    break;
                }
            }
            if (vpnf == 1)
            {
                foreach (NetworkInterface networkInterface in networkInterfaces)
                {
                    vpnc2++;
                    IPInterfaceProperties properties = networkInterface.GetIPProperties();
                    foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                    {
                        if (vpnc2 == vpnc)
                        {
                            pingaddr = address.Address.ToString();
                            // This break leaves only the address loop. Later adapters push vpnc2
                            // past vpnc, so pingaddr is not reassigned.
                            break;
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Each click opens a new, non-modal Form3.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Form3 form3 = new Form3();
            form3.Show();
        }

        #region buttons_img
        /// <summary>
        /// MouseDown swaps in the pressed image. The MouseUp handlers for button4 and button7 are
        /// empty, so their pressed images stay until other code changes them.
        /// </summary>
        private void button4_MouseDown(object sender, MouseEventArgs e)
        {
            button4.Image = WindowsFormsApplication.Properties.Resources.button1d;
        }

        private void button4_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void button7_MouseDown(object sender, MouseEventArgs e)
        {
            button7.Image = WindowsFormsApplication.Properties.Resources.button2d;
        }

        private void button7_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void button8_MouseDown(object sender, MouseEventArgs e)
        {
            button8.Image = WindowsFormsApplication.Properties.Resources.configd;
        }

        private void button8_MouseUp(object sender, MouseEventArgs e)
        {
            // Restores the normal image on release, paired with the MouseDown swap above.
            button8.Image = WindowsFormsApplication.Properties.Resources.config;
        }

        private void button3_MouseDown(object sender, MouseEventArgs e)
        {
            button3.Image = WindowsFormsApplication.Properties.Resources.getip2;
        }

        private void button3_MouseUp(object sender, MouseEventArgs e)
        {
            button3.Image = WindowsFormsApplication.Properties.Resources.getip;
        }

        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            button1.Image = WindowsFormsApplication.Properties.Resources.aboutd;
        }

        private void button1_MouseUp(object sender, MouseEventArgs e)
        {
            button1.Image = WindowsFormsApplication.Properties.Resources.about;
        }
        #endregion

        #region WM_QUERYENDSESSION
        /// <summary>
        /// Records WM_QUERYENDSESSION, the message Windows sends when the session is ending, so
        /// that Form1_FormClosing skips its prompts during logoff or shutdown. The message still
        /// goes to base.WndProc for default handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_QUERYENDSESSION)
            {
                shuttingDown = true;
            }
            base.WndProc(ref m);
        }
        #endregion
        #region shut down  procedures

        /// <summary>
        /// Creates a Form2 only to call its newid. fn tells the two outcomes apart, and the form is
        /// closed in both branches.
        /// </summary>
        private void newid()
        {
            Form2 form2 = new Form2();
            form2.newid();
            if (form2.fn)
            {
                form2.Close();
            }
            else
            {
                form2.Close();
                notifyIcon1.ShowBalloonTip(5, "OpenVPN", "OpenVPN executable not found", System.Windows.Forms.ToolTipIcon.None);
            }

        }

        /// <summary>
        /// The encryption block runs before every early return, so it also happens on shutdown, on
        /// an adminc or closeapp close, and on a minimise-instead-of-close. After it, the exits
        /// apply in order: shuttingDown, adminc, closeapp, then minimizeclose, which cancels the
        /// close and minimises. Otherwise the user is asked about running OpenVPN and then asked to
        /// confirm the close.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {

            vopn();
            if (vopnstr == CodeLib.Base64Decode("ZmFsc2U="))
            {

                // Path.GetDirectoryName drops the file name. The decoded suffix is joined by plain
                // concatenation, so it must carry its own separator.
                string configPath = Path.GetDirectoryName(Properties.Settings.Default.config) + CodeLib.Base64Decode("L2F1dGhDU00=");
                StreamReader file = new StreamReader(configPath);
                string fileContent = file.ReadToEnd();
                file.Close();
                // The whole file is read, encrypted with EncryptC under a decoded key, and written
                // back as Base64 text in place of the plain content.
                byte[] encryptedText = EncryptC.Encryption(fileContent, CodeLib.Base64Decode("RENFQ0NPU0VBSVJMQU5E"));
                string fpEncrypted = System.Convert.ToBase64String(encryptedText);
                StreamWriter file2 = new StreamWriter(configPath);
                file2.Write(fpEncrypted);
                file2.Close();
            }

            if (shuttingDown==true)
            {
                return; 
            }
            if (WindowsFormsApplication.Properties.Settings.Default.adminc)
            {
                return;
            }
            if (closeapp == true)
            {
                return;
            }
            if (WindowsFormsApplication.Properties.Settings.Default.minimizeclose)
            {
                e.Cancel = true;
                WindowState = FormWindowState.Minimized;
                return;
            }

           // The outer loop only tests whether any openvpn process exists. It asks once, and the
           // break ends it after the first process, while the inner loop kills every match on Yes.
           // Exceptions, for example from a process that has already exited, are swallowed.
           foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension("openvpn.exe")))
            {
                try
                {
                    if (MessageBox.Show(CodeLib.Base64Decode("dG8gc3RvcCBvcGVuIFZQTiBhY3Rpdml0eSBjbGljayBZRVM="), CodeLib.Base64Decode("T3BlblZQTiBpcyBzdGlsbCBydW5uaW5n"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        foreach (Process proc1 in Process.GetProcessesByName(Path.GetFileNameWithoutExtension("openvpn.exe")))
                        {
                            proc1.Kill();
                        }
                    }
                    break;

                }
                catch (Exception)
                { }
            }

            // Declining cancels the close and re-enables timer16, so monitoring resumes.
            if (MessageBox.Show(CodeLib.Base64Decode("WW91IHdhbnQgdG8gc3RvcCBydW5uaW5nIGFwcGxpY2F0aW9uPw=="), CodeLib.Base64Decode("Q29uZmlybSBjbG9zaW5nIGFwcGxpY2F0aW9u"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                e.Cancel = false;

            }
            else
            {
                e.Cancel = true;
                timer16.Enabled = true;
            }



        }

        #endregion

        #region activate reminder
        /// <summary>
        /// Called on every timer11 tick and active only while the reminder setting is on and days
        /// is positive. A change of year first runs Form2.recalculate. Admins with autoid get
        /// copenvpn if the process named by filename is running, and newid otherwise. Non-admins
        /// get only notices. Every firing branch moves days forward by ldays and saves.
        /// </summary>
        private void reminder()
        {
            DateTime dati = DateTime.Now;
            if (Properties.Settings.Default.reminder && Properties.Settings.Default.days > 0)
            {

                if (dati.Year != Properties.Settings.Default.year)
                {
                    Form2 form2 = new Form2();
                    form2.recalculate();
                    form2.Close();

                }

                // The two tests amount to day >= days and hour >= hour, and the hour test applies
                // on every day. For example, with days 120 and hour 9, nothing fires on day 120
                // before 09:00, and on day 121 it still waits for 09:00.
                if (dati.DayOfYear == Properties.Settings.Default.days || dati.DayOfYear > Properties.Settings.Default.days)
                {
                    if (dati.Hour == Properties.Settings.Default.hour || dati.Hour > Properties.Settings.Default.hour)
                    {
                        WindowsIdentity identity = WindowsIdentity.GetCurrent();
                        WindowsPrincipal principal = new WindowsPrincipal(identity);
                        if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            if (Properties.Settings.Default.autoid)
                            {
                                // copenvpnreminder guards against re-entry. timer11 is stopped
                                // while copenvpn shows its modal dialog and sleeps, then both are
                                // restored and the method returns. If the flag is already false,
                                // the loop does nothing and control falls through to newid.
                                foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Properties.Settings.Default.filename)))
                                {
                                    try
                                    {
                                        if (copenvpnreminder == true)
                                        {
                                            timer11.Enabled = false;
                                            copenvpnreminder = false;
                                            copenvpn();
                                            copenvpnreminder = true;
                                            timer11.Enabled = true;
                                            return;

                                        }

                                    }
                                    catch (Exception)
                                    { }
                                }


                                // Reached when no matching process took the copenvpn path. A new
                                // ID is set directly without asking, and the reminder day moves
                                // forward.
                                newid();
                                notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("TmV3IGF1dG9JRA=="), CodeLib.Base64Decode("TmV3IGF1dG9JRCBoYXMgYmVlbiBzZXQ="), System.Windows.Forms.ToolTipIcon.None);
                                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                                Properties.Settings.Default.Save();
                                Thread.Sleep(5000);
                                

                            }
                            else
                            {
                                notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("SUQgcmVtaW5kZXI="), CodeLib.Base64Decode("SUQgaXMgb3V0IG9mIGRhdGUsIGl0IG11c3QgYmUgY2hhbmdl"), System.Windows.Forms.ToolTipIcon.None);
                                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                                Properties.Settings.Default.Save();
                                System.Windows.Forms.MessageBox.Show(CodeLib.Base64Decode("fERJRC4gRGF0ZSBoYXMgZXhwaXJlZC4gU2VhcmNoIGZvciBuZXcgSUR8IE9wdGlvbmFsbHkgY2hlY2sgaXQgaW4gc2V0dGluZ3MgZm9yIGF1dG9tYXRpYyBjaGVjay4="), CodeLib.Base64Decode("RElEIG5vdCB1cGRhdGVk"));
                                Thread.Sleep(5000);
                            }

                        }
                        else
                        {
                            // In the non-admin branch, neither autoid case attempts an ID change;
                            // each shows a notice, pushes the date and blocks for five seconds.
                            if (Properties.Settings.Default.autoid)
                            {

                                notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("SUQgcmVtaW5kZXI="), CodeLib.Base64Decode("SUQgaXMgb3V0IG9mIGRhdGUsIGl0IG11c3QgYmUgY2hhbmdl"), System.Windows.Forms.ToolTipIcon.None);
                                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                                Properties.Settings.Default.Save();
                                System.Windows.Forms.MessageBox.Show(CodeLib.Base64Decode("fERJRC4gRGF0ZSBoYXMgZXhwaXJlZC4gTmV3IElEIHdpbGwgYmUgYXBwbGllZCBhZnRlciBjbGljayBvayB8"), CodeLib.Base64Decode("RElEIG5vdCB1cGRhdGVk"));
                                Thread.Sleep(5000);

                            }
                            else
                            {
                                notifyIcon1.ShowBalloonTip(5, CodeLib.Base64Decode("SUQgcmVtaW5kZXI="), CodeLib.Base64Decode("SUQgaXMgb3V0IG9mIGRhdGUsIGl0IG11c3QgYmUgY2hhbmdl"), System.Windows.Forms.ToolTipIcon.None);
                                Properties.Settings.Default.days = dati.DayOfYear + Properties.Settings.Default.ldays;
                                Properties.Settings.Default.Save();
                                System.Windows.Forms.MessageBox.Show(CodeLib.Base64Decode("ZER5IGhhcyBleHBpcmVkLiBBZG1pbmlzdHJhdG9yIHJpZ2h0cyByZXF1aXJlZCBmb3IgdXBkYXRlfC4gUnVuIHByb2dyYW0gYXMgYWRtaW5pc3RyYXRvci4="), CodeLib.Base64Decode("SUQgbm90IHVwZGF0ZWQ="));
                                Thread.Sleep(5000);
                            }
                        }

                    }
                }
            }
        }

        #endregion
        #region timer reminder

        /// <summary>
        /// Each tick re-runs the reminder check, so the timer interval sets how soon after the
        /// target hour the reminder appears.
        /// </summary>
        private void timer11_Tick(object sender, EventArgs e)
        {
            reminder();
        }
        #endregion
        #region verificator

        /// <summary>
        /// Writes today's date, encrypted with EncryptC and Base64-encoded, into rkApp under a
        /// decoded value name. It then compares the value named by b.f with an encrypted marker. A
        /// match takes the locked path. Otherwise it decrypts the stored date and an end date and
        /// locks when either difference is negative. In all other cases it saves the remaining days
        /// to dayst.
        /// </summary>
        private void count()
        {

            DateTime dati = DateTime.Now;

            DateTime Data = dati.Date;
           // ToShortDateString is culture-dependent, and the later Convert.ToDateTime parse uses
           // the current culture, so the round trip holds only while the culture stays the same.
           byte[] encryptedText = EncryptC.Encryption(Data.ToShortDateString(), CodeLib.Base64Decode("QlJMRUNDT1NFQUlSTA=="));
           string fpEncrypted = System.Convert.ToBase64String(encryptedText);
           byte[] encryptedText2 = EncryptC.Encryption(CodeLib.Base64Decode("VmN4"), CodeLib.Base64Decode("Q1JMRUNDT1NFQUlSTA=="));
           string fpEncrypted2 = System.Convert.ToBase64String(encryptedText2);
            
                      
          
           try
           {
               rkApp.SetValue(CodeLib.Base64Decode("Y291bnQx"), fpEncrypted);
               

               // Matching the encrypted marker goes straight to the locked path with no date
               // arithmetic.
               if (rkApp.GetValue(b.f("MS4yLjcubWlzYy50ZXh0Ljc5Mw==")).ToString() == fpEncrypted2)
               {

                   rkApp.SetValue(CodeLib.Base64Decode("Y3hW"), fpEncrypted2);
                   // The locked state disables timers 1, 2, 5, 9 and 11 and buttons 4, 7 and 8,
                   // shows an error balloon and opens a new Form7. Each lock branch repeats this
                   // with a different balloon code.
                   timer1.Enabled = false;
                   timer2.Enabled = false;
                   timer5.Enabled = false;
                   timer9.Enabled = false;
                   timer11.Enabled = false;
                   button4.Enabled = false;
                   button7.Enabled = false;
                   button8.Enabled = false;
                   textBox4.Text = CodeLib.Base64Decode("");
                   notifyIcon1.ShowBalloonTip(8, CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9y"), CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9yLWVycm9yLTAx"), System.Windows.Forms.ToolTipIcon.None);
                  Form7 Form7 = new Form7();
                        Form7.Show();



               }
               else
               {


                   string date = EncryptC.Decryption(rkApp.GetValue(CodeLib.Base64Decode("Y291bnQx")).ToString(), CodeLib.Base64Decode("QlJMRUNDT1NFQUlSTA=="));
                   string Date2 = dati.Date.ToShortDateString();
                   string Date1 = EncryptC.Decryption(rkApp.GetValue(b.f("MS4yLjcubWlzYy50ZXh0Ljc5Mw==")).ToString(), b.f("MS4yLjcubWlzYy50ZXh0Ljc3MQ=="));
                   DateTime d1 = Convert.ToDateTime(date);
                   DateTime d2 = Convert.ToDateTime(Date2);
                   DateTime d3 = Convert.ToDateTime(Date1);
                   d1 += TimeSpan.Parse("00:00:00");
                   TimeSpan dateDifference = d2.Subtract(d1);
                   // A negative difference means the decrypted stored date is later than today.
                   // The marker is written over the date value, and the form locks.
                   if (dateDifference.TotalDays < 0)
                   {
                        rkApp.SetValue(CodeLib.Base64Decode("Y291bnQx"), fpEncrypted2);
                       
                        timer1.Enabled = false;
                        timer2.Enabled = false;
                        timer5.Enabled = false;
                        timer9.Enabled = false;
                        timer11.Enabled = false;
                        button4.Enabled = false;
                        button7.Enabled = false;
                        button8.Enabled = false;
                       notifyIcon1.ShowBalloonTip(8, CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9y"), CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9yLWVycm9yLTAw"), System.Windows.Forms.ToolTipIcon.None);
                         textBox4.Text = CodeLib.Base64Decode("");
                        Form7 Form7 = new Form7();
                        Form7.Show();

                   }
                   TimeSpan dateDifference2 = d3.Subtract(d2);
                   // The cast truncates toward zero. For example, an end date 10 days after today
                   // gives 10, a past end date gives a negative value and locks, and -0.5 becomes
                   // 0 and does not lock.
                   days = (int)dateDifference2.TotalDays;
                   Properties.Settings.Default.dayst = days;
                   Properties.Settings.Default.Save();
                   if (days < 0)
                   {
                        rkApp.SetValue(CodeLib.Base64Decode("Y291bnQx"), fpEncrypted2);
                       
                       timer1.Enabled = false;
                       timer2.Enabled = false;
                       timer5.Enabled = false;
                       timer9.Enabled = false;
                       timer11.Enabled = false;
                       button4.Enabled = false;
                       button7.Enabled = false;
                       button8.Enabled = false;
                       textBox4.Text = CodeLib.Base64Decode("");
                       notifyIcon1.ShowBalloonTip(8, CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9y"), CodeLib.Base64Decode("VmVyaWZpY2F0aW9uIGVycm9yLWVycm9yLTAz"), System.Windows.Forms.ToolTipIcon.None);
                        Form7 Form7 = new Form7();
                        Form7.Show();
                   }
                  else
                   {
                       // timer9 sets veri, so only other callers see the days-left balloon and the
                       // 5-second sleep. count never clears veri.
                       if (!veri)
                       {

                      notifyIcon1.ShowBalloonTip(8, CodeLib.Base64Decode("ZGF5cyBsZWZ0"), days.ToString() + CodeLib.Base64Decode("IGRheXMgbGVmdA=="), System.Windows.Forms.ToolTipIcon.None);
                       Thread.Sleep(5000);
                       }
                   }
               }
           }
           catch (Exception)
           {
               // Any failure writes the marker into the date value and calls count() again.
               // Failures include a missing registry value (null.ToString throws), a failed
               // decryption or an unparsable date.
               rkApp.SetValue(CodeLib.Base64Decode("Y291bnQx"), fpEncrypted2);
               
            count();
               
           }


        }


        #endregion

        #region dns delay
        /// <summary>
        /// Handles two one-shot actions. When dns4 is set, counter3 counts from 0 to 1, so dnsfix
        /// runs on the first tick with resetdhcp false; the tick then clears the flag, stops the
        /// timer and resets the counter. When only dns2 is set, a decoded program starts through
        /// the shell with decoded arguments and verb. When neither flag is set, ticks do nothing.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            if (dns4)
            {
                counter3++;
                if (counter3 == 1)
                {
                    resetdhcp = false;

                    dnsfix();
                    dns4 = false;
                    timer3.Enabled = false;
                    counter3 = 0;
                }
            }
            else
            {
                if (dns2)
                {
                    filename2 = CodeLib.Base64Decode("c2Nocmd0YXNrLmV4ZQ==");
                    args = CodeLib.Base64Decode("L3J1biAvdG46IlxWUE5DaGVjayBQcm9cVlBOIFJlc2V0IGRucyI=");
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.FileName = filename2;
                    processStartInfo.Arguments = args;
                    processStartInfo.Verb = CodeLib.Base64Decode("cnVuYXM=");
                    processStartInfo.CreateNoWindow = true;
                    // UseShellExecute must be true for Verb to take effect. Once started, the
                    // process is not awaited, and dns2 is cleared at once.
                    processStartInfo.UseShellExecute = true;
                    Process process = new Process();
                    process.StartInfo = processStartInfo;
                    process.Start();
                    dns2 = false;
                    timer3.Enabled = false;
                }
            }



        }

        #endregion
    }
}

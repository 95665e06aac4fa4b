/*
 * Watches the main form's VPN link and reacts when it drops, and rewrites adapter DNS by starting
 * external processes. On each tick, timer1 compares the IPv4 address GetIP1 picked before the
 * tunnel came up (GetIP1s) with the one GetIP2 picks now (GetIP2s). When the two differ, or the
 * adapter named in the vpn setting has vanished, detect1off stops timers, kills the client
 * processes, runs exittasks over the task file and arms the retry timers. login sets the resetdhcp
 * flag before calling dnsfix, and dnsfix2 reads that flag to choose between resetting the adapter
 * and applying stored DNS servers. All state lives in instance fields and Properties.Settings, so
 * GetIP1 must run before GetIP2 is compared, and dnsfix before dnsfix2, which reads name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using User32;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Cache;
using System.Management;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms.VisualStyles;

namespace WindowsFormsApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Stops every watch timer except timer16 and timer20, which are left as they are, then
        /// cancels and disposes the four background workers.
        /// </summary>
        private void TimerOff()
        {
            timer1.Enabled = false;
            timer2.Enabled = false;
            timer3.Enabled = false;
            timer4.Enabled = false;
            timer5.Enabled = false;
            timer6.Enabled = false;
            timer7.Enabled = false;
            timer8.Enabled = false;
            timer9.Enabled = false;
            timer10.Enabled = false;
            timer11.Enabled = false;
            timer12.Enabled = false;
            timer13.Enabled = false;
            timer14.Enabled = false;
            timer15.Enabled = false;
            timer17.Enabled = false;
            timer18.Enabled = false;
            timer19.Enabled = false;

            // WorkerSupportsCancellation is switched on before each CancelAsync because
            // CancelAsync throws InvalidOperationException when it is false.
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.CancelAsync(); backgroundWorker1.Dispose();
            backgroundWorker2.WorkerSupportsCancellation = true;
            backgroundWorker2.CancelAsync(); backgroundWorker2.Dispose();
            backgroundWorker3.WorkerSupportsCancellation = true;
            backgroundWorker3.CancelAsync(); backgroundWorker3.Dispose();
            backgroundWorker4.WorkerSupportsCancellation = true;
            backgroundWorker4.CancelAsync(); backgroundWorker4.Dispose();
        }
        /// <summary>
        /// Prepares a connection attempt. It sets the retry gap, marks openvpnrun, zeroes counter2,
        /// and with dnsl on runs dnsfix with resetdhcp set. The stored credentials are decrypted
        /// only when both settings are non-empty. If either is empty, everything stops, the two
        /// buttons revert, stop is saved as false and a message is shown.
        /// </summary>
        private void login()
        {
            // 18000 ms is the delay of timer5, which detect1off enables to retry, so a retry comes
            // 18 s after a drop.
            timer5.Interval = 18000;
            // backgroundWorker1 is cancelled and disposed here only when autoupdate is on.
            if (Properties.Settings.Default.autoupdate == true)
            {
                backgroundWorker1.WorkerSupportsCancellation = true;
                backgroundWorker1.CancelAsync(); backgroundWorker1.Dispose();
            }
            openvpnrun = true;
            counter2 = 0;
            if (Properties.Settings.Default.dnsl == true)
            {
                resetdhcp = true;
                dnsfix();
            }
            user = b.f("");
            pass = b.f("");
            // An empty user or an empty password is enough to take the abort branch; both sides
            // are evaluated.
            if (Properties.Settings.Default.user.Length <= 0 | Properties.Settings.Default.password.Length <= 0)
            {
                TimerOff();
                textBox4.Text = b.f("");
                button4.Image = Properties.Resources.button1;
                button7.Image = Properties.Resources.button2;
                Properties.Settings.Default.stop = false;
                Properties.Settings.Default.Save();
                // On this path dnsfix runs a second time, again with resetdhcp set.
                if (Properties.Settings.Default.dnsl == true)
                {
                    resetdhcp = true;
                    dnsfix();
                }
                MessageBox.Show(b.f(""), b.f(""));
            }
            else
            {
                // Both fields are filled before timer18 is enabled, so they are already set when
                // it first fires.
                user = EncryptC.Decryption(Properties.Settings.Default.user, b.f(""));
                pass = EncryptC.Decryption(Properties.Settings.Default.password, b.f(""));
                timer18.Enabled = true;
                // Unlike the abort branch, the stop value is not saved to disk here.
                Properties.Settings.Default.stop = true;
            }
        }
        private void GetIP1()                        // get main network interface ip address before vpn connected
        {
            if (Environment.OSVersion.Version.Major == 5)       // Windows XP
            {
                ArrayList ar = new ArrayList();
                string strHostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                IPAddress[] addr = ipEntry.AddressList;
                for (int i = 0; i < addr.Length; i++)
                {
                    if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ar.Add(Convert.ToString(addr[i]));
                    }
                }
                 // On XP the list is flipped when reverse is false, but on version 6 and later
                 // when it is true, so the same setting picks opposite ends on the two platforms.
                 if (Properties.Settings.Default.reverse == false)
                {
                    ar.Reverse();
                }
                // Each pass overwrites GetIP1s, so only the final element survives.
                for (int i = 0; i < ar.Count; i++)
                {
                    GetIP1s = ar[i].ToString();
                }
            }

            else
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    ArrayList ar = new ArrayList();
                    string strHostName = Dns.GetHostName();
                    IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                    IPAddress[] addr = ipEntry.AddressList;
                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ar.Add(Convert.ToString(addr[i]));
                        }
                    }
                    if (Properties.Settings.Default.reverse == true)
                    {
                        ar.Reverse();
                    }
                    for (int i = 0; i < ar.Count; i++)
                    {
                        GetIP1s = ar[i].ToString();
                    }
                }
        }
        /// <summary>
        /// Uses the same IPv4 list and reverse rule as GetIP1, but starts the copy at index 1 +
        /// vnresult. Example: with four addresses and vnresult 1, the scan starts at index 2 and
        /// GetIP2s ends as the fourth address. When the start index reaches the count, GetIP2s
        /// keeps the value it was reset to at the top, not a stale address from an earlier call.
        /// </summary>
        private void GetIP2()                         // get main network interface ip address after vpn connected
        {
            if (Environment.OSVersion.Version.Major == 5)       // Windows XP
            {
                GetIP2s = b.f(""); ArrayList ar = new ArrayList();
                string strHostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                IPAddress[] addr = ipEntry.AddressList;
                for (int i = 0; i < addr.Length; i++)
                {
                    if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ar.Add(Convert.ToString(addr[i]));
                    }
                }
                if (Properties.Settings.Default.reverse == false)
                {
                    ar.Reverse();
                }
                // vnresult counts the leading addresses skipped in addition to the first one; a
                // negative value would start the scan before index 1.
                int v = 1 + vnresult;
                for (int i = v; i < ar.Count; i++)
                {
                    GetIP2s = ar[i].ToString();
                }
            }
            else
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    GetIP2s = b.f(""); ArrayList ar = new ArrayList();
                    string strHostName = Dns.GetHostName();
                    IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                    IPAddress[] addr = ipEntry.AddressList;
                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ar.Add(Convert.ToString(addr[i]));
                        }
                    }
                    if (Properties.Settings.Default.reverse == true)
                    {
                        ar.Reverse();
                    }
                    int v = 1 + vnresult;
                    for (int i = v; i < ar.Count; i++)
                    {
                        GetIP2s = ar[i].ToString();
                    }
                }
        }
        /// <summary>
        /// Sets vpnonline from whether an IPv4 address exists past a skip point. The scan starts at
        /// index 1 when routesbool is false and at 1 + vnresult when it is true, and no reverse is
        /// applied, unlike GetIP1 and GetIP2. Example: two addresses with routesbool false leave
        /// online as the second, and vpnonline becomes true when that text is non-empty. Any
        /// exception from checkroute or name resolution stops every timer and worker through
        /// TimerOff and shows a message.
        /// </summary>
        public void CheckVpnOnline()
        {
            try
            {
                // checkroute runs before routesbool is read, and its exceptions land in the catch
                // below.
                checkroute();

                if (routesbool == false)
                {
                    ArrayList ar = new ArrayList();
                    string strHostName = Dns.GetHostName();
                    IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                    IPAddress[] addr = ipEntry.AddressList;
                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ar.Add(Convert.ToString(addr[i]));
                        }
                    }
                    online = b.f("");
                    for (int i = 1; i < ar.Count; i++)
                    {
                        online = ar[i].ToString();
                    }

                    // vpnonline is true exactly when the final value of online has at least one
                    // character.
                    if (online.Length == 0)
                    {
                        vpnonline = false;
                    }
                    else
                    {
                        vpnonline = true;
                    }
                }

                else

                {
                    ArrayList ar = new ArrayList();
                    string strHostName = Dns.GetHostName();
                    IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                    IPAddress[] addr = ipEntry.AddressList;
                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ar.Add(Convert.ToString(addr[i]));
                        }
                    }
                    int v = 1 + vnresult;
                    online = b.f("");
                    for (int i = v; i < ar.Count; i++)
                    {
                        online = ar[i].ToString();
                    }
                    if (online.Length == 0)
                    {
                        vpnonline = false;
                    }
                    else
                    {
                        vpnonline = true;
                    }
                }
            }
            catch (Exception)
            {
                TimerOff();
                MessageBox.Show(b.f(""), b.f(""));
            }
        }
        /// <summary>
        /// Stops timer1 alone, without the full TimerOff shutdown.
        /// </summary>
        public void timer1off()
        {
            timer1.Enabled = false;
        }
        public void timer2off()
        {
            timer2.Enabled = false;
        }
        /// <summary>
        /// Rebuilds listx from every interface name, whatever its state, and raises xlayerpptp when
        /// none equals the vpn setting. The flag is never lowered here; timer1_Tick clears it when
        /// it acts on it.
        /// </summary>
        private void net_adapters()
        {
            listx.Clear();
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface nif in networkInterfaces)
            {
                listx.Add(nif.Name);
            }
            if (!listx.Contains(Properties.Settings.Default.vpn))
            {
                xlayerpptp = true;
            }
        }
        /// <summary>
        /// Runs once per tick. It first runs nchange when nchangebool is set. With xlayer, ras and
        /// a non-empty vpn name, it keeps timer19 running and ends through detect1off if xlayerpptp
        /// was raised. Otherwise GetIP2 refreshes GetIP2s: an address equal to GetIP1s keeps the
        /// watch going, and any difference calls detect1off.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (nchangebool == true)
            {
                nchange();
            }

            if (Properties.Settings.Default.xlayer == true && Properties.Settings.Default.ras == true && Properties.Settings.Default.vpn.Length > 0)
            {
                timer19.Enabled = true;
                if (xlayerpptp == true)
                {
                    // The flag is cleared and timer1 stopped before detect1off, so one lost
                    // adapter yields one disconnect handling, not one per tick.
                    xlayerpptp = false;
                    timer1.Enabled = false;                                           // Internet vpn  connection has been lost(vpn disconnect test)
                    detect1off();
                    return;
                }
            }

            GetIP2();

            if (GetIP1s == GetIP2s)
            {
                return;
            }
           
            // Reached only when the current address differs from the one recorded before
            // connecting.
            detect1off();
        }
        /// <summary>
        /// Handles a detected drop. It shows Form4 unless one is already open, and kills the client
        /// processes unless customvpnb is set. It then marks openvpnrun false, swaps the indicator
        /// image, stops timer1 and timer7, zeroes voff, starts timer16 and runs exittasks. Finally
        /// it arms timer13 when dnsl is on and timer5 for a retry, and when running as
        /// Administrator it appends a timestamp line to a file.
        /// </summary>
        private void detect1off()
        {
            timer19.Enabled = false;
            if (Properties.Settings.Default.notifywindow == true)
            {
                Form4 f4 = (Form4)IsFormAlreadyOpen(typeof(Form4));
                if (f4 == null)
                {
                    if (Properties.Settings.Default.alarmsound == true)
                    {
                        // A nonzero startupsw suppresses the sound once and is reset to 0, so only
                        // the following alert plays it.
                        if (startupsw == 0)
                        {
                            // Cutting the last filel characters off startpath2 leaves its folder
                            // part, which needs filel no larger than the path length; a file name
                            // is then appended.
                            string wavf = startpath2.Substring(0, startpath2.Length - filel) + b.f("");

                            if (System.IO.File.Exists(wavf))
                            {
                                MP3Player pl = new MP3Player();
                                pl.Open(wavf);
                                pl.Play(false);
                                timer20.Enabled = true;
                            }
                        }
                        else
                        {
                            startupsw = 0;
                        }
                    }
                    f4 = new Form4();
                    f4.Show();
                }
            }
            // The first kill applies only outside ras mode; the second, for the filename setting,
            // runs in both modes. Both are skipped under customvpnb, and both swallow any failure,
            // such as access being denied or the process having already exited.
            if (Properties.Settings.Default.ras == false)
            {
                try
                {
                    if (Properties.Settings.Default.customvpnb == false)
                    {
                        foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(b.f(""))))
                        {
                            proc.Kill();
                            // WaitForExit blocks the calling UI thread until each killed process
                            // has ended.
                            proc.WaitForExit();
                        }
                    }
                }
                catch (Exception) { }
            }                                            // Kill connection application
            try
            {
                if (Properties.Settings.Default.customvpnb == false)
                {
                    foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Properties.Settings.Default.filename)))
                    {
                        proc.Kill();
                        proc.WaitForExit();
                    }
                }
            }
            catch (Exception) { }
            openvpnrun = false;
            pictureBox1.Image = Properties.Resources.vpncheckoff;
            timer1.Enabled = false;
            timer7.Enabled = false;
            voff = 0;
            timer16.Enabled = true;
            exittasks();
            if (Properties.Settings.Default.dnsl == true)
            {
                timer13.Enabled = true;
            }
            // A retry needs detdef plus one of the two autostart settings; without them the
            // connection stays down until started again.
            if ((Properties.Settings.Default.autostartnet == true || Properties.Settings.Default.autostarttask == true) && Properties.Settings.Default.detdef == true)
            {
                timer5.Enabled = true;                      // Restart autostart apps and try connect again after 18s
            }
            //     file stuff               //
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // The file is written only when the current Windows identity is in the Administrators
            // role; otherwise this step is skipped without notice.
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                if (File.Exists(startpath2.Substring(0, startpath2.Length - filel) + b.f("")))
                {
                    // The whole file is read, then rewritten with one new line appended, so each
                    // drop adds one line with DateTime.Now in the current culture's format.
                    StreamReader inf = new StreamReader(startpath2.Substring(0, startpath2.Length - filel) + b.f(""));
                    string infof = inf.ReadToEnd();
                    inf.Close();
                    StreamWriter vpncheckinfo = new StreamWriter(startpath2.Substring(0, startpath2.Length - filel) + b.f(""));
                    vpncheckinfo.WriteLine(infof + System.DateTime.Now + b.f(""));
                    vpncheckinfo.Close();
                }
                else
                {
                    StreamWriter inf = new StreamWriter(startpath2.Substring(0, startpath2.Length - filel) + b.f(""));
                    inf.WriteLine(System.DateTime.Now + b.f(""));
                    inf.Close();
                }
            }

            //    file stuff            //
        }
        /// <summary>
        /// Reads the task file as four-line records: name, path, enabled flag and autostart. When
        /// the third line equals a fixed value, every running process named by the first line is
        /// killed and a tray balloon names it. counter is a field reset only after a fourth line,
        /// so a file whose line count is not a multiple of four leaves the next call starting
        /// mid-record. Any other failure shows the full exception text.
        /// </summary>
        private void exittasks()
        {
            try
            {
                StreamReader eXTASKS = new StreamReader(startpath + b.f(""));
                while (!eXTASKS.EndOfStream)
                {
                    counter++;
                    if (counter == 1)
                    {
                        filename = eXTASKS.ReadLine();
                    }
                    if (counter == 2)
                    {
                        filepath = eXTASKS.ReadLine();
                    }
                    if (counter == 3)
                    {
                        enabled = eXTASKS.ReadLine();
                        // Only this value triggers the kill; any other text in the third line
                        // leaves the processes running.
                        if (enabled == b.f("Zŧɲ"))
                        {
                            foreach (Process proc in Process.GetProcessesByName(filename))
                            {
                                try
                                {
                                    // A process that cannot be opened or has already exited raises
                                    // one of the two exceptions below, which are ignored so the
                                    // remaining processes are still handled.
                                    proc.Kill();
                                    proc.WaitForExit();
                                    notifyIcon1.ShowBalloonTip(5, b.f(""), filename + b.f(""), ToolTipIcon.None);
                                }
                                catch (System.ComponentModel.Win32Exception) { }
                                catch (System.InvalidOperationException) { }
                            }
                        }
                    }
                    if (counter == 4)
                    {
                        autostart = eXTASKS.ReadLine();
                        counter = 0;
                    }
                }
                eXTASKS.Close();
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.ToString(), b.f(""));
            }
        }
        /// <summary>
        /// Walks the interfaces in order. For each adapter that is up, it records the adapter's
        /// last gateway in gateway and its wrapped name in name, then compares its physical address
        /// with the MAC that Form2.GetMACaddress reports, separator removed. At the first match,
        /// dnsfix2 runs once and the loop stops, so name holds the matched adapter. With no match,
        /// dnsfix2 never runs and gateway and name keep the last up adapter's values.
        /// </summary>
        public void dnsfix()
        {
            compl = false;
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (GatewayIPAddressInformation gw in adapter.GetIPProperties().GatewayAddresses)
                    {
                        gateway = gw.Address.ToString();
                    }

                    name = b.f("#") + adapter.Name.ToString() + b.f("#");
                    // A new Form2 is created for each up adapter just to read the MAC.
                    Form2 MacAddressHelper = new Form2();
                    MacAddressHelper.GetMACaddress();
                    string nac = MacAddressHelper.MACAddress.Replace(b.f(";"), b.f(""));
                    if (adapter.GetPhysicalAddress().ToString() == nac)
                    {
                        compl = true;
                    }
                }

                if (compl == true)
                {
                    try
                    {
                        dnsfix2();
                    }
                    catch (Exception)
                    {
                        // The rethrow passes dnsfix2 failures, such as a command that cannot be
                        // started, straight to the caller.
                        throw;
                    }
                    break;
                }
            }
            if (compl == true)
            {
                compl = false;
            }
        }
        /// <summary>
        /// Changes DNS through external commands. With resetdhcp, one command built from dnsstr and
        /// nadapter starts with shell execute on, and dns2 and timer3 are then set. Otherwise one
        /// command applies the primary server (predns on version 6 and later, predns2 on XP), a
        /// second applies altdns when it is non-empty, and after one second a final command runs.
        /// dns3 is set on every call.
        /// </summary>
        private void dnsfix2()
        {
            dns3 = true;
            if (resetdhcp == true)
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    dnsstr = b.f("");
                    args2 = b.f("") + dnsstr + b.f("#") + Properties.Settings.Default.nadapter + b.f("");
                }
                else
                {
                    dnsstr = b.f("");
                    args2 = b.f("") + dnsstr + b.f("#") + Properties.Settings.Default.nadapter + b.f("");
                }
                filename2 = b.f("");

                args = args2;
                ProcessStartInfo processanother = new ProcessStartInfo();
                processanother.FileName = filename2;
                processanother.Arguments = args;
                processanother.Verb = b.f("wűɭͣѲ");
                processanother.CreateNoWindow = true;
                // This is the only start in the file with UseShellExecute on; all the other starts
                // turn it off.
                processanother.UseShellExecute = true;

                Process aProcess = new Process();
                aProcess.StartInfo = processanother;
                aProcess.Start();
                dns2 = true;
                timer3.Enabled = true;
            }
            else
            {
                string altdns = Properties.Settings.Default.altdns;
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    string predns = Properties.Settings.Default.predns;
                    dnsstr = b.f("");
                    args2 = b.f("") + dnsstr + b.f("#") + Properties.Settings.Default.nadapter + b.f("") + predns + b.f("");
                }
                else
                {
                    string predns2 = Properties.Settings.Default.predns2;
                    dnsstr = b.f("");
                    args2 = b.f("") + dnsstr + b.f("#") + Properties.Settings.Default.nadapter + b.f("") + predns2 + b.f("");
                }

                filename2 = b.f("");
                args = args2;
                ProcessStartInfo processdns = new ProcessStartInfo();
                processdns.FileName = filename2;
                processdns.Arguments = args;
                processdns.Verb = b.f("wűɭͣѲ");
                processdns.CreateNoWindow = true;
                processdns.UseShellExecute = false;

                Process ExecuteProcess = new Process();
                ExecuteProcess.StartInfo = processdns;
                ExecuteProcess.Start();
                // The alternate-server command uses name, which only dnsfix sets, so calling
                // dnsfix2 on its own would use a stale or unset adapter name.
                if (altdns.Length > 0)
                {
                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        args2 = b.f("") + name + b.f("") + altdns + b.f("");
                    }
                    else
                    {
                        args2 = b.f("") + name + b.f("") + altdns + b.f("");
                    }
                    filename2 = b.f("");
                    args = args2;
                    processdns = new ProcessStartInfo();
                    processdns.FileName = filename2;
                    processdns.Arguments = args;
                    processdns.Verb = b.f("wűɭͣѲ");
                    processdns.CreateNoWindow = true;
                    processdns.UseShellExecute = false;
                    ExecuteProcess = new Process();
                    ExecuteProcess.StartInfo = processdns;
                    ExecuteProcess.Start();
                }

                // Start returns without waiting for the earlier commands; this one-second sleep on
                // the calling thread is the only spacing before the final command.
                Thread.Sleep(1000);
                ProcessStartInfo processm = new ProcessStartInfo();
                processm.FileName = b.f("");
                processm.Arguments = b.f("");
                processm.Verb = b.f("wűɭͣѲ");
                processm.CreateNoWindow = true;
                processm.UseShellExecute = false;

                Process p = new Process();
                p.StartInfo = processm;
                p.Start();
            }
        }
        /// <summary>
        /// Starts one fixed command without a window; it neither waits for the command nor checks
        /// its exit code.
        /// </summary>
        private void dnsreg()
        {
            filename2 = b.f("");
            args = b.f("");
            ProcessStartInfo processdnst = new ProcessStartInfo();
            processdnst.FileName = filename2;
            processdnst.Arguments = args;
            processdnst.Verb = b.f("wűɭͣѲ");
            processdnst.CreateNoWindow = true;
            processdnst.UseShellExecute = false;

            Process pf = new Process();
            pf.StartInfo = processdnst;
            pf.Start();
        }
        /// <summary>
        /// In ras mode, starts a command whose arguments include the vpn connection name, without
        /// waiting for it. Otherwise it kills the client process by name unless customvpnb is set,
        /// waiting for each kill and ignoring failures.
        /// </summary>
        private void disvpn()
        {
            if (Properties.Settings.Default.ras == true)
            {
                filename2 = b.f("");
                args = b.f("\"ģ") + Properties.Settings.Default.vpn + b.f("");
                ProcessStartInfo processdisvpn = new ProcessStartInfo();
                processdisvpn.FileName = filename2;
                processdisvpn.Arguments = args;
                processdisvpn.Verb = b.f("wűɭͣѲ");
                processdisvpn.CreateNoWindow = true;
                processdisvpn.UseShellExecute = false;

                Process ExecuteProcess2 = new Process();
                ExecuteProcess2.StartInfo = processdisvpn;
                ExecuteProcess2.Start();
            }
            else
            {

                try
                {
                    if (Properties.Settings.Default.customvpnb == false)
                    {
                        foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(b.f(""))))
                        {
                            proc.Kill();
                            proc.WaitForExit();
                        }
                    }
                }
                catch (Exception) { }
            }
        }
    }
}

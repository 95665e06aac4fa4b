/*
 * Toggles VPN monitoring on and off and starts openvpn, either directly with credentials piped
 * through standard input or by launching the configured client executable. button4_Click is the
 * entry point and branches on the saved stop setting: one side tears down timers and restores the
 * idle UI, the other either connects (through login or openvpnlogin, then timers 16 and 5) or,
 * when the VPN is already online, switches to monitoring and encrypts config.dat. openvpnlogin
 * loads user.dat into ovpnuser/ovpnpw and hands off to openvpndirectlogin, whose process output
 * reaches the UI thread through proc_DataReceived. checkroute and AddressChangedCallback only set
 * shared fields such as routesbool, vnresult and nchangebool for other code to read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Security.AccessControl;
using srvCheckFunction;
using User32;

namespace WindowsFormsApplication
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// closeapp is set before Exit so that it already reads true while Exit is closing the
        /// application's forms.
        /// </summary>
        public void appexit()
        {
            closeapp = true;
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Static handler that works only on static fields: it counts interfaces that support
        /// multicast and stops as soon as it reaches two. With three such adapters the count hits 2
        /// on the second one, the loop breaks and nchangebool becomes true. With one adapter the
        /// count ends at 1 and the flag is left unchanged. This method only ever sets nchangebool
        /// to true and never clears it.
        /// </summary>
        static void AddressChangedCallback(object sender, EventArgs e)
        {

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface ni in networkInterfaces)
            {
                if (ni.SupportsMulticast)
                {
                    // counter is a shared field, not a local, so it has to be zeroed on every exit
                    // path below.
                    counter++;
                }
                if (counter == 2) break;
            }
            if (counter == 2)
            {
                counter = 0;
                nchangebool = true;
            }
            // Zeroing the counter on this path as well means the next callback starts counting
            // from zero even when fewer than two adapters were found.
            counter = 0;
        }

        private void checkroute()
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo = new ProcessStartInfo("route", "print") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
                proc.Start();
                // ReadToEnd blocks until the process closes its output, so the counts below always
                // see the complete route table.
                string output = proc.StandardOutput.ReadToEnd();
                // The column spacing is part of the search text, so only a route line laid out
                // exactly this way counts.
                getvn = TextTool.CountStringOccurrences(output, "0.0.0.0          0.0.0.0       172.30.0.1");
                getvn2 = TextTool.CountStringOccurrences(output, strnullsubnet);
                // custom vpn adapter
                if (Properties.Settings.Default.netfilter.Length > 0)
                {
                    // The user-supplied filter is counted only when the setting is non-empty;
                    // otherwise it contributes zero to vnresult.
                    getvn3 = TextTool.CountStringOccurrences(output, Properties.Settings.Default.netfilter);
                }
                else
                {
                    getvn3 = 0;
                }
                vnresult = getvn + getvn2 + getvn3;
                if ((getvn > 0) || (getvn2 > 0) || (getvn3 > 0))
                {
                    routesbool = true;
                }
                else
                {
                    vnresult = 0;
                    routesbool = false;
                }
                proc.Close();
                proc.Dispose();
            }
            catch (Exception)
            {
                MessageBox.Show("Route reset failed!", "Reset Failed!");
            }
        }

		/// <summary>
		/// Start/stop toggle driven by the persisted stop flag: true means a session is active and
		/// this click stops it, false means this click starts one. The start side saves stop=true
		/// before doing anything else, so every return inside that side leaves the flag saved as
		/// true.
		/// </summary>
		private void button4_Click(object sender, EventArgs e)
        {
            // Stop side: cancel the update worker, reset openvpnrun and counter2, turn the timers
            // off, restore the idle button images and save stop=false.
            if (Properties.Settings.Default.stop == true)
            {
                if (Properties.Settings.Default.autoupdate == true)
                {
                    backgroundWorker1.WorkerSupportsCancellation = true;
                    backgroundWorker1.CancelAsync();
                    backgroundWorker1.Dispose();
                }
                pictureBox1.Image = Properties.Resources.vpncheckoff;
                openvpnrun = true;
                counter2 = 0;
                TimerOff();
                textBox4.Text = "Start VPN!";
                button4.Image = Properties.Resources.button1;
                button7.Image = Properties.Resources.button2;
                Properties.Settings.Default.stop = false;
                Properties.Settings.Default.Save();                
                // resetdhcp is set just before each dnsfix() call: it is true on every stop path
                // in this file and false only when monitoring begins below.
                if (Properties.Settings.Default.dnsl == true)
                {
                    resetdhcp = true;
                    dnsfix();
                }
            }
            else
            {
                // stop is saved first, and timer2 and timer6 are disabled before the online check;
                // vpnonline is read further down once CheckVpnOnline() has run.
                Properties.Settings.Default.stop = true;
                Properties.Settings.Default.Save();
                timer2.Enabled = false;
                timer6.Enabled = false;
                CheckVpnOnline();
                // autostartnet is forced to false and autostarttask to true and then saved, so the
                // image checks that follow only ever switch button4 to its active image.
                Properties.Settings.Default.autostartnet = false;
                Properties.Settings.Default.autostarttask = true;
                Properties.Settings.Default.Save();                
                // When detdef is false, no connection is attempted from here: the code only checks
                // the VPN IPs, updates the status UI and switches from timer1 to timer14.
                if (Properties.Settings.Default.detdef == false)
                {
                    if (Properties.Settings.Default.autostarttask == true)
                    {
                        button4.Image = Properties.Resources.button1d;
                    }
                    if (Properties.Settings.Default.autostartnet == true)
                    {
                        button7.Image = Properties.Resources.button2d;
                    }
                    if (Properties.Settings.Default.vpnip.Length > 0)
                    {
                        // Both vpnip and vpnip2 must be non-empty before timer5 is swapped for
                        // timer14; if vpnip2 is empty the user is told to add the IP first.
                        if (Properties.Settings.Default.vpnip.Length > 0 & Properties.Settings.Default.vpnip2.Length > 0)
                        {
                            timer5.Enabled = false;
                            timer14.Enabled = true;
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Please add IP first!", "VPN IP missing!");
                        }
                        // If pipb is 1, the status shows monitoring and any open Form4 notice is
                        // closed; any other value shows the connecting status instead.
                        if (pipb == 1)
                        {
                            textBox4.Text = "Monitoring ...";
                            pictureBox1.Image = Properties.Resources.vpncheckon;
                            Form4 frm = null;

                            // This branch only closes an instance that IsFormAlreadyOpen finds; it
                            // never creates one.
                            if ((frm = (Form4)Form1.IsFormAlreadyOpen(typeof(Form4))) != null)
                            {
                                frm.Close();
                            }
                        }
                        else
                        {
                            textBox4.Text = "Please wait, connecting...";
                            pictureBox1.Image = Properties.Resources.vpncheckoff;
                            if (Properties.Settings.Default.notifywindow == true)
                            {
                                Form4 frm = null;
                                // A Form4 is created only when none is open and notifywindow is
                                // set, so this path never leaves two notice windows open.
                                if ((frm = (Form4)Form1.IsFormAlreadyOpen(typeof(Form4))) == null)
                                {
                                    // Open a new form since the previous instance doesn't exist!
                                    frm = new Form4();
                                    frm.Show();
                                }
                            }
                        }
                    }

                    // These two lines run whenever detdef is false, including when vpnip is empty
                    // and no IP check took place.
                    timer1.Enabled = false;
                    timer14.Enabled = true;


                }
                else
                {
                    // VPN not online yet: a connection is started unless customvpnb is set, in
                    // which case only the status and timers below are armed.
                    if (vpnonline == false)
                    {
                        if (!Properties.Settings.Default.customvpnb)
                        {
                            if (Properties.Settings.Default.ras == true)
                            {
                                // In ras mode, login() runs first and then user and pass are
                                // cleared; if the stored user or password setting is empty, the
                                // method returns before any timer is enabled.
                                login();
                                user = "";
                                pass = "";
                                if ((Properties.Settings.Default.user.Length > 0 & Properties.Settings.Default.password.Length > 0) == false)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // With no config path saved, the timers are switched off, the
                                // prompt is reset and the method returns before openvpnlogin is
                                // called.
                                if (Properties.Settings.Default.config.Length == 0)
                                {

                                    TimerOff();                                    
                                    textBox4.Text = "Start VPN!";
                                    System.Windows.Forms.MessageBox.Show("Please configure an OpenVPN server!", "OpenVPN configuration missing!");
                                    return;
                                }

                                // openvpnlogin sets timer5's interval to 31000 ms, and timer5 is
                                // enabled a few lines below.
                                openvpnlogin();
                                openvpnrun = false;
                            }
                        }
                        pictureBox1.Image = Properties.Resources.vpncheckoff;
                        textBox4.Text = "Please wait, connecting...";
                        notifyIcon1.ShowBalloonTip(5, "OpenVPN", "Please wait, connecting...", ToolTipIcon.None);
                        timer16.Enabled = true;
                        timer5.Enabled = true;
                    }                    
                    else
                    {
                        // VPN already online: clear startupsw, apply the dnsl DNS step with
                        // resetdhcp=false, hand checking to timer1 and start the configured apps.
                        startupsw = 0;
                        if (Properties.Settings.Default.detdef == true)
                        {
                            if (Properties.Settings.Default.dnsl == true)
                            {
                                resetdhcp = false;
                                dnsfix();
                            }
                            timer1.Enabled = true;
                            timer14.Enabled = false;
                        }
                        else
                        {
                            timer1.Enabled = false;
                            timer14.Enabled = true;
                        }
                        // checkapps is set before runapps() is called.
                        checkapps = true;
                        runapps();
                        Form4 frm = null;
                        if ((frm = (Form4)IsFormAlreadyOpen(typeof(Form4))) != null)
                        {
                            frm.Close();
                        } 
                        if (Properties.Settings.Default.autostarttask == true)
                        {
                            button4.Image = Properties.Resources.button1d;
                        }
                        if (Properties.Settings.Default.autostartnet == true)
                        {
                            button7.Image = Properties.Resources.button2d;
                        }
                        pictureBox1.Image = Properties.Resources.vpncheckon;
                        textBox4.Text = "Monitoring ...";
                        notifyIcon1.ShowBalloonTip(5, "OpenVPN", "Monitoring ...", ToolTipIcon.None);
                        // vopn() is called first, and the encryption step below depends on the
                        // value of vopnstr afterwards.
                        GetIP1();
                        vopn();
                        // When vopnstr is "plain", config.dat in the folder of the config setting
                        // is read in full, encrypted with EncryptC.Encryption and written back
                        // over itself as Base64 text. For example, a config of C:\vpn\a.ovpn gives
                        // the path C:\vpn\config.dat.
                        if (vopnstr == "plain")
                        {
                            string openvpnfolder = Path.GetDirectoryName(Properties.Settings.Default.config);
                            string configFile = openvpnfolder + "\\config.dat";
                            StreamReader read = new StreamReader(configFile);
                            string fileContent = read.ReadToEnd();
                            read.Close();

                            byte[] configEncrypted = User32.EncryptC.Encryption(fileContent, "ENCRYPTION_KEY_PLACEHOLDER");

                            // Base64 turns the encrypted bytes into text that StreamWriter can
                            // write to the file.
                            string configEncString = Convert.ToBase64String(configEncrypted, 0, configEncrypted.Length);
                            
                            StreamWriter FileCreate = new StreamWriter(configFile);
                            FileCreate.Write(configEncString);
                            FileCreate.Close();
                        }
                    }                 
                }
            }
        }

		/// <summary>
		/// Prepares credentials for starting the VPN. When extovpngui is false, the first two lines
		/// of user.dat (decrypted unless vopnstr is "plain") go into ovpnuser and ovpnpw, and
		/// openvpndirectlogin is called. Otherwise, user.dat is rewritten in decrypted form and the
		/// executable in the filename setting is launched with the config path. A missing user.dat
		/// or an empty vpnuser runs the full stop sequence and shows a message.
		/// </summary>
		public void openvpnlogin()
        {
            // counter10 is a shared field used as the line counter for user.dat, so it has to
            // start at zero on every call.
            counter10 = 0;
            timer5.Interval = 31000;
            if (!Properties.Settings.Default.extovpngui)
            {
                if (Properties.Settings.Default.vpnuser.Length > 0)
                {
                    string path1 = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\user.dat";
                    try
                    {
                        if (File.Exists(path1))
                        {
                            vopn();
                            if (vopnstr == "plain")
                            {                            
                                StreamReader file7 = new StreamReader(path1);
                                while ((line = file7.ReadLine()) != null)
                                {
                                    counter10++;
                                    if (counter10 == 1)
                                    {
                                        ovpnuser = line;
                                    }
                                    if (counter10 == 2)
                                    {
                                        ovpnpw = line;
                                    }
                                    if (counter10 == 3)
                                    {
                                        break;
                                    }
                                }
                                file7.Close();
                            }
                            else
                            {
                                // Encrypted file: the whole file is decrypted with
                                // EncryptC.Decryption, and the same first-two-lines rule is
                                // applied to the resulting text.
                                StreamReader read = new StreamReader(path1);
                                string fileContent = read.ReadToEnd();
                                read.Close();
                                string userDesString = User32.EncryptC.Decryption(fileContent, "ENCRYPTION_KEY_PLACEHOLDER");
                                StringReader file8 = new StringReader(userDesString);
                                while ((line = file8.ReadLine()) != null)
                                {
                                    counter10++;
                                    if (counter10 == 1)
                                    {
                                        ovpnuser = line;
                                    }
                                    if (counter10 == 2)
                                    {
                                        ovpnpw = line;
                                    }
                                    if (counter10 == 3)
                                    {
                                        break;
                                    }
                                }
                                file8.Close();
                            }

                            // Called only after user.dat was found and read, so the credentials
                            // are written from the values just loaded.
                            openvpndirectlogin();
                        }
                        else
                        {
                            // Missing user.dat: run the same stop sequence as button4_Click, save
                            // stop=false, then tell the user and return.
                            TimerOff();
                            textBox4.Text = "Start VPN!";
                            button4.Image = Properties.Resources.button1;
                            button7.Image = Properties.Resources.button2;
                            Properties.Settings.Default.stop = false;
                            Properties.Settings.Default.Save();
                            if (Properties.Settings.Default.dnsl == true)
                            {
                                resetdhcp = true;
                                dnsfix();
                            }
                            System.Windows.Forms.MessageBox.Show("Login file not found! \r\n\r\nPlease configure OpenVPN login data!", "OpenVPN login data missing!");
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Also reached when the try block above threw, because that catch is empty and
                    // lets execution continue to this check.
                    if (Properties.Settings.Default.config.Length == 0)
                    {
                        textBox4.Text = "Please configure OpenVPN config file!";
                        System.Windows.Forms.MessageBox.Show("Please select a valid OpenVPN configuration file!", "OpenVPN configuration missing!");
                        return;
                    }
                }
                else
                {
                    // Empty vpnuser: the same stop sequence as the stop side of button4_Click,
                    // followed by a message that the login data is missing.
                    if (Properties.Settings.Default.autoupdate == true)
                    {
                        backgroundWorker1.WorkerSupportsCancellation = true;
                        backgroundWorker1.CancelAsync();
                        backgroundWorker1.Dispose();
                    }
                    pictureBox1.Image = Properties.Resources.vpncheckoff;
                    button4.Image = Properties.Resources.button1;
                    openvpnrun = true;
                    counter2 = 0;
                    TimerOff();
                    textBox4.Text = "Start VPN!";
                    button4.Image = Properties.Resources.button1;
                    button7.Image = Properties.Resources.button2;
                    Properties.Settings.Default.stop = false;
                    Properties.Settings.Default.Save();
                    if (Properties.Settings.Default.dnsl == true)
                    {
                        resetdhcp = true;
                        dnsfix();
                    }
                    System.Windows.Forms.MessageBox.Show("Login credentials not found! \r\n\r\nPlease configure OpenVPN login data!", "OpenVPN login data missing!");
                }
            }
            else
            {
                // This branch uses the executable in the filename setting instead of piping
                // credentials, and it applies the same user.dat and config checks.
                if (Properties.Settings.Default.vpnuser.Length > 0)
                {
                    string path1 = Path.GetDirectoryName(Properties.Settings.Default.config) + "\\user.dat";
                    try
                    {
                        if (File.Exists(path1))
                        {
                            vopn();
                            // This direction is the opposite of button4_Click: an encrypted
                            // user.dat is decrypted and saved back to disk as plain text.
                            if (vopnstr != "plain")
                            {
                                StreamReader read = new StreamReader(path1);
                                string fileContent = read.ReadToEnd();
                                read.Close();
                                string userDesString = User32.EncryptC.Decryption(fileContent, "ENCRYPTION_KEY_PLACEHOLDER");
                                StreamWriter FileCreate = new StreamWriter(path1);
                                FileCreate.Write(userDesString);
                                FileCreate.Close();
                            }
                        }
                        else
                        {
                            TimerOff();
                            textBox4.Text = "Start VPN!";
                            button4.Image = Properties.Resources.button1;
                            button7.Image = Properties.Resources.button2;
                            Properties.Settings.Default.stop = false;
                            Properties.Settings.Default.Save();
                            if (Properties.Settings.Default.dnsl == true)
                            {
                                resetdhcp = true;
                                dnsfix();

                            }
                            System.Windows.Forms.MessageBox.Show("Login file not found! \r\n\r\nPlease configure OpenVPN login data!", "OpenVPN login data missing!");
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (Properties.Settings.Default.config.Length == 0)
                    {
                        textBox4.Text = "Please configure OpenVPN config file!";
                        System.Windows.Forms.MessageBox.Show("Please select a valid OpenVPN configuration file!", "OpenVPN configuration missing!");
                        return;
                    }
                    try
                    {
                        // Unless customvpnb is set, every process named after the configured
                        // executable and every openvpn process is killed, and each one is waited
                        // for before the new launch.
                        if (!Properties.Settings.Default.customvpnb)
                        {
                            foreach (Process proc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Properties.Settings.Default.filename)))
                            {
                                proc.Kill();
                                proc.WaitForExit();
                            }
                            foreach (Process proc in Process.GetProcessesByName("openvpn"))
                            {
                                proc.Kill();
                                proc.WaitForExit();
                            }
                        }
                        textBox4.Text = "Please wait, connecting...";
                        Properties.Settings.Default.stop = true;
                        Properties.Settings.Default.Save();
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        // The path is quoted so that file names containing spaces survive. The
                        // argument is /c immediately followed by the quoted config path, for
                        // example /c"C:\vpn\a.ovpn".
                        startInfo.FileName = "\"" + Properties.Settings.Default.filename + "\"";
                        startInfo.Arguments = "/c" + "\"" + Path.GetDirectoryName(Properties.Settings.Default.config) + "\\" + Path.GetFileName(Properties.Settings.Default.config) + "\"";
                        // On OS major version 6 and later, the start info also gets the runas verb
                        // and no window.
                        if (Environment.OSVersion.Version.Major >= 6)
                        {
                            startInfo.Verb = "runas";
                            startInfo.CreateNoWindow = true;
                            startInfo.UseShellExecute = false;
                        }                   
                        Process process = new Process { StartInfo = startInfo };
                        process.Start();
                        Properties.Settings.Default.stop = true;
                    }
                    catch (Exception)
                    {
                        // Any failure while killing or launching shows the login-data message and
                        // returns.
                        System.Windows.Forms.MessageBox.Show("Login credentials not found! \r\n\r\nPlease configure OpenVPN login data!", "OpenVPN login data missing!");
                        return;
                    }
                }
                else
                {
                    if (Properties.Settings.Default.autoupdate == true)
                    {
                        backgroundWorker1.WorkerSupportsCancellation = true;
                        backgroundWorker1.CancelAsync();
                        backgroundWorker1.Dispose();
                    }
                    pictureBox1.Image = Properties.Resources.vpncheckoff;
                    button4.Image = Properties.Resources.button1;
                    openvpnrun = true;
                    counter2 = 0;
                    TimerOff();
                    textBox4.Text = "Start VPN!";
                    button4.Image = Properties.Resources.button1;
                    button7.Image = Properties.Resources.button2;
                    Properties.Settings.Default.stop = false;
                    Properties.Settings.Default.Save();
                    if (Properties.Settings.Default.dnsl == true)
                    {
                        resetdhcp = true;
                        dnsfix();
                    }
                    System.Windows.Forms.MessageBox.Show("Login credentials not found! \r\n\r\nPlease configure OpenVPN login data!", "OpenVPN login data missing!");
                }
            }
        }

        public void openvpndirectlogin()
        {
            data = @"get ovpn path from ini and send username and password!";
            if (Properties.Settings.Default.config.Length == 0)
            {
                textBox4.Text = "Pleae configure OpenVPN config file!";
                timer5.Enabled = false;
                System.Windows.Forms.MessageBox.Show("Pleae configure OpenVPN config file!", "OpenVPN confgiguration missing!");
                return;
            }
            // The name must be exactly "openvpn.exe"; string == is case-sensitive, so
            // "OpenVPN.exe" is rejected and timer5 is disabled.
            if (!(Path.GetFileName(Properties.Settings.Default.filename) == "openvpn.exe"))
            {
                textBox4.Text = "VPN client set to custom!";
                timer5.Enabled = false;
                System.Windows.Forms.MessageBox.Show("There is no OpenVPN config file set!", "OpenVPN configuration missing!");
                return;
            }
            try
            {
                // Any running openvpn process is killed first, so the new process is the only one
                // under that name.
                closeopenvpnexe();
                textBox4.Text = "Starting OpenVPN...";
                Properties.Settings.Default.stop = true;
                Properties.Settings.Default.Save();
                p2 = new Process();
                ProcessStartInfo sinfo = new ProcessStartInfo(Path.GetFileName(Properties.Settings.Default.filename), "--config \"" + Properties.Settings.Default.config + "\" --management 127.0.0.1 1337 --auth-nocache");
                sinfo.WorkingDirectory = Path.GetDirectoryName(Properties.Settings.Default.filename);
                sinfo.UseShellExecute = false;
                sinfo.RedirectStandardInput = true;
                sinfo.RedirectStandardOutput = true;
                sinfo.RedirectStandardError = true;
                sinfo.CreateNoWindow = true;
                p2.StartInfo = sinfo;
                p2.Start();
                // The handler is attached before BeginOutputReadLine, which is the call that
                // starts asynchronous reading, so no output line is missed.
                p2.OutputDataReceived += new DataReceivedEventHandler(proc_DataReceived);
                p2.BeginOutputReadLine();
                sw = p2.StandardInput;
                sw.AutoFlush = true;
                // The two 300 ms sleeps block the calling UI thread for about 0.6 s in total while
                // the credentials are written.
                Thread.Sleep(300);
                sw.WriteLine(ovpnuser);
                Thread.Sleep(300);
                sw.WriteLine(ovpnpw);
                // Closing standard input after the password means no further input ever reaches
                // the process.
                sw.Close();
                // Deleting and then recreating the log means each start begins with an empty
                // openvpnlog.txt.
                if (File.Exists(Path.GetDirectoryName(startpath2) + "\\openvpnlog.txt")) 
                {
                    File.Delete(Path.GetDirectoryName(startpath2) + "\\openvpnlog.txt");
                }
                if (!File.Exists(Path.GetDirectoryName(startpath2) + "\\openvpnlog.txt"))
                {
                    StreamWriter FileCreate = new StreamWriter(Path.GetDirectoryName(startpath2) + "\\openvpnlog.txt");
                    FileCreate.Close();
                }
                // FileShare.ReadWrite lets other readers open the log while sw3 keeps it open as a
                // field for later writes.
                var fs = new FileStream(Path.GetDirectoryName(startpath2) + "\\openvpnlog.txt", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                sw3 = new StreamWriter(fs);
                Properties.Settings.Default.ovpnlog = "get";
                Form5 frm = null;
                // Any open Form5 is closed and a new one is opened, so each start shows a fresh
                // window.
                if ((frm = (Form5)IsFormAlreadyOpen(typeof(Form5))) != null)
                {
                    frm.Close();
                } 
                if ((frm = (Form5)IsFormAlreadyOpen(typeof(Form5))) == null)
                {
                    // Open a new form since the previous instance doesn't exist!
                    frm = new Form5();
                    frm.Show();
                } 
            }
            catch (Exception)
            {
                // Any exception from the steps above only changes the status text; no message box
                // is shown.
                textBox4.Text = "Could not start OpenVPN";
            }
        }

        /// <summary>
        /// Kills every process named openvpn and waits for each to exit; any failure is shown as
        /// the full exception text.
        /// </summary>
        private void closeopenvpnexe()
        {
            try
            {
                foreach (Process proc in Process.GetProcessesByName("openvpn"))
                {
                    proc.Kill();
                    proc.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

		/// <summary>
		/// Output events arrive off the UI thread; BeginInvoke queues WriteLog on the form's thread
		/// without making the reader wait for it to finish.
		/// </summary>
		private void proc_DataReceived(object sender, DataReceivedEventArgs e)
		{
			this.BeginInvoke(
				new MethodInvoker(() => { WriteLog(e); }));
		}

        #region Refresh Notify Window

        /// <summary>
        /// Does nothing when no notification-area toolbar handle is found.
        /// </summary>
        public static void RefreshNotificationArea()
        {
            IntPtr notificationAreaHandle = GetNotificationAreaHandle();
            if (notificationAreaHandle == IntPtr.Zero)
                return;

            RefreshWindow(notificationAreaHandle);
        }

        /// <summary>
        /// Sends message 0x0200 to every 5-pixel grid point of the window's client area, with x
        /// packed into the low 16 bits of lParam and y into the high bits. For x=10 and y=3, lParam
        /// is 10 + 196608 = 196618. A 100x40 client area gives 20 columns by 8 rows, which is 160
        /// SendMessage calls, each synchronous.
        /// </summary>
        static void RefreshWindow(IntPtr windowHandle)
        {
            Microsoft.VisualStudio.OLE.Interop.RECT clientRect;
            GetClientRect(windowHandle, out clientRect);
            for (int x = 0; x < clientRect.right; x += 5)
                for (int y = 0; y < clientRect.bottom; y += 5)
                    SendMessage(windowHandle, 0x0200, 0, x + (y << 16));
        }

        /// <summary>
        /// Walks the taskbar window classes Shell_TrayWnd, TrayNotifyWnd, SysPager and
        /// ToolbarWindow32 to reach the toolbar titled "Notification Area". If that is not found,
        /// it tries the toolbar titled "Overflow Notification Area" under the same SysPager.
        /// </summary>
        static IntPtr GetNotificationAreaHandle()
        {
            IntPtr hWndTray = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Shell_TrayWnd", String.Empty);
            IntPtr hWndTrayNotifyWnd = FindWindowEx(hWndTray, IntPtr.Zero, "TrayNotifyWnd", String.Empty);
            IntPtr hWndSysPager = FindWindowEx(hWndTrayNotifyWnd, IntPtr.Zero, "SysPager", String.Empty);
            IntPtr hWndToolBar = FindWindowEx(hWndSysPager, IntPtr.Zero, "ToolbarWindow32", "Notification Area");
            if (hWndToolBar == IntPtr.Zero)
            {
                hWndToolBar = FindWindowEx(hWndSysPager, IntPtr.Zero, "ToolbarWindow32", "Overflow Notification Area");
            }
            return hWndToolBar;
        }
        #endregion
	}
}

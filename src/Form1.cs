/*
 * Runs the main window's startup sequence. It shows a first-run message once, restores DHCP DNS
 * when enabled and no VPN is up, prepares buttons and timers from the detdef and auto-start flags,
 * and may relaunch itself elevated with "runas" and exit. It then checks a registry code against a
 * value from Form6, falling back to a dated trial window, and deals with other running processes
 * of the same name. Most blocks have their own try/catch, so a failure shows a message and the
 * next block still runs, unless a return ends the load early. State is shared through
 * Settings.Default (persisted with Save), fields such as vpnonline, login2, resetdhcp and
 * startpath, and which timers are enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.Mail;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.Win32;
using WindowsFormsApplication.Properties;
using System.Management;
using System.Timers;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace WindowsFormsApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs once when the form loads, top to bottom. Several paths end it early with return:
        /// the elevated relaunches, declining elevation in the ras block, a trial day count outside
        /// 0..13, and an empty config in either auto-start block. In those cases the later blocks,
        /// such as IP-change detection, timer intervals and IP protection, don't run for this
        /// start.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // firststart is cleared and saved right after the message, so the message appears only
            // on the first load with this settings store.
            if (Settings.Default.firststart)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjI=") + Environment.NewLine + b.f("MS4yLjcubWlzYy50ZXh0LjE="), b.f("MS4yLjcubWlzYy50ZXh0LjA="));
                Settings.Default.firststart = false;
                Settings.Default.Save();
            }

            // cnoti is forced to false and persisted on every start, whatever value it held
            // before.
            Settings.Default.cnoti = false;
            Settings.Default.Save();
            
            //---LOAD return DNS---
            if (Settings.Default.dnsl)
            {
                // CheckVpnOnline sets the vpnonline field, so it has to run before the test below
                // reads it.
                CheckVpnOnline();
                //---CHECK Dialup Connection---
                if (vpnonline)
                {
                    // When a VPN is already up, DNS is left alone and only sw2 is set to 1.
                    sw2 = 1;
                }
                else
                {
                    // resetdhcp is set to true before dnsfix runs, and dnsreg follows as the
                    // second reset named in the comment below. An exception from either shows a
                    // message, and loading continues with the next block.
                    try
                    {
                        //---RESET DHCP DNS---
                        resetdhcp = true;
                        dnsfix();

                        //---RESET DHCP DNS (2nd time just to be safe)---
                        dnsreg();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjQyMg=="));
                    }
                }
            }
            //---END LOAD return DNS---
            
            if (!Settings.Default.detdef)
            {
                //---Settings.Default.Change Auto Start to On So We Dont Think We Are So Secrect Any More---
                textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjI3");
                // This branch runs only with detdef off. stop is persisted as true, and the
                // auto-start buttons switch to their pressed images for whichever options are on.
                Settings.Default.stop = true;
                Settings.Default.Save();
                if (Settings.Default.autostarttask)
                {
                    button4.Image = Resources.button1d;
                }
                if (Settings.Default.autostartnet)
                {
                    button7.Image = Resources.button2d;
                }
                //---Start VPNCheckPro Only If IP's are Saved---
                if (Settings.Default.vpnip.Length > 0 && Settings.Default.vpnip2.Length > 0)
                {
                    // Scheduling needs both vpnip and vpnip2 to be non-empty and at least one
                    // auto-start flag set. For example, with both IPs stored and autostartnet on,
                    // timer14 fires about 100 ms after load. If either IP is empty, the user only
                    // sees a message and timer14 stays off.
                    if (Settings.Default.autostarttask || Settings.Default.autostartnet)
                    {
                        timer14.Interval = 100;
                        timer14.Enabled = true;
                    }
                }
                else
                {
                    MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE4MA=="), b.f("MS4yLjcubWlzYy50ZXh0LjE4Mg=="));
                }
                // timer1 and timer2 are turned off here. Both later auto-start blocks require
                // detdef to be true, so nothing in this load turns them back on on this path.
                timer1.Enabled = false;
                timer2.Enabled = false;
            }
            else
            {
                if (Settings.Default.autostarttask || Settings.Default.autostartnet)
                {
                    // With detdef on, timer16 is the only timer this early block starts, and only
                    // when at least one auto-start flag is set.
                    timer16.Enabled = true;
                }
            }

            //---FIX SETTINGS PERMISSION---
            try
            {
                // Upgrade is the ApplicationSettingsBase call that pulls settings values from an
                // earlier version's store. The flag is cleared afterwards so the call happens only
                // while CallUpgrade is true.
                if (Settings.Default.CallUpgrade)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.CallUpgrade = false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjM="), b.f("MS4yLjcubWlzYy50ZXh0LjQ="));
            }
            //---END FIX PERMISSIONS---

            //---Check For Admin Privileges---

            try
            {
                if (Settings.Default.dnsl)
                {
                    // The elevation prompt appears only when dnsl is on and the process isn't in
                    // the Administrators role. Yes relaunches startpath2 with the "runas" verb and
                    // exits this instance. No turns dnsl off and saves it, so later starts don't
                    // ask again. If the UAC prompt is cancelled, Process.Start throws and the
                    // catch below shows a message while this instance carries on.
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        if (MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjUz") + Environment.NewLine
                            + Environment.NewLine + b.f("MS4yLjcubWlzYy50ZXh0LjUw") + Environment.NewLine
                            + b.f("MS4yLjcubWlzYy50ZXh0LjY1"), b.f("MS4yLjcubWlzYy50ZXh0LjY3"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            ProcessStartInfo p = new ProcessStartInfo();
                            // startpath2 is used as the executable path for the relaunch, so it
                            // must point to the running program's file.
                            p.FileName = startpath2;
                            p.Verb = "runas";
                            Process.Start(p);
                            Application.Exit();
                            return;
                        }
                        else
                        {
                            Settings.Default.dnsl = false;
                            Settings.Default.Save();
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjczNA=="), b.f("MS4yLjcubWlzYy50ZXh0LjczNg=="));
            }

            //---SIMPLIFY STATIC PATH---
            try
            {
                // Major version 5 is the Windows 2000/XP/Server 2003 family. On those systems
                // startpath becomes startpath2 minus its last filel characters; for example, a
                // 40-character startpath2 with filel 12 keeps the first 28 characters. Elsewhere
                // startpath keeps its existing value. If filel is larger than the length,
                // Substring throws and the catch shows a message.
                if (System.Environment.OSVersion.Version.Major == 5)
                {
                    startpath = startpath2.Substring(0, startpath2.Length - filel);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjM4Nw=="), b.f("MS4yLjcubWlzYy50ZXh0LjM4OQ=="));
            }
            //---END SIMPLIFY STATIC PATH---

            //---CREATE REMINDER FILE---
            try
            {
                // The StreamWriter is closed straight away, so the file is created empty and only
                // its existence matters. An existing file isn't touched.
                if (!System.IO.File.Exists(startpath + b.f("MS4yLjcubWlzYy50ZXh0LjU1MQ==")))
                {
                    System.IO.StreamWriter objWriter1 = new System.IO.StreamWriter(startpath + b.f("MS4yLjcubWlzYy50ZXh0LjU1MQ=="));
                    objWriter1.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjU3NQ=="), b.f("MS4yLjcubWlzYy50ZXh0LjU3Nw=="));
            }
            //---END CREATE REMINDER FILE---

            //---Check if Rasphone.exe Exists---
            try
            {
                // This check runs while ras is false and the process isn't elevated. In that case
                // the load ends in this block whatever the user answers.
                if (Settings.Default.ras == false)
                {
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        if (MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjgwOA==") + Environment.NewLine
                        + b.f("MS4yLjcubWlzYy50ZXh0LjgwMw==") + Environment.NewLine
                        + b.f("MS4yLjcubWlzYy50ZXh0LjgyMQ=="), b.f("MS4yLjcubWlzYy50ZXh0LjgxMQ=="), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // ras is saved as false, so the elevated instance enters this check
                            // again. There the administrator test passes, and loading continues
                            // past the block.
                            Settings.Default.ras = false;
                            Settings.Default.Save();
                            Settings.Default.adminc = true;
                            ProcessStartInfo p = new ProcessStartInfo();
                            p.FileName = startpath2;
                            p.Verb = "runas";
                            Process.Start(p);
                            Application.Exit();
                            return;
                        }
                        else
                        {
                            // Declining sets ras to true and saves it, so this question is skipped
                            // on every later start.
                            Settings.Default.ras = true;
                            Settings.Default.Save();
                        }

                        // Even after declining, the rest of this load (license check, timers,
                        // auto-start) is skipped for this run. It proceeds on the next start
                        // because ras is now true.
                        return;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjkzOA=="), b.f("MS4yLjcubWlzYy50ZXh0LjkzOQ=="));
            }

            //---Check License---
            try
            {
                // RegistryKey.GetValue returns null for a missing value, so ToString throws and
                // control jumps to the trial branch in the catch below. The same applies to the
                // rkApp2 read. No return follows Close() here, so the remaining lines of this
                // block still execute.
                if (rkApp.GetValue(b.f("MS4yLjcubWlzYy50ZXh0LjU4MQ==")).ToString() == b.f("MS4yLjcubWlzYy50ZXh0LjU4OQ=="))
                {
                    Close();
                }
                code = rkApp2.GetValue(b.f("MS4yLjcubWlzYy50ZXh0LjY5OQ==")).ToString();
                // A Form6 instance is created only to run data2 and read its bin2hex field, and it
                // is closed straight after. The stored code is then compared with that value.
                var code1 = new Form6();
                code1.data2();
                bin2hex = code1.bin2hex;
                code1.Close();
                // An empty stored code skips both outcomes: the title isn't changed, nothing is
                // written, and the trial branch isn't entered. A match only changes the window
                // title. A mismatch stores an encrypted marker under rkApp and closes the form.
                if (code.Length > 0)
                {
                    if (code == bin2hex)
                    {
                        Text = b.f("MS4yLjcubWlzYy50ZXh0LjUyOQ==");
                    }
                    else
                    {
                        // Encryption returns bytes, so they are Base64-encoded before being stored
                        // as a registry string value.
                        var bytes = User32.EncryptC.Encryption(b.f("MS4yLjcubWlzYy50ZXh0LjY0OQ=="), b.f("MS4yLjcubWlzYy50ZXh0LjcwMg=="));
                        var ctext = Convert.ToBase64String(bytes);
                        rkApp.SetValue(b.f("MS4yLjcubWlzYy50ZXh0LjYwOQ=="), ctext);
                        Close();
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    DateTime tm3 = DateTime.Now;
                    // RegistryKey.ToString gives the key's full name, which is what
                    // Registry.GetValue expects. null means the value doesn't exist yet. On that
                    // first pass two encrypted dates are stored: today (day D) and D plus 13 days,
                    // both in the current culture's short date format.
                    if (Registry.GetValue(rkApp.ToString(), b.f("MS4yLjcubWlzYy50ZXh0Ljc5Mw=="), null) == null)
                    {
                        byte[] bytes = User32.EncryptC.Encryption(tm3.Date.ToShortDateString(), b.f("MS4yLjcubWlzYy50ZXh0LjcyOQ=="));
                        byte[] bytes1 = User32.EncryptC.Encryption(tm3.Date.AddDays(13).ToShortDateString(), b.f("MS4yLjcubWlzYy50ZXh0Ljc3MQ=="));
                        var cText = Convert.ToBase64String(bytes);
                        var cText1 = Convert.ToBase64String(bytes1);
                        rkApp.SetValue(b.f("MS4yLjcubWlzYy50ZXh0LjY2Mw=="), cText);
                        rkApp.SetValue(b.f("MS4yLjcubWlzYy50ZXh0Ljc5Mw=="), cText1);
                        timer9.Enabled = true;
                    }
                    else
                    {
                        // On later passes only today's date is written, under its own value name,
                        // and the stored end date is left as it was.
                        byte[] bytes = User32.EncryptC.Encryption(tm3.Date.ToShortDateString(), b.f("MS4yLjcubWlzYy50ZXh0LjgzMw=="));
                        var cText = Convert.ToBase64String(bytes);
                        rkApp.SetValue(b.f("MS4yLjcubWlzYy50ZXh0LjYzMw=="), cText);
                        timer9.Enabled = true;
                    }
                    // count() sets the days field. Any value outside 0..13 ends the load here; for
                    // example, days = 14 or days = -1 returns, while days = 5 carries on. An
                    // exception anywhere in this trial branch shows a message and loading
                    // continues.
                    count();
                    if (days > 13 || days < 0)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjgyNA=="), b.f("MS4yLjcubWlzYy50ZXh0LjgyNQ=="));
                }
            }
            //---End Check License---

            //---Hide and Singleton Process---
            try
            {
                // The window is hidden before the instance check, so it stays hidden for the rest
                // of startup.
                Hide();

                if (Settings.Default.idstartup == true)
                {
                    bool keepPrevious = false;
                    // The current process is skipped by Id. Only the first other matching process
                    // triggers the question: Yes kills every other process with that name and No
                    // sets keepPrevious, and both answers break out of the loop. An exception, for
                    // example from Kill, is swallowed and the loop moves on to the next process.
                    Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(b.f("MS4yLjcubWlzYy50ZXh0LjU4OQ==")));
                    foreach (Process process in processes)
                    {
                        if (process.Id == Process.GetCurrentProcess().Id) continue;
                        try
                        {
                            if (MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjgxOA==") + Environment.NewLine
                                + b.f("MS4yLjcubWlzYy50ZXh0LjgzNw=="), b.f("MS4yLjcubWlzYy50ZXh0LjgyNg=="), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                //---Kill Prevoius Instance---
                                Process[] processes1 = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(b.f("MS4yLjcubWlzYy50ZXh0LjU4OQ==")));
                                foreach (Process process1 in processes1)
                                {
                                    if (process1.Id != Process.GetCurrentProcess().Id)
                                        process1.Kill();
                                }
                                break;
                            }
                            else
                            {
                                keepPrevious = true;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // keepPrevious is still false when no other instance was found or the user
                    // chose to end them. In that case, an elevated process starts
                    // backgroundWorker3, and a non-elevated one shows a balloon instead.
                    if (!keepPrevious)
                    {
                        //---Check For Admin Privileges---
                        WindowsIdentity identity = WindowsIdentity.GetCurrent();
                        WindowsPrincipal principal = new WindowsPrincipal(identity);
                        if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            if (backgroundWorker3.IsBusy != true)
                            {
                                // WorkerSupportsCancellation must be true before CancelAsync,
                                // otherwise BackgroundWorker throws InvalidOperationException.
                                // RunWorkerAsync is reached only when the worker isn't busy.
                                backgroundWorker3.WorkerSupportsCancellation = true;
                                backgroundWorker3.CancelAsync();
                                backgroundWorker3.Dispose();
                                backgroundWorker3.RunWorkerAsync();
                            }
                        }
                        else
                        {
                            notifyIcon1.ShowBalloonTip(5, b.f("MS4yLjcubWlzYy50ZXh0LjYzOQ=="), b.f("MS4yLjcubWlzYy50ZXh0LjY5Nw=="), ToolTipIcon.None);
                            // Sleep runs on the UI thread, so the form and the message loop are
                            // blocked for three seconds after the balloon is shown.
                            System.Threading.Thread.Sleep(3000);
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjExODA="), b.f("MS4yLjcubWlzYy50ZXh0LjExODI="));
            }
            //---End Singleton Process---

            //---Detect Local IP Change---
            try
            {
                // The handler is attached on every load and stays attached for the life of the
                // process. It runs whenever any network interface's address changes.
                NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);

                //---Save New Local IP's---
                if (Settings.Default.localipverify)
                {
                    // The first start with localipverify on only records the current IP and sets
                    // localipstart. Later starts compare with the saved value: for example, saved
                    // A and now B shows the message and saves B, while saved A and now A does
                    // nothing.
                    if (Settings.Default.localipstart)
                    {
                        GetLocalIP();

                        if (LocalIP != Settings.Default.localipsaved)
                        {
                            MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjExODk="));
                            Settings.Default.localipsaved = LocalIP;
                            Settings.Default.Save();
                        }
                    }
                    else
                    {
                        GetLocalIP();
                        Settings.Default.localipsaved = LocalIP;
                        Settings.Default.localipstart = true;
                        Settings.Default.Save();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjEyNTM="), b.f("MS4yLjcubWlzYy50ZXh0LjEyNTU="));
            }
            //---End Detect Local IP Change---

            //---Expire---
            try
            {
                if (Settings.Default.reminder)
                {
                    // timer11 runs only when the reminder option is on. It isn't switched off here
                    // when the option is off.
                    timer11.Enabled = true;
                }
                //---Reset---
                GetIP1s = b.f("MS4yLjcubWlzYy50ZXh0LjEyODQ=");
                // GetIP1s and GetIP2s are reset on every load, and networkoff is cleared in
                // memory; this block doesn't call Save.
                GetIP2s = b.f("MS4yLjcubWlzYy50ZXh0LjgxMg==");
                Settings.Default.networkoff = false;
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjEzMTU="), b.f("MS4yLjcubWlzYy50ZXh0LjEzMzc="));
            }
            //---End Expire---
            //---Set Timer Check Interval---
            try
            {
                // Both check timers share one interval. A value of zero or less makes
                // Timer.Interval throw ArgumentOutOfRangeException, which the catch turns into a
                // message.
                timer1.Interval = Settings.Default.interval;
                timer2.Interval = Settings.Default.interval;
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjEzODU="), b.f("MS4yLjcubWlzYy50ZXh0LjE0MDc="));
            }
            //---END Set Timer Check Interval---

            try
            {
                //---(BEGIN)AUTO-START VPN---
                if (Settings.Default.detdef && Settings.Default.autostarttask)
                {
                    // This block runs only when detdef and autostarttask are both on. It turns
                    // timer2 off first and checks the VPN again, because the DNS reset above may
                    // have changed what CheckVpnOnline reports.
                    if (Settings.Default.autostarttask)
                    {
                        button4.Image = Resources.button1d;
                    }
                    if (Settings.Default.autostartnet)
                    {
                        button7.Image = Resources.button2d;
                    }
                    Settings.Default.stop = true;
                    Settings.Default.Save();
                    timer2.Enabled = false;
                    CheckVpnOnline();
                    if (!vpnonline)
                    {
                        pictureBox1.Image = Resources.vpncheckoff;
                        textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE0MzY=");
                        notifyIcon1.ShowBalloonTip(5, b.f("MS4yLjcubWlzYy50ZXh0LjE0MzY="), b.f("MS4yLjcubWlzYy50ZXh0LjE0NDg="), ToolTipIcon.None);
                        // When ras is on, login2 makes sure this start path is taken only once per
                        // process. With dnsl on, timer5 is enabled only while timer3 isn't
                        // running.
                        if (Settings.Default.ras)
                        {
                            if (login2 != true)
                            {
                                login2 = true;
                                if (Settings.Default.dnsl)
                                {
                                    if (timer3.Enabled == false && Settings.Default.detdef)
                                    {
                                        timer5.Enabled = true;
                                    }
                                }
                                else
                                {
                                    if (Settings.Default.detdef)
                                    {
                                        timer5.Enabled = true;
                                    }                                                                                                          
                                }
                            }
                        }
                        else
                        {
                            // When no custom VPN is selected, a stored config is required. Without
                            // one, the status text and a message are shown and the load ends,
                            // skipping the network-only and IP-protection blocks.
                            if (Settings.Default.customvpnb == false)
                            {
                                if (Settings.Default.config.Length == 0)
                                {
                                    textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE1MTY=");
                                    MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE0OTE="), b.f("MS4yLjcubWlzYy50ZXh0LjE1MTQ="));
                                    return;
                                }
                                if (login2 != true)
                                {
                                    login2 = true;
                                    if (Settings.Default.dnsl)
                                    {
                                        // timer15 is the start path used without ras. With dnsl
                                        // on, it is enabled only while timer3 is off.
                                        if (timer3.Enabled == false)
                                        {
                                            timer15.Enabled = true;
                                        }
                                    }
                                    else
                                    {
                                        timer15.Enabled = true;
                                    }
                                }
                            }
                        }

                        //---(BEGIN)AUTO-START NETWORK---
                        if ((Settings.Default.autostartnet || Settings.Default.autostarttask) && Settings.Default.detdef)
                        {
                            // Inside this block detdef and autostarttask are already true, so the
                            // condition always holds here and timer5 is enabled whenever the VPN
                            // is offline.
                            timer5.Enabled = true;
                        }
                        //---(END)AUTO-START NETWORK---


                    }
                    else
                    {
                        // When the VPN is online, GetIP1 runs before timer1 is enabled. detdef is
                        // true in this block, so the timer1 branch is the one taken.
                        Settings.Default.configupdate = false;

                        pictureBox1.Image = Resources.vpncheckon;
                        if (Settings.Default.autostarttask)
                        {
                            button4.Image = Resources.button1d;
                        }

                        if (Settings.Default.autostartnet)
                        {
                            button7.Image = Resources.button2d;
                        }
                        Settings.Default.stop = true;
                        Settings.Default.Save();


                        GetIP1();
                        if (Settings.Default.detdef)
                        {
                            timer1.Enabled = true;
                        }
                        else
                        {
                            timer14.Enabled = true;
                        }
                        
                        textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE2MDA=");
                        notifyIcon1.ShowBalloonTip(5, b.f("MS4yLjcubWlzYy50ZXh0LjE2MDA="), b.f("MS4yLjcubWlzYy50ZXh0LjE2MjI="), ToolTipIcon.None);
                    }
                }
                //---(END)AUTO-START VPN---
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE5MTY="), b.f("MS4yLjcubWlzYy50ZXh0LjE5MTg="));
            }

            try
            {
                //---(BEGIN)AUTO-START NETWORK ONLY---
                if (Settings.Default.detdef && Settings.Default.autostartnet)
                {
                    // This block needs detdef and autostartnet. When both auto-start flags are on,
                    // it runs after the block above and turns timer1 off again, so when the VPN is
                    // online timer2 is the check timer left running.
                    if (Settings.Default.autostarttask)
                    {
                        button4.Image = Resources.button1d;
                    }
                    if (Settings.Default.autostartnet)
                    {
                        button7.Image = Resources.button2d;
                    }
                    Settings.Default.stop = true;
                    Settings.Default.Save();
                    timer1.Enabled = false;
                    CheckVpnOnline();
                    if (!vpnonline)
                    {
                        pictureBox1.Image = Resources.vpncheckoff;
                        textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE2ODg=");
                        notifyIcon1.ShowBalloonTip(5, b.f("MS4yLjcubWlzYy50ZXh0LjE2ODg="), b.f("MS4yLjcubWlzYy50ZXh0LjE3MDA="), ToolTipIcon.None);
                        if (Settings.Default.ras)
                        {
                            if (login2 != true)
                            {
                                login2 = true;
                                if (Settings.Default.dnsl)
                                {
                                    // With dnsl and dnsresetd on, DNS is reset immediately through
                                    // dnsfix and timer5 is started. Otherwise timer3 is enabled
                                    // instead.
                                    if (Settings.Default.dnsresetd)
                                    {
                                        resetdhcp = true;
                                        dnsfix();
                                        if (Settings.Default.detdef)
                                        {
                                            timer5.Enabled = true;
                                        }
                                    }
                                    else
                                    {
                                        timer3.Enabled = true;
                                    }                                    
                                }
                                else
                                {
                                    if (Settings.Default.detdef)
                                    {
                                        timer5.Enabled = true;
                                    }                                                                        
                                }
                            }
                        }
                        else
                        {
                            if (Settings.Default.customvpnb == false)
                            {
                                if (Settings.Default.config.Length == 0)
                                {
                                    textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE3NjY=");
                                    MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE3MzY="), b.f("MS4yLjcubWlzYy50ZXh0LjE3NjM="));
                                    return;
                                }
                                if (login2 != true)
                                {
                                    login2 = true;
                                    if (Settings.Default.dnsl)
                                    {
                                        // Without ras, dnsresetd decides the start path: timer15
                                        // starts directly when it is on, and timer3 is used when
                                        // it is off.
                                        if (Settings.Default.dnsresetd)
                                        {
                                            timer15.Enabled = true;
                                        }
                                        else
                                        {
                                            timer3.Enabled = true;
                                        }
                                    }
                                    else
                                    {
                                        timer15.Enabled = true;
                                    }                                                                                                          
                                }
                            }
                        }

                        //---(BEGIN)AUTO-START NETWORK---
                        if ((Settings.Default.autostartnet || Settings.Default.autostarttask) && Settings.Default.detdef)
                        {
                            // As in the block above, detdef and autostartnet already hold here, so
                            // timer5 is always enabled on the offline path.
                            timer5.Enabled = true;
                        }
                        //---(END)AUTO-START NETWORK---


                    }
                    else
                    {
                        // When the VPN is online, only timer2 is started after GetIP1. This is the
                        // network-only counterpart of the timer1 start above.
                        Settings.Default.configupdate = false;

                        pictureBox1.Image = Resources.vpncheckon;
                        if (Settings.Default.autostarttask)
                        {
                            button4.Image = Resources.button1d;
                        }

                        if (Settings.Default.autostartnet)
                        {
                            button7.Image = Resources.button2d;
                        }
                        Settings.Default.stop = true;
                        Settings.Default.Save();

                        textBox4.Text = b.f("MS4yLjcubWlzYy50ZXh0LjE4MzU=");
                        notifyIcon1.ShowBalloonTip(5, b.f("MS4yLjcubWlzYy50ZXh0LjE4MzU="), b.f("MS4yLjcubWlzYy50ZXh0LjE4NTc="), ToolTipIcon.None);
                        GetIP1();
                        timer2.Enabled = true;
                    }
                }
                //---(END)AUTO-START NETWORK ONLY---
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE5MTY="), b.f("MS4yLjcubWlzYy50ZXh0LjE5MTg="));
            }

            //---Protect IP Address---
            try
            {
                if (Settings.Default.ping == true)
                {
                    string strHostName = System.Net.Dns.GetHostName();
                    System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);
                    System.Net.IPAddress[] addr = ipEntry.AddressList;
                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            Settings.Default.protectIP = Convert.ToString(addr[i]);
                        }
                    }
                    timer8.Enabled = true;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(b.f("MS4yLjcubWlzYy50ZXh0LjE5OTI="), b.f("MS4yLjcubWlzYy50ZXh0LjE5OTQ="));
            }
        }
    }
}

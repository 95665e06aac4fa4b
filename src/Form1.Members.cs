/*
 * Holds the main window's shared state and small helpers: the fields that the button handlers,
 * timer ticks and the marquee thread in the other parts of this class read and write, the
 * constructor that finds the executable's folder and opens the per-user registry key, and the
 * callback the settings window uses to report changes. Most fields are touched only on the UI
 * thread, but marqoff and the marquee text are also read by the background scrolling thread.
 * Guarded wraps timer handlers so an exception is shown instead of ending the message loop. The
 * user32 imports look up windows and send them messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Windows message sent to top-level windows when the session is ending; 0x11 is its
        /// standard value.
        /// </summary>
        const int WM_QUERYENDSESSION = 0x11;
        /// <summary>
        /// Used by ScrollTextbox with Control.Invoke, so the text is set on the UI thread rather
        /// than the worker thread.
        /// </summary>
        delegate void ScrollTextboxCallback(string text);

        /// <summary>
        /// Line position inside a four-line record of Programs.txt, cycling 1 to 4 in runapps; it
        /// is static, so the position carries over between calls.
        /// </summary>
        static int counter;
        /// <summary>
        /// When true, the next timer2 tick runs nchange; nchange sets it back to false once it has
        /// paused a running timer.
        /// </summary>
        static bool nchangebool;

        // The route-print line of the VPN's half-default route: destination 0.0.0.0, mask 128.0.0.0.
        readonly string strnullsubnet = "0.0.0.0" + "128.0.0.0".PadLeft(17);
        /// <summary>
        /// Rotated one character at a time by ScrollTextbox while the network is cut.
        /// </summary>
        readonly string marqueeText = "Network is cut: the VPN dropped. Press Network mode to bring it back.";

        /// <summary>
        /// startpath is the executable's folder without a trailing separator; startpath2 is the
        /// full executable path.
        /// </summary>
        string startpath, startpath2;
        /// <summary>
        /// File name length plus one for the separator, so Substring(0, Length - filel) yields the
        /// folder: for "C:\App\x.exe" (12 chars) filel is 6, giving "C:\App".
        /// </summary>
        int filel;
        /// <summary>
        /// Both names refer to the same key object, so closing one also closes the other.
        /// </summary>
        RegistryKey rkApp, rkApp2;
        MP3Player mp3p = new MP3Player();
        bool copenvpnreminder = true;

        string GetIP1s, GetIP2s, LocalIP, LocalIP2, online, publicip, vpnip2rgx, pingaddr, vopnstr;
        string args, args2, dnsstr, filename, filename2, filepath, enabled, autostart, name, gateway;
        string code, bin2hex, data, line, user, pass, ovpnuser, ovpnpw;
        bool vpnonline, routesbool, resetdhcp, openvpnrun, login2, closeapp, shuttingDown, compl, constat;
        bool dns2, dns3, dns4, marqoff, veri, checkapps, appstate, foundText, xlayerpptp;
        bool timer1save, timer2save, timer6save;
        int getvn, getvn2, getvn3, vnresult, counter2, counter3, counter10, count2, days;
        int startupsw, sw2, voff, pipb, wc1, updstart, vpnc, vpnc2, vpnf;
        List<string> listx = new List<string>();
        Process p2;
        StreamWriter sw, sw3;

        /// <summary>
        /// Derives the folder from the executable path, then creates or opens the per-user settings
        /// key.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            startpath2 = Application.ExecutablePath;
            filel = Path.GetFileName(startpath2).Length + 1;
            startpath = startpath2.Substring(0, startpath2.Length - filel);
            rkApp = Registry.CurrentUser.CreateSubKey(@"Software\WindowsFormsApplication");
            rkApp2 = rkApp;
        }

        // Called back by the settings window (Form2.passControl).
        private void PassData(int code)
        {
            if (code == 1 || code == 7)
            {
                string dns = "";
                NetworkInterface adapter = Form2.MainAdapter();
                if (adapter != null)
                {
                    foreach (System.Net.IPAddress a in adapter.GetIPProperties().DnsAddresses)
                    {
                        if (a.AddressFamily == AddressFamily.InterNetwork)
                        {
                            dns = a.ToString();
                            break;
                        }
                    }
                }
                if (Environment.OSVersion.Version.Major < 6)
                {
                    Settings.Default.predns2 = dns;
                }
                else
                {
                    Settings.Default.predns = dns;
                }
                Settings.Default.Save();
            }
            else if (code == 3 || code == 4 || code == 9)
            {
                TimerOff();
                pictureBox1.Image = Resources.vpncheckoff;
                button4.Image = Resources.button1;
                button7.Image = Resources.button2;
                textBox4.Text = "Start VPN!";
                Settings.Default.stop = false;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Appends one line of a process's redirected output to sw3, which must already be open; a
        /// null Data marks the end of the stream and is skipped.
        /// </summary>
        private void WriteLog(DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                sw3.WriteLine(e.Data);
                // Flushing after each line keeps the log file current while the process is still
                // running.
                sw3.Flush();
            }
        }

        /// <summary>
        /// Moves the window to the tray on minimize; it is attached to Resize from timer4_Tick.
        /// </summary>
        private void MainForm_Minimize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                ShowInTaskbar = false;
            }
        }

        // Wires a timer's Tick. Windows shows an exception thrown there in the exception dialog and the
        // timer goes on; Mono lets it end the message loop and never fires that timer again.
        static EventHandler Guarded(EventHandler tick)
        {
            return (sender, e) =>
            {
                try
                {
                    tick(sender, e);
                }
                catch (Exception ex)
                {
                    // Choosing Abort in the dialog ends the application; any other choice lets the
                    // timer keep running.
                    if (new ThreadExceptionDialog(ex).ShowDialog() == DialogResult.Abort)
                    {
                        Application.Exit();
                    }
                }
            };
        }

        /// <summary>
        /// Win32 imports for finding a child window, reading its client area and posting messages
        /// to it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowTitle);

        [DllImport("user32.dll")]
        static extern bool GetClientRect(IntPtr hWnd, out Microsoft.VisualStudio.OLE.Interop.RECT rect);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}

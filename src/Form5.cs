/*
 * Builds its single read-only text box in code and polls the file every 500 ms from a Windows
 * Forms timer, so each reload runs on the UI thread.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // Shows openvpnlog.txt from the program's folder and follows it while open.
    public class Form5 : Form
    {
        readonly TextBox log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        readonly Timer follow = new Timer { Interval = 500 };

        public Form5()
        {
            Controls.Add(log);
            ClientSize = new System.Drawing.Size(560, 300);
            Text = "OpenVPN log";
            follow.Tick += (s, e) => ShowLog();
            Load += (s, e) => { ShowLog(); follow.Start(); };
            // Disposing the timer on close stops further ticks from touching the closed form.
            FormClosed += (s, e) => follow.Dispose();
        }

        void ShowLog()
        {
            string path = Path.GetDirectoryName(Application.ExecutablePath) + "\\openvpnlog.txt";
            if (!File.Exists(path))
            {
                // A missing file leaves the text shown so far in place.
                return;
            }
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string text = sr.ReadToEnd();
                // The text is replaced only when it changed, so the caret and scroll position
                // don't reset on every tick; after a change the view moves to the end.
                if (text != log.Text)
                {
                    log.Text = text;
                    log.SelectionStart = text.Length;
                    log.ScrollToCaret();
                }
            }
        }
    }
}

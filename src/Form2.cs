/*
 * Form that edits the saved settings. On load it copies them into its text boxes and check boxes,
 * decrypting the stored credentials, runs the timer's tick handler and button20's handler once,
 * and only then starts the timer. Static helpers find the network adapter the program watches and
 * its MAC address. Other members edit files tied to the OpenVPN config (Settings.config): they
 * write a user.dat credentials file beside it, append one line to it once, and keep a single
 * lladdr line holding a fresh random MAC. recalculate moves the reminder's day count into a new
 * year.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using User32;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication
{
    public partial class Form2 : Form
    {
        public Action<int> passControl;
        /// <summary>
        /// Filled by GetMACaddress; empty until then, or when no adapter is found.
        /// </summary>
        public string MACAddress = "";
        /// <summary>
        /// Set by newid to whether Settings.filename exists, even when newid then returns early.
        /// </summary>
        public bool fn;
        string publicip;
        string vopnstr;
        bool foundText;
        readonly string ipworkstr = "Address or host name of the VPN server. Trace finds the VPN's first hop.";

        public Form2()
        {
            InitializeComponent();
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            // Running one tick now fills the form at once instead of after the first interval; the
            // timer is enabled only once every field is loaded.
            timer1_Tick(this, EventArgs.Empty);
            textBox3.Text = Settings.Default.altdns;
            textBox9.Text = Settings.Default.verurl1;
            textBox10.Text = Settings.Default.verurl2;
            // ras picks which stored pair is shown: user and password when set, vpnuser and
            // vpnpass otherwise.
            textBox5.Text = Decrypted(Settings.Default.ras ? Settings.Default.user : Settings.Default.vpnuser);
            textBox6.Text = Decrypted(Settings.Default.ras ? Settings.Default.password : Settings.Default.vpnpass);
            // Stored in milliseconds and shown in seconds using decimal division: 2500 shows as
            // 2.5 in the current culture's format, and 1000 as 1.
            textBox1.Text = (Settings.Default.interval / 1000m).ToString();
            checkBox16.Checked = Settings.Default.alarmsound;
            checkBox17.Checked = Settings.Default.xlayer;
            checkBox6.Checked = Settings.Default.dnsl;
            button20_Click(this, EventArgs.Empty);
            timer1.Enabled = true;
        }

        // The credentials as button9_Click stores them; empty where they can't be read.
        static string Decrypted(string stored)
        {
            // Any failure, such as a damaged stored value, gives an empty box instead of an error
            // while loading.
            try
            {
                return EncryptC.Decryption(stored, b.f("uNlb0dJhfFftswUC2hP04VRUfmDfhMYG"));
            }
            catch (Exception)
            {
                return "";
            }
        }

        private void hide()
        {
            groupBox1.Hide();
            groupBox2.Hide();
            groupBox3.Hide();
            groupBox7.Hide();
            groupBox8.Hide();
            groupBox10.Hide();
        }

        /// <summary>
        /// Hides a fixed set of options in one step, as hide does for the group boxes.
        /// </summary>
        private void hide3()
        {
            foreach (Control c in new Control[] { checkBox2, checkBox6, checkBox7, checkBox8, checkBox9, checkBox10, checkBox13, checkBox14,
                checkBox15, checkBox16, checkBox17, label1, label5, textBox1, button4, button10, button11 })
            {
                c.Hide();
            }
        }

        // The adapter the user chose (Settings.nadapter), else the first one up with a gateway.
        internal static NetworkInterface MainAdapter()
        {
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                // A saved adapter name wins outright: that adapter is returned even if it is down,
                // and if no adapter has that name the result is null with no fallback. Without a
                // name, adapters are tried in the order the system lists them.
                if (Settings.Default.nadapter.Length > 0 ? n.Name == Settings.Default.nadapter
                    : n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().GatewayAddresses.Count > 0)
                {
                    return n;
                }
            }
            return null;
        }

        // The main adapter's physical address, in the form dnsfix and getadapters compare with.
        internal static string MainMAC()
        {
            NetworkInterface adapter = MainAdapter();
            // PhysicalAddress.ToString gives bare uppercase hex digits with no separators, such as
            // 001A2B3C4D5E; with no adapter the result is an empty string.
            return adapter == null ? "" : adapter.GetPhysicalAddress().ToString();
        }

        public void GetMACaddress()
        {
            MACAddress = MainMAC();
        }

        // user.dat beside the OpenVPN config: user name and password, encrypted as openvpnlogin reads them.
        private void writepasstxt()
        {
            // Written into the config's folder and overwritten on every call.
            string path = Path.GetDirectoryName(Settings.Default.config) + "\\user.dat";
            // The plain text is the user name and the password, each ending with a newline; the
            // encrypted bytes are kept as Base64 text.
            byte[] data = EncryptC.Encryption(Settings.Default.vpnuser + Environment.NewLine + Settings.Default.vpnpass + Environment.NewLine, "ENCRYPTION_KEY_PLACEHOLDER");
            File.WriteAllText(path, Convert.ToBase64String(data));
        }

        // The counterpart of writeconfigremove(): adds its line to the config, once.
        private void writeconfig()
        {
            try
            {
                string text = b.f("vvc/m7WwvFjTeYPyO5xVeA==");
                // The Contains check keeps the line from being added twice, and the newline
                // written before it keeps it off the end of the last existing line. A missing or
                // unreadable config is ignored.
                if (!File.ReadAllText(Settings.Default.config).Contains(text))
                {
                    File.AppendAllText(Settings.Default.config, Environment.NewLine + text);
                }
            }
            catch (Exception)
            {
            }
        }

        // Gives the OpenVPN adapter a new random MAC address: the config's lladdr line.
        public void newid()
        {
            // Nothing changes unless both Settings.filename and the config file exist.
            fn = File.Exists(Settings.Default.filename);
            if (!fn || !File.Exists(Settings.Default.config))
            {
                return;
            }
            byte[] mac = new byte[6];
            new Random().NextBytes(mac);
            // Clearing bit 0 makes the address unicast and setting bit 1 marks it locally
            // administered: a random first byte of 0x35 becomes 0x34, then 0x36.
            mac[0] = (byte)((mac[0] & 0xFE) | 0x02);
            List<string> lines = new List<string>();
            // Every existing lladdr line is dropped, so the rewritten file holds exactly one, the
            // new one, as its last line.
            foreach (string l in File.ReadAllLines(Settings.Default.config))
            {
                if (!l.StartsWith("lladdr "))
                {
                    lines.Add(l);
                }
            }
            // BitConverter gives 36-A1-...; the dashes become colons and the letters lower case,
            // giving 36:a1:...
            lines.Add("lladdr " + BitConverter.ToString(mac).Replace('-', ':').ToLower());
            File.WriteAllLines(Settings.Default.config, lines);
        }

        // Carries the reminder's day of the year (Settings.days) over into a new year.
        public void recalculate()
        {
            int year = DateTime.Now.Year;
            // Only the first call in a new year changes and saves anything.
            if (year != Settings.Default.year)
            {
                // A stored year of 0 means no year was recorded yet, so days is left as it is.
                if (Settings.Default.year > 0)
                {
                    // days is reduced by the length of the years passed: after a 365-day year, 370
                    // becomes 5. Several skipped years are subtracted together.
                    Settings.Default.days -= (new DateTime(year, 1, 1) - new DateTime(Settings.Default.year, 1, 1)).Days;
                }
                Settings.Default.year = year;
                Settings.Default.Save();
            }
        }
    }
}

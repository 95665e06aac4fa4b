using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication.Tests
{
    // Base of the tests: fresh settings and registry, and message boxes answered (their captions kept).
    public abstract class Ui : IDisposable
    {
        protected readonly List<string> Boxes = new List<string>();
        protected DialogResult Answer = DialogResult.No;
        readonly System.Windows.Forms.Timer dismiss = new System.Windows.Forms.Timer { Interval = 100 };

        protected Ui()
        {
            Settings.Default.Reset();
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\WindowsFormsApplication", false);
            dismiss.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" || f is ThreadExceptionDialog).ToList())
                {
                    Boxes.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f));
                    f.DialogResult = Answer;
                }
            };
            dismiss.Start();
        }

        public virtual void Dispose()
        {
            // Pings and workers the program started still report to its closed windows: they land here,
            // before the lab is restored, and not in the next test.
            Within(3500, () => false);
            dismiss.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                f.Dispose();
            }
            foreach (Process p in Process.GetProcessesByName("openvpn"))
            {
                p.Kill();
                Thread.Sleep(2500); // its watcher takes the VPN down within a second or two
            }
            File.WriteAllText(Path.Combine(Folder, "Other", "Programs.txt"), "");
            Run("ip", "link set lan0 up");
            Run("ip", "link set vpn0 up");
            Run("ip", "route replace default via 10.0.2.2 dev lan0");
            Vpn("up");
        }

        // Form1 as Program starts it: created, then shown, which runs Form1_Load.
        protected static Form1 Started()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        protected static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        // The lab (stubs/): the stand-in VPN, and ip(8) in the lab's namespace.
        protected static void Run(string file, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }

        protected static string Stub(string name)
        {
            return Path.GetFullPath(Path.Combine(Folder, "../../../../stubs", name));
        }

        // A folder of its own with an OpenVPN config file in it.
        protected static string Config(string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "client.ovpn"), text);
            return Path.Combine(dir, "client.ovpn");
        }

        protected static string Shared(string path)
        {
            using (StreamReader r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return r.ReadToEnd();
            }
        }

        protected static void Vpn(string state)
        {
            Run(Stub("vpn"), state);
        }

        protected static string Link(string adapter)
        {
            return File.ReadAllText("/sys/class/net/" + adapter + "/operstate").Trim();
        }

        protected static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        protected static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        protected static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        // Runs the message loop until the condition holds or the time is up.
        protected static bool Within(int ms, Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}

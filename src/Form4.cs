using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication
{
    // Shown while the VPN is down. Closing it by its button stops it re-opening (Settings.cnoti).
    public class Form4 : NoticeForm
    {
        public Form4()
            : base("VPN down", "The VPN connection is down.", "Close")
        {
            button.Click += (s, e) =>
            {
                Settings.Default.cnoti = true;
                Settings.Default.Save();
                Close();
            };
            TopMost = true;
        }
    }
}

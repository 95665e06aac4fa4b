using System.Windows.Forms;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication
{
    // Shown while the VPN is down. Closing it by its button stops it re-opening (Settings.cnoti).
    public class Form4 : Form
    {
        public Form4()
        {
            Label label = new Label { Text = "The VPN connection is down.", Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(260, 40) };
            Button close = new Button { Text = "Close", Location = new System.Drawing.Point(197, 60) };
            close.Click += (s, e) =>
            {
                Settings.Default.cnoti = true;
                Settings.Default.Save();
                Close();
            };
            Controls.AddRange(new Control[] { label, close });
            ClientSize = new System.Drawing.Size(284, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            TopMost = true;
            Text = "VPN down";
        }
    }
}

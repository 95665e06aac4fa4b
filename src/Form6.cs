using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // The machine's code: the licence code stored for this machine must equal bin2hex.
    public class Form6 : Form
    {
        public string bin2hex;

        public void data2()
        {
            NetworkInterface adapter = Form2.MainAdapter();
            string mac = adapter == null ? "" : adapter.GetPhysicalAddress().ToString();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + mac));
                bin2hex = BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}

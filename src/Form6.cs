using System;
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
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Form2.MainMAC()));
                bin2hex = BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}

using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // Shown when the trial period has ended (verification error).
    public class Form7 : Form
    {
        public Form7()
        {
            Label label = new Label { Text = "The trial period has ended.", Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(260, 40) };
            Button close = new Button { Text = "Close", Location = new System.Drawing.Point(197, 60) };
            close.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { label, close });
            ClientSize = new System.Drawing.Size(284, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = "Trial ended";
        }
    }
}

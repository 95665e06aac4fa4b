using System;
using System.Reflection;
using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // About box: the program's name and version.
    public class Form3 : Form
    {
        public Form3()
        {
            AssemblyName an = Assembly.GetExecutingAssembly().GetName();
            Label label = new Label { Text = an.Name + Environment.NewLine + "Version " + an.Version, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(260, 40) };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(197, 60) };
            ok.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { label, ok });
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(284, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = "About";
        }
    }
}

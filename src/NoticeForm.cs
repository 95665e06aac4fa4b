using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // The layout Form3, Form4 and Form7 share: a fixed dialog with one text and one button.
    public class NoticeForm : Form
    {
        protected readonly Button button;

        protected NoticeForm(string title, string text, string buttonText)
        {
            Label label = new Label { Text = text, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(260, 40) };
            button = new Button { Text = buttonText, Location = new System.Drawing.Point(197, 60) };
            Controls.AddRange(new Control[] { label, button });
            ClientSize = new System.Drawing.Size(284, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = title;
        }
    }
}

/*
 * About dialog built on NoticeForm, showing the assembly's name with its version on the next line.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace WindowsFormsApplication
{
    // About box: the program's name and version.
    public class Form3 : NoticeForm
    {
        public Form3()
            : base("About", NameAndVersion(Assembly.GetExecutingAssembly().GetName()), "OK")
        {
            // The OK result and AcceptButton let Enter close the dialog just as a click would.
            button.DialogResult = DialogResult.OK;
            button.Click += (s, e) => Close();
            AcceptButton = button;
        }

        static string NameAndVersion(AssemblyName an)
        {
            return an.Name + Environment.NewLine + "Version " + an.Version;
        }
    }
}

namespace WindowsFormsApplication
{
    // Shown when the trial period has ended (verification error).
    public class Form7 : NoticeForm
    {
        public Form7()
            : base("Trial ended", "The trial period has ended.", "Close")
        {
            button.Click += (s, e) => Close();
        }
    }
}

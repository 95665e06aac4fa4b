namespace WindowsFormsApplication
{
    // The code hides its own texts behind these two calls. They hand the argument back unchanged:
    // nothing is decoded and no text stands in for a hidden one.
    public static class b
    {
        public static string f(string s)
        {
            return s;
        }
    }

    public static class CodeLib
    {
        public static string Base64Decode(string s)
        {
            return s;
        }
    }
}

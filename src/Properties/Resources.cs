/*
 * Each bitmap is made once, when the class is first used, so every read of a property returns the
 * same 32 by 32 instance. Callers share that instance and shouldn't dispose it.
 */
using System.Drawing;

namespace WindowsFormsApplication.Properties
{
    // The program's images. The art is missing: each is a blank placeholder.
    internal static class Resources
    {
        internal static Bitmap button1 { get; } = Blank();
        internal static Bitmap button1d { get; } = Blank();
        internal static Bitmap button2 { get; } = Blank();
        internal static Bitmap button2d { get; } = Blank();
        internal static Bitmap vpncheckon { get; } = Blank();
        internal static Bitmap vpncheckoff { get; } = Blank();
        internal static Bitmap config { get; } = Blank();
        internal static Bitmap configd { get; } = Blank();
        internal static Bitmap getip { get; } = Blank();
        internal static Bitmap getip2 { get; } = Blank();
        internal static Bitmap about { get; } = Blank();
        internal static Bitmap aboutd { get; } = Blank();

        static Bitmap Blank()
        {
            // A new Bitmap of this size uses 32-bit ARGB with every pixel zero, so it is fully
            // transparent.
            return new Bitmap(32, 32);
        }
    }
}

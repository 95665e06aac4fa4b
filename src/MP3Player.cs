/*
 * Sends MCI command strings to winmm. The alias is fixed, so one file is open at a time: Open must
 * come before Play, and Close frees the alias. Return codes are ignored, so failures pass
 * silently.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace WindowsFormsApplication
{
    // Plays a sound file through winmm's MCI under one alias.
    public class MP3Player
    {
        const string Alias = "MediaFile";

        [DllImport("winmm.dll")]
        static extern int mciSendString(string command, StringBuilder returnValue, int returnLength, System.IntPtr callback);

        public void Open(string path)
        {
            // The quotes keep paths with spaces whole; type mpegvideo lets MCI play MP3 files.
            mciSendString("open \"" + path + "\" type mpegvideo alias " + Alias, null, 0, System.IntPtr.Zero);
        }

        public void Play(bool loop)
        {
            // repeat loops the file until it is closed.
            mciSendString("play " + Alias + (loop ? " repeat" : ""), null, 0, System.IntPtr.Zero);
        }

        public void Close()
        {
            mciSendString("close " + Alias, null, 0, System.IntPtr.Zero);
        }
    }
}

/*
 * Counts ordinal matches of a pattern in a text with repeated IndexOf calls, each starting just
 * past the previous match.
 */
using System;

namespace srvCheckFunction
{
    public static class TextTool
    {
        // Non-overlapping occurrences of pattern in text.
        public static int CountStringOccurrences(string text, string pattern)
        {
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i, StringComparison.Ordinal)) != -1)
            {
                // Jumping past the whole match is what keeps matches apart: "aaaa" with "aa"
                // counts 2, not 3.
                i += pattern.Length;
                count++;
            }
            return count;
        }
    }
}

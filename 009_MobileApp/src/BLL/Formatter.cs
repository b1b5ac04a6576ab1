using System;
using System.Linq;
using System.Text;

namespace MobileApp.BLL
{
    /// <summary>
    /// Word-wraps plain text at a fixed width.
    /// </summary>
    public class Formatter
    {
        protected const string Newline = "\n";

        /// <summary>
        /// 	Splits the lines into multiple lines if a they are longer that the specified width.
        /// </summary>
        /// <param name = "theString">The string to split in the correct sized chunks</param>
        /// <param name = "width">The maximum width of the lines</param>
        /// <returns>The input string wrapped so it contains no lines longer that the width
        /// specified</returns>
        public static string[] WordWrap(string theString, int width)
        {
            // Splits on '\n' only, so any '\r' stays in the returned lines.
            return Wrap(theString, width).Split(new char[] { '\n' });
        }

        /// <summary>
        /// 	Splits the lines into multiple lines if a they are longer that the specified width.
        /// </summary>
        /// <param name = "theString">The string to split in the correct sized chunks</param>
        /// <param name = "width">The maximum width of the lines</param>
        /// <returns>The input string wrapped so it contains no lines longer that the width
        /// specified</returns>
        public static string Wrap(string theString, int width)
        {
            // pos is the start of the unread text; inc is where the next source line begins.
            int pos, inc;
            StringBuilder sb = new StringBuilder();

            // A width of zero or less returns the text unchanged; a null string throws on Length.
            if (width < 1)
            {
                return theString;
            }

            for (pos = 0; pos < theString.Length; pos = inc)
            {
                // Find the end of the line
                int eol = theString.IndexOf(Newline, pos, StringComparison.Ordinal);

                // No new line found. Set the injection point and the while loop
                // will terminate afterwards as pos will equal theString.Length
                if (eol == -1)
                {
                    // The last line has no terminator, so the next scan starts at the end of the
                    // string.
                    inc = eol = theString.Length;
                }
                else
                {
                    inc = eol + Newline.Length;
                }

                // If the line is longer the maximum width inject newline characters in the string
                if (eol > pos)
                {
                    // Each pass emits at most width characters. For example, "aa bb cc" at width 5
                    // gives "aa bb" and then "cc".
                    do
                    {
                        int len = eol - pos;

                        if (len > width)
                        {
                            // Breaks at the last whitespace inside the width, or cuts mid-word
                            // when there is none.
                            len = BreakLine(theString, pos, width);
                        }

                        // Append the substring
                        sb.Append(theString, pos, len);
                        sb.Append(Newline);

                        // Is the remaining string shorter that the maximum width?
                        pos += len;
                        // Leading spaces on a wrapped continuation line are dropped.
                        while (pos < eol && char.IsWhiteSpace(theString[pos]))
                        {
                            ++pos;
                        }
                    }
                    while (eol > pos);
                }

                else
                {
                    // Keeps blank lines from the input.
                    sb.Append(Newline); // Empty line
                }
            }

            // Strips newlines at either end, including blank lines the input had there.
            return sb.ToString().Trim(new char[] { '\n' });
        }

        /// <summary>
        /// 	Locates position to break the given line so as to avoid
        /// 	breaking words.
        /// </summary>
        /// <param name = "text">String that contains line of text</param>
        /// <param name = "pos">Index where line of text starts</param>
        /// <param name = "max">Maximum line length</param>
        /// <returns>The modified line length</returns>
        public static int BreakLine(string text, int pos, int max)
        {
            // Needs pos+max-1 inside the text; the caller guarantees this because it calls only
            // when the remainder is longer than max.
            int i = max - 1;
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
            {
                --i;
            }

            if (i < 0)
            {
                // No whitespace was found, so the word is cut hard at max.
                return max;
            }

            // Trailing whitespace before the break is not counted in the line length.
            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
            {
                --i;
            }

            return i + 1;
        }
    }

}

// Stand-in for XNA 3.1: the renderer's one output. Strings drawn with SpriteBatch.DrawString in a frame are printed
// on one line of standard output, in draw order joined by " | ", when they differ from the last frame printed.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public static class TextScreen
    {
        static readonly object sync = new object();
        static readonly List<string> frame = new List<string>();
        static string printed = "";
        static string last = "";

        // The joined text of the last finished frame, printed or not.
        public static string LastFrame { get { lock (sync) return last; } }

        internal static void Add(string text)
        {
            lock (sync)
                frame.Add(text.Replace("\r", "").Replace("\n", " / "));
        }

        internal static void EndFrame()
        {
            lock (sync)
            {
                last = string.Join(" | ", frame);
                frame.Clear();
                if (last == printed)
                    return;
                printed = last;
                Console.Out.WriteLine(last);
                Console.Out.Flush();
            }
        }
    }
}

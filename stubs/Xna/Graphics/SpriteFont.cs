// Stand-in for XNA 3.1: SpriteFont, measured from the font description's Size and Spacing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        readonly float size, spacing;
        readonly int lineSpacing;
        readonly List<int[]> regions;
        readonly char? defaultCharacter;

        // regions: pairs { first, last } of the characters the font has (XNA's CharacterRegions).
        internal SpriteFont(float size, float spacing, List<int[]> regions, char? defaultCharacter)
        {
            this.size = size;
            this.regions = regions;
            this.defaultCharacter = defaultCharacter;
            this.spacing = spacing;
            lineSpacing = (int)Math.Ceiling(size * 1.5f);
        }

        // Each character is 0.6 * Size wide plus Spacing; the longest line gives the width, the line count the height.
        public Vector2 MeasureString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            CheckCharacters(text);
            if (text.Length == 0)
                return Vector2.Zero;
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * (size * 0.6f + spacing), lines.Length * lineSpacing);
        }

        internal void CheckCharacters(string text)
        {
            if (defaultCharacter.HasValue)
                return;
            foreach (char c in text)
            {
                if (c == '\n' || c == '\r' || Has(c))
                    continue;
                throw new ArgumentException(string.Format("The character '{0}' (0x{1:x4}) is not available in this SpriteFont. " +
                    "If applicable, adjust the font's start and end CharacterRegions to include this character.", c, (int)c), "character");
            }
        }

        bool Has(char c)
        {
            foreach (int[] r in regions)
                if (c >= r[0] && c <= r[1])
                    return true;
            return false;
        }
    }
}

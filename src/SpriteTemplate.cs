/*
 * Parses one comma-separated sprite data line: the first field is the texture name, and when there
 * are at least three fields the second and third give the frame count and frame rate.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace BitcoinTycoon
{
    /// <summary>
    /// Describes a sprite's texture and animation settings, read from a line of sprite data
    /// </summary>
    public class SpriteTemplate
    {
        public string texture_name;
        public Texture2D texture;

        public int frame_count = -1;
        public int frame_rate = -1;

        public bool loadFromString(string template_string)
        {
            string[] split = template_string.Split(',');
            if (split.Length < 1)
                return false;

            texture_name = split[0];

            // A line with exactly two fields keeps both -1 defaults; int.Parse throws on a field
            // that is not a whole number.
            if (split.Length >= 3)
            {
                frame_count = int.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);
                frame_rate = int.Parse(split[2], System.Globalization.CultureInfo.InvariantCulture);
            }

            return true;
        }
    }
}

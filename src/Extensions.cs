/*
 * Small extension helpers for copying and rounding vectors and colors, random picks and points,
 * and number text. GetRandom and NextPoint share the static Random field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BitcoinTycoon {
    public static class Extensions {
        public static Vector2 Clone(this Vector2 vector2)
        {
            return new Vector2(vector2.X, vector2.Y);
        }

        public static Color Clone(this Color color)
        {
            return new Color(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Rounds each component to the nearest whole number on a copy; Math.Round sends halves to
        /// even, so 2.5 becomes 2.
        /// </summary>
        public static Vector2 Clamp(this Vector2 vector2)
        {
            vector2.X = (float) Math.Round(vector2.X);
            vector2.Y = (float) Math.Round(vector2.Y);
            return vector2;
        }

        public static Random Random = new Random();

        public static T GetRandom<T>(this List<T> list)
        {
            // The upper bound of Next is exclusive, so any index from 0 to Count-1 can be picked.
            return list.ElementAt(Random.Next(0, list.Count));
        }

        // ====================

        public static float NextFloat(this Random random)
        {
            return (float)random.NextDouble();
        }

        public static float NextFloat(this Random random, float min, float max)
        {
            // Scales [0, 1) onto [min, max); for example, min 2 and max 6 map 0.5 to 4.
            return (float)random.NextDouble() * (max - min) + min;
        }

        public static Vector2 NextPoint(this Random random, float radius)
        {
            // Rejection sampling: a uniform point in the square is retried until it falls inside
            // the circle, about 79% of the time. Both coordinates come from the static Random
            // field; the random argument is only passed on to the retry.
            var point = new Vector2(NextFloat(Random) * radius * 2 - radius, NextFloat(Random) * radius * 2 - radius);
            if (point.Length() > radius) return NextPoint(random, radius);
            return point;
        }

        /// <summary>
        /// "N" adds group separators and two decimals in the current culture, so 21000000 becomes
        /// "21,000,000.00"; resource index 1 adds " %".
        /// </summary>
        public static string FormatNumber(float number, int resource_index)
        {
            if (resource_index == 1)
                return number.ToString("N") + " %";

            return number.ToString("N");
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BitcoinTycoon
{
    // Text class which extends renderable. this class measures strings based off the selected font and
    // centers, left-align, or right-aligns if neccessary, alongst with basic wrapping.

    // generally writing strings will be put behind a helper method, but this one has a basic one, to 
    // increase longevity. it has not really been implemented as of the bitcoin tycoon mod, besides the
    // reserved callback feature.

    public class Text : IRenderable
    {
        #region delegates

        public delegate void OnWrapDelegate();
        public OnWrapDelegate OnWrap;
        
        #endregion

        #region variables

        // these rendering options are public so they can be set directly.

        public SpriteFont font;
        public TextAlign align;

        // private variables to check for text changes and handle wrapping

        private string text_; 
        private string source_;
        /// <summary>
        /// -1 turns wrapping off; any value of 0 or less restores the unwrapped source.
        /// </summary>
        private float wrap_ = -1;

        #endregion

        #region initialize

        // colour not required anymore since there's already a transparent value by default, but I set it
        // anyway.

        public Text(string text, Vector2 position, SpriteFont font, TextAlign align = TextAlign.Left)
        {
            this.text = text;
            this.position = position;
            this.font = font;
            this.align = align;

            // Black is set explicitly, because the default colour from the base class would also
            // be black.
            color = Color.Black;
        }

        #endregion

        #region method

        // take text, align and measure it, drawing it on a spritebatch

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            Vector2 size = font.MeasureString(text);
            Vector2 alignment_offset = new Vector2(0, 0);

            // align-based on size of text

            if (align == TextAlign.Centre)
            {
                // Rounded so centred text lands on whole pixels.
                alignment_offset.X = (float)Math.Round(-size.X / 2 * scale.X);
            }

            if (align == TextAlign.Right)
            {
                alignment_offset.X = -size.X * scale.X;
            }

            spriteBatch.DrawString(font, text, RenderPosition() + alignment_offset + offset + Data.half_screen_size, color, angle, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        #endregion

        #region properties

        // expands upon getters/setters, especially for the text/strings. like other wrapping implementations
        // the text is returned after strings could be excluded. setting a text value is also recorded
        // since it can reset whether a wrap has taken place.

        public string text 
        {
            get { return text_; }
            set
            {
                text_ = value;
                // The unwrapped source is kept so WrapTo can rewrap later at a different width.
                source_ = value;
                WrapTo(wrap_);
            }
        }

        // wrapping after text is set is probably unessearly, since it can reset

        public void WrapTo(float width)
        {
            wrap_ = width;

            if (wrap_ <= 0)
            {
                text_ = source_;
            }
            else
            {
                string[] words = source_.Split(' ');
                // Every unbroken word gets a space before it, so wrapped text starts with a
                // leading space.
                text_ = "";

                float count = 0;
                float word_width;

                foreach (string word in words)
                {
                    word_width = font.MeasureString(word).X;
                    count += word_width;

                    // A word that contains a line break resets the running width.
                    if (word.Contains("\r\n")) // \r was used for formatting, however this could change
                    {
                        text_ += " " + word;
                        count = 0;
                    }
                    else if (count > wrap_)
                    {
                        text_ += "\r\n" + word;
                        // The width restarts with the word that moved to the new line.
                        count = word_width;
                    }
                    else
                    {
                        text_ += " " + word;
                    }
                }
            }

            // wrap callback can be used to get size information

            if (OnWrap != null) OnWrap();
        }

        // override position with a new one that 1) clamps and 2) when rendering, doesn't lerp to the
        // top left corner

        new public Vector2 position
        {
            get { return base.position; }
            // Clamped on assignment; "new" hides the base field, so writes through an IRenderable
            // reference skip the clamp.
            set { base.position = value.Clamp(); }
        }

        #endregion
    }
}

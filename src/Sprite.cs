using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BitcoinTycoon
{
    // the sprite class extends rendering an image and basic animation. it also has an overly simplistic
    // way to handle sprite flipping.

    public class Sprite : IRenderable
    {
        #region variables

        public Vector2 origin = new Vector2();
        public Rectangle source;
        public Texture2D texture;
        public SpriteEffects sprite_effect;

        private float frame = 0;
        /// <summary>
        /// Animate must be called after setting this, or the first frame shows the whole sheet
        /// until the index changes.
        /// </summary>
        public int frame_count = -1; // frame count must be set to actually animate
        public int frame_rate = 10;

        #endregion

        #region initialize

        public Sprite(Texture2D texture)
        {
            this.texture = texture;
            position = new Vector2();
            scale = new Vector2(1, 1);
            source = new Rectangle(0, 0, texture.Width, texture.Height);
            color = Color.White;
            // Integer division puts the origin in the centre; for odd sizes it is rounded down.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        #endregion

        #region methods

        #region animations

        // animates over a sprite sheet horizontally. setting the frame_count property to the total amount
        // of frames takes the width of the image and divides this amount by this. the approach to this
        // is very simple. for more advanced animations, like multiple rows of a sprite image, perhaps
        // this could be improved by creating another class, or by adding more logic to this frame 
        // calucation code. for more complicated algorithms, I'd recommend just animating the sprites
        // beforehand with your favoured program, like flash or something by setting it up as a gif that
        // uses one line of animating the frames.

        public void Animate()
        {
            int width = texture.Width / frame_count;
            source = new Rectangle(0, 0, width, texture.Height);
            origin = new Vector2(width / 2, texture.Height / 2);
        }

        // animate in update by relying on the timing

        public override void Update(float dt)
        {
            if (frame_count != -1)
            {
                int index0 = (int)Math.Floor(frame);
                frame += dt * frame_rate;

                // The frame returns to 0 instead of wrapping the excess, so animation timing
                // drifts a little at each loop.
                if (frame >= frame_count)
                {
                    frame = 0;
                }

                int index1 = (int)Math.Floor(frame);

                // The source rectangle is rebuilt only when the whole-number frame changes.
                if (index0 != index1)
                {
                    int width = texture.Width / frame_count;
                    source = new Rectangle(width * index1, 0, width, texture.Height);
                }
            }

            base.Update(dt);
        }

        #endregion

        #region rendering

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            // Positions are relative to the screen centre, so half the screen size is added.
            spriteBatch.Draw(texture, RenderPosition() + offset + Data.half_screen_size, source, RenderColor(), angle, origin, scale, sprite_effect, 0);
        }

        #endregion

        #endregion
    }
}

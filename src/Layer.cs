/*
 * Holds a list of renderable items that are drawn together inside one sprite batch and updated
 * together each frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BitcoinTycoon
{
    public class Layer : List<IRenderable>
    {
        /// <summary>
        /// When false, Draw returns without drawing, but Update still advances every item.
        /// </summary>
        public bool visible = true;

        public Layer()
            : base()
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, Vector2.Zero);
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (!visible)
            {
                return;
            }
            // The batch must not already be open when this is called, because Begin would fail on
            // a batch that is already begun.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (IRenderable c in this)
            {
                // Every item gets the same offset, so the whole layer shifts as one.
                c.Draw(spriteBatch,offset);
            }
            spriteBatch.End();
        }

        public virtual void Update(float dt)
        {
            foreach (IRenderable c in this)
            {
                c.Update(dt);
            }
        }
    }
}

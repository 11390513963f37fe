/*
 * Moves a wrapped sprite toward a target point at a fixed speed. The target comes from the
 * OnRedirect callback, which is called once at construction and again on each arrival, so the
 * owner picks every next destination.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BitcoinTycoon
{
    public class Person : IRenderable
    {
        #region delegates

        public delegate void RedirectDelegate(ref Vector2 target);
        public RedirectDelegate OnRedirect;

        #endregion

        #region initialize

        // person sprite and target, redirect OnRedirect invoked to refresh target

        public Sprite sprite;
        private Vector2 target = new Vector2();

        public Person(Sprite sprite, RedirectDelegate OnRedirect)
        {
            this.sprite = sprite;
            this.OnRedirect = OnRedirect;

            // Fills target before the first Update. The callback must be non-null here, and target
            // stays at the origin if the callback writes nothing.
            OnRedirect(ref target);
        }

        #endregion

        #region methods

        // update sprite, check proximity to target

        public override void Update(float dt)
        {
            Vector2 direction = Vector2.Subtract(target, sprite.position);

            // Within 10 units counts as arrived: a new target is fetched and the sprite does not
            // move this frame, which also keeps Normalize off a zero-length vector.
            if (direction.Length() < 10)
            {
                OnRedirect(ref target);
                return;
            }

            direction.Normalize();
            // Step length is walk_speed times dt, e.g. speed 100 over 0.016 s moves 1.6 units.
            Vector2.Multiply(ref direction, Data.walk_speed * dt, out direction);
            Vector2.Add(ref sprite.position, ref direction, out sprite.position);
        }

        // draw sprite

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            sprite.Draw(spriteBatch, offset);
        }

        #endregion
    }
}

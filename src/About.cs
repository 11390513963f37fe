/*
 * An about screen layer whose page, shadow, back button and credits text wait at an off-screen
 * height until Show moves them into view and Hide moves them back. LoadContent must run before
 * Show, Hide or Update, because those use the sprites and text it creates. While the screen is
 * active, Update closes it when Start, B or A is pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BitcoinTycoon
{
    class About : Layer
    {
        Sprite page;
        Sprite shadow;
        Sprite cancel;

        /// <summary>
        /// Y position used for every element while hidden; the credits text sits a further 200
        /// above it, at -800.
        /// </summary>
        float hide_height = -600;

        Text about;

        /// <summary>
        /// Set by Show and cleared by Hide; Update checks buttons only while it is true.
        /// </summary>
        public bool active;

        public void LoadContent()
        {
            shadow = CreateSprite("shadow");
            cancel = CreateSprite("back");
            page = CreateSprite("page");

            about = new Text(
                         "Bitcoin Tycoon\r\n" +
                         "by\r\n" +
                         "Sam Example\r\n" +
                         "www.studio.example\r\n\r\n" +
                         "music by\r\n" +
                         "Alex Composer (music-one.example)\r\n" +
                         "Jordan Composer(music-two.example)", new Vector2(-200, hide_height - 200), Data.Fonts.Small, TextAlign.Left);
            // Same easing and 0.6 second transition time that CreateSprite gives each sprite, so
            // the text moves with them.
            about.transition_function = TimingFunction.EaseIn;
            about.transition_time = 0.6f;
            Add(about);
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            if (active == true)
            {
                if (Game.Input.IsButtonPressed(Buttons.Start))
                    Hide();
                if (Game.Input.IsButtonPressed(Buttons.B))
                    Hide();
                if (Game.Input.IsButtonPressed(Buttons.A))
                    Hide();
            }
        }

        Sprite CreateSprite(string name)
        {
            // Names get an "m_" prefix, so "back" looks up the "m_back" template; the factory's
            // dictionary lookup throws if that template was never loaded.
            Sprite sprite = SpriteFactory.Create("m_" + name);
            sprite.position = new Vector2(0, hide_height);
            sprite.transition_function = TimingFunction.EaseIn;
            sprite.transition_time = 0.6f;
            Add(sprite);
            return sprite;
        }

        /// <summary>
        /// Show the about screen
        /// </summary>
        public void Show()
        {
            page.position = new Vector2(0, 0);
            shadow.position = new Vector2(0, 0);
            // While shown, the back button sits at (200, -40); Hide sends it to x 0 at the hidden
            // height.
            cancel.position = new Vector2(200, -40);
            about.position = new Vector2(-180, -120);

            active = true;
        }

        /// <summary>
        /// Hide the about screen
        /// </summary>
        public void Hide()
        {
            page.position = new Vector2(0, hide_height);
            shadow.position = new Vector2(0, hide_height);
            cancel.position = new Vector2(0, hide_height);
            about.position = new Vector2(-200, hide_height - 200);

            active = false;
        }
    }

}

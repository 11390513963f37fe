using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace BitcoinTycoon
{
    // the inetrnal tutorial screen class. by default it's a floating sprite, but static/additional text
    // boxes are rendered on top. note that the tutorial is more of a modal box, not layer; handled a
    // bit independently in the Game class.

    public class Tutorial : Layer
    {
        #region variables

        /// <summary>
        /// Invoked once, when the last page is confirmed; the caller must assign it before that,
        /// since it is called without a null check.
        /// </summary>
        public delegate void StartDelegate();
        public StartDelegate OnStart;

        List<Sprite> pages = new List<Sprite>();
        /// <summary>
        /// -1 until the drop-in transition ends and ShowPages sets page 0; navigation before then
        /// reads no page.
        /// </summary>
        int page = -1;

        Sprite tutorial;
        Text text;
        Text button;

        #endregion

        #region initialize

        // load main tutorial sprite, text box, button text, calculate positions, and add the actual paged
        // screens on the end as a list of sprites.

        public void LoadContent()
        {
            tutorial = SpriteFactory.Create("u_tutorial");
            Add(tutorial);

            // Start above the screen and Apply via transition_function, then set Y to 0 so the
            // next Update eases the sprite down over 0.6 seconds.
            tutorial.position = new Vector2(0, -600);
            tutorial.transition_function = TimingFunction.EaseIn;
            tutorial.transition_time = 0.6f;
            tutorial.position.Y = 0;
            // Pages appear only after the drop-in finishes, so text and button stay hidden during
            // the slide.
            tutorial.OnTransitionEnd = ShowPages;

            text = new Text("",  new Vector2(0, 90), Data.Fonts.Small, TextAlign.Centre);
            text.visible = false;
            text.WrapTo(400);
            Add(text);

            button = new Text("next", new Vector2(130, 170), Data.Fonts.Small, TextAlign.Left);
            button.visible = false;
            Add(button);

            for(int i = 0; i < Data.tutorial_pages; i++)
            {
                // Page sprites are named from 1, so index i loads "u_intro" + (i + 1).
                pages.Add(SpriteFactory.Create("u_intro" + (i + 1)));
                pages[i].visible = false;
                Add(pages[i]);
            }
        }

        #endregion

        #region methods

        // show/hide modal pages

        private void ShowPages()
        {
            text.visible = true;
            button.visible = true;
            SetPage(0);
        }

        private void HidePages()
        {
            text.visible = false;
            button.visible = false;
            foreach (Sprite sprite in pages) sprite.visible = false;
            // Moving back to -600 starts a slide-out; the layer is hidden only once that
            // transition ends.
            tutorial.position.Y = -600;
            tutorial.OnTransitionEnd = HideTutorial;
            Game.Sound.PlayPaper();
        }

        private void HideTutorial()
        {
            visible = false;
        }

        private void SetPage(int page)
        {
            this.page = page;

            pages[page].visible = true;
            // Only the neighbours are hidden, which is enough because navigation moves one page at
            // a time.
            if (page > 0) pages[page - 1].visible = false;
            if (page < Data.tutorial_pages - 1) pages[page + 1].visible = false;

            text.text = Data.tutorial_strings[page];
            // The last page labels the button "start" because confirming it ends the tutorial.
            button.text = page < Data.tutorial_pages - 1 ? "next" : "start";

            Game.Sound.PlayClick();
        }

        public override void Update(float dt)
        {
            // handle page navigation, only while the pages show: not during the drop-in, nor once
            // the last page is confirmed

            if (button.visible && (Game.Input.IsButtonPressed(Buttons.A) || Game.Input.IsButtonPressed(Buttons.DPadRight)))
            {
                if (page < Data.tutorial_pages - 1)
                {
                    SetPage(page + 1);
                }
                else
                {
                    HidePages();
                    // OnStart runs right away, while the slide-out is still playing; Game keeps
                    // updating this layer until it turns invisible.
                    OnStart();
                }
            }              

            if (button.visible && (Game.Input.IsButtonPressed(Buttons.B) || Game.Input.IsButtonPressed(Buttons.Back) || Game.Input.IsButtonPressed(Buttons.DPadLeft)))
            {
                // Back on the first page does nothing, so the tutorial cannot be left backwards.
                if (page > 0) SetPage(page - 1);
            }

            base.Update(dt);
        }

        #endregion

    }
}

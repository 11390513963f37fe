/*
 * A build menu layer that lets the player pick a building template and confirm it with a gamepad.
 * LoadContent creates every sprite and text parked at its hidden position. Show, Show2 and Show3
 * slide the parts in as a chain, each stage started by the previous transition's end callback.
 * Show3 sets active, and from then on Update polls input. The player moves index, and
 * UpdateSelection recomputes the carousel, the cost and produce rows, and can_build from
 * Game.Resources. Hide, Hide2 and Hide3 reverse the chain, and OnBuild receives the chosen index.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace BitcoinTycoon
{
    public class Build : Layer
    {
        /// <summary>
        /// The argument is an index into Data.building_templates.
        /// </summary>
        public delegate void BuildDelegate(int index);
        /// <summary>
        /// Invoked from UpdateInput right after Hide, only when A is pressed and the current
        /// selection is affordable.
        /// </summary>
        public BuildDelegate OnBuild;
        /// <summary>
        /// Set true only by Show3 and false by Hide; Update polls input only while it is true.
        /// </summary>
        public bool active;

        /// <summary>
        /// Selected position in Data.building_templates; it persists between openings, and
        /// UpdateSelection wraps it into range.
        /// </summary>
        private int index;
        /// <summary>
        /// Seconds left before the thumbstick may move the selection again; each UpdateSelection
        /// resets it to Data.scroll_time.
        /// </summary>
        private float debounce = 0;
        /// <summary>
        /// Recomputed by UpdateSelection; it is false when any nonzero cost of the selected
        /// template exceeds the matching entry of Game.Resources.
        /// </summary>
        private bool can_build;

        /// <summary>
        /// One icon per building template, in template order; UpdateSelection positions them as a
        /// looping carousel.
        /// </summary>
        private List<Sprite> icons = new List<Sprite>();
        /// <summary>
        /// The next three lists hold one sprite per resource index: cost icons, produce icons, and
        /// "required" markers for unaffordable costs.
        /// </summary>
        private List<Sprite> r_icons = new List<Sprite>();
        private List<Sprite> p_icons = new List<Sprite>();
        private List<Sprite> req = new List<Sprite>();

        /// <summary>
        /// Handed to the base Draw on every frame.
        /// </summary>
        private Vector2 offset = new Vector2(80, -80);

        private Sprite shadow;
        private Sprite build;
        private Sprite back;
        private Sprite side;
        private Sprite page;
        private Sprite strip;
        private Text title;
        private Text about;
        private Text cost;
        private Text produce1;
        private Text produce2;

        public void LoadContent()
        {
            shadow = CreateAndAdd("shadow");
            build = CreateAndAdd("build");
            back = CreateAndAdd("back");
            side = CreateAndAdd("side");
            page = CreateAndAdd("page");
            strip = CreateAndAdd("strip");

            // Half of scroll_time, 0.1 s with the shown values, so the build button keeps pace
            // with selection changes.
            build.transition_time = Data.scroll_time / 2;

            // These two stay visible at their hidden positions; the layer's own visibility hides
            // them between openings.
            shadow.visible = true;
            page.visible = true;

            foreach (var template in Data.building_templates)
            {
                var item = SpriteFactory.Create("i_" + template.image);
                item.visible = false;
                // Y is fixed here; UpdateSelection sets only X and alpha.
                item.position.Y = -148;
                item.transition_function = TimingFunction.EaseInOut;
                item.transition_time = Data.scroll_time / 2;
                icons.Add(item);
                item.Apply();
                Add(item);
            }

            // Each resource gets cost and produce icons from the same 1-based "u_icon" asset, plus
            // a required marker.
            for (int i = 0; i < Data.resource_names.Count; i++)
            {
                var r = SpriteFactory.Create("u_icon" + (i+1));
                r.visible = false;
                r_icons.Add(r);
                Add(r);

                var p = SpriteFactory.Create("u_icon" + (i + 1));
                p.visible = false;
                p_icons.Add(p);
                Add(p);

                var z = SpriteFactory.Create("m_required");
                z.visible = false;
                z.transition_function = TimingFunction.EaseInOut;
                z.transition_time = Data.scroll_time / 2;
                req.Add(z);
                Add(z);
            }

            title = new Text("", new Vector2(-180, -110), Data.Fonts.Small);
            Add(title);

            about = new Text("", new Vector2(-180, -70), Data.Fonts.Small);
            about.WrapTo(300);
            Add(about);

            // Cost is shown only in Show3 and hidden first thing in Hide, apart from the other
            // texts.
            cost = new Text("", new Vector2(-360, -26), Data.Fonts.Small);

            produce1 = new Text("", new Vector2(-120, 40), Data.Fonts.Small);
            produce2 = new Text("", new Vector2(60, 66), Data.Fonts.Small);

            Add(cost);
            Add(produce1);
            Add(produce2);

            // The layer starts hidden; Show relies on this flag to ignore repeated calls.
            visible = false;
        }

        /// <summary>
        /// The name must be a key of Data.hide_positions, or the lookup throws; the sprite asset is
        /// "m_" plus the name.
        /// </summary>
        private Sprite CreateAndAdd(string name)
        {
            var _sprite = SpriteFactory.Create("m_" + name);
            Add(_sprite);
            _sprite.position = Data.hide_positions[name];
            _sprite.visible = false;
            _sprite.transition_function = TimingFunction.EaseInOut;
            _sprite.transition_time = Data.build_ease_time;
            return _sprite;
        }

       public override void Update(float dt)
        {
            base.Update(dt);

            if (active)
                UpdateInput(dt);
        }

        // ====================

        private void UpdateInput(float dt)
        {
            // Back is tested first, so pressing B and A in the same frame closes the menu without
            // building.
            if (Game.Input.IsButtonPressed(Buttons.B) || Game.Input.IsButtonPressed(Buttons.Back))
            {
                Hide();
            }
            else if (Game.Input.IsButtonPressed(Buttons.A) && can_build)
            {
                // Hide runs before the callback, so active is already false when OnBuild executes.
                Hide();
                OnBuild(index);
            }

            // && binds tighter than ||, so the stick must wait for debounce while a D-pad press
            // moves at once; left wins if both apply.
            if (Game.Input.GetLeftThumbstick().X < -0.5f && debounce <= 0 || Game.Input.IsButtonPressed(Buttons.DPadLeft))
            {
                index -= 1;
                UpdateSelection();
                Game.Sound.PlayClick();
            }
            else if (Game.Input.GetLeftThumbstick().X > 0.5f && debounce <= 0 || Game.Input.IsButtonPressed(Buttons.DPadRight))
            {
                index += 1;
                UpdateSelection();
                Game.Sound.PlayClick();
            }

            // Holding the stick therefore repeats roughly once every scroll_time, because each
            // move resets debounce.
            if (debounce > 0)
                debounce -= dt;
        }

        private void UpdateSelection()
        {
            // Wraps both ways: with 22 templates, -1 becomes 21 and 22 becomes 0.
            if (index < 0)
                index = Data.building_templates.Count - 1;
            if (index >= Data.building_templates.Count)
                index = 0;

            for (int i = 0; i < icons.Count; i++)
            {
                // Slots are 50 apart, with the selected one at x = 30. Values beyond ±Count*25
                // wrap around the loop. For example, with 22 templates and index 0, icon 21 gives
                // 1080, which exceeds 550 and becomes -20, just left of the selection.
                float x = (i - index) * 50 + 30;

                if (x > Data.building_templates.Count * 25)
                    x -= Data.building_templates.Count * 50;
                if (x < -Data.building_templates.Count * 25)
                    x += Data.building_templates.Count * 50;

                // Icons are clamped to the window [-71, 131]. The selected icon is opaque, others
                // inside the window get alpha 100, and clamped ones get alpha 0, so off-window
                // icons pile up invisibly at the edges.
                float clamped = Math.Max(Math.Min(x, 131), -71);
                icons[i].position.X = clamped;
                icons[i].color.A = (byte)(i == index ? 255 : (clamped == x ? 100 : 0));
            }

            title.text = Data.building_templates[index].name;
            about.text = Data.building_templates[index].description;

            // A header plus a blank line comes first. ty starts 40 below the text and is
            // pre-incremented by 26 per shown cost, so the first cost icon sits at -26+66 = 40,
            // level with the third text line.
            cost.text = "Requires:\r\n\r\n";
            float ty = cost.position.Y + 40;
            produce1.text = "Produces:\r\n";
            produce2.text = "";
            // Counts nonzero produce entries: the first two go in the produce1 column, the rest in
            // produce2.
            int written_rows = 0;
            can_build = true;

            // The same i indexes cost, produce, r_icons, p_icons, req and Game.Resources, so both
            // template lists must be no longer than Data.resource_names.
            for (int i = 0; i < Data.building_templates[index].cost.Count; i++)
            {
                float item_cost = Data.building_templates[index].cost[i];
                r_icons[i].visible = false;
                req[i].visible = false;
                // Zero costs get neither a text line nor an icon.
                if (item_cost != 0)
                {
                    // Passing the resource index lets index 1 get its percent suffix.
                    cost.text += Extensions.FormatNumber(item_cost, i) + "\r\n";
                    r_icons[i].visible = true;
                    r_icons[i].position = new Vector2(cost.position.X - 20, ty += 26);

                    if (item_cost > Game.Resources[i])
                    {
                        req[i].position = new Vector2(cost.position.X - 40, ty);
                        req[i].Apply();
                        req[i].visible = true;
                        can_build = false;
                    }
                }

                float item_produce = Data.building_templates[index].produce[i];
                p_icons[i].visible = false;
                if (item_produce != 0)
                {
                    p_icons[i].visible = true;
                    if (written_rows < 2)
                    {
                        produce1.text += Extensions.FormatNumber(item_produce, i) + "\r\n";
                        // Both columns take Y from produce2 (66 + 13 + row*26). For example, rows
                        // 0 and 1 sit at 79 and 105 at x = -140, and a third entry starts again at
                        // 79 at x = 40.
                        p_icons[i].position = new Vector2(produce1.position.X - 20, produce2.position.Y + 13 + written_rows * 26);
                    }
                    else
                    {
                        produce2.text += Extensions.FormatNumber(item_produce, i) + "\r\n";
                        p_icons[i].position = new Vector2(produce2.position.X - 20, produce2.position.Y + 13 + (written_rows - 2) * 26);
                    }   
                    written_rows++;
                }
            }

            // The build button slides into view only while the selection is affordable.
            build.position = can_build ? Data.build_positions["build"] : Data.hide_positions["build"];

            debounce = Data.scroll_time;
        }

        // ====================

        private void Hide()
        {
            // Clearing active first stops input in the same frame the retract begins.
            active = false;
            Game.Sound.PlayPaper();

            back.position = Data.hide_positions["back"];
            build.position = Data.hide_positions["build"];
            side.position = Data.hide_positions["side"];
            strip.position = Data.hide_positions["strip"];
            // The strip's slide-out end starts stage two.
            strip.OnTransitionEnd = Hide2;

            foreach (var item in icons)
                item.visible = false;
            foreach (var item in r_icons)
                item.visible = false;
            foreach (var item in p_icons)
                item.visible = false;
            foreach (var item in req)
                item.visible = false;

            cost.visible = false;
        }

        private void Hide2()
        {
            shadow.position = Data.hide_positions["shadow"];
            page.position = Data.hide_positions["page"];
            // The page's slide-out end starts stage three.
            page.OnTransitionEnd = Hide3;

            build.visible = false;
            build.Apply();
            back.visible = false;
            back.Apply();
            side.visible = false;
            side.Apply();
            strip.visible = false;
            strip.Apply();
            // Cleared so later strip transitions do not rerun this stage.
            strip.OnTransitionEnd = null;

            title.visible = false;
            about.visible = false;
            produce1.visible = false;
            produce2.visible = false;
        }

        private void Hide3()
        {
            // The layer stays visible until this final stage, so Show calls made during the hide
            // animation are ignored.
            visible = false;
            page.OnTransitionEnd = null;
        }

        // ====================

        public void Show()
        {
            // Guards against restarting the chain while the menu is open or still closing.
            if (visible) return;
            visible = true;

            Game.Sound.PlayPaper();

            shadow.position = Data.build_positions["shadow"];
            page.position = Data.build_positions["page"];
            // Show2 runs once the page has slid in.
            page.OnTransitionEnd = Show2;
        }

        public void Show2()
        {
            build.visible = true;
            build.Apply();
            back.visible = true;
            back.Apply();
            side.visible = true;
            side.Apply();
            strip.visible = true;
            strip.Apply();

            back.position = Data.build_positions["back"];
            side.position = Data.build_positions["side"];
            strip.position = Data.build_positions["strip"];
            strip.OnTransitionEnd = Show3;
            // Cleared so later page transitions do not call Show2 again.
            page.OnTransitionEnd = null;

            title.visible = true;
            about.visible = true;
            produce1.visible = true;
            produce2.visible = true;
        }

        public void Show3()
        {
            active = true;
            strip.OnTransitionEnd = null;

            cost.visible = true;
            // Refreshes the carousel, rows and can_build against the current resources, keeping
            // the previous index.
            UpdateSelection();
        }

        // ====================

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch, offset);
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace BitcoinTycoon 
{
    // the game layer is the actual playable zone of the mod. this class utilizes a Build menu and an About
    // screen to create the flow of gameplay.

    public class Level : Layer
    {
        #region variables

        // 2d offset relative to origin position (upper-left corner)
        private Vector2 offset = new Vector2(0, 0);
        /// <summary>
        /// Recomputed every frame in UpdateCursor; the A button reads the value from the previous
        /// frame.
        /// </summary>
        private bool can_build = true; // whether rendered in red or green

        // cursor sprites
        private Sprite cursor;
        private Sprite cross;
        private float remove_cross; // time before cross goes away

        // buildings placed in the world
        private List<Building> buildings = new List<Building>();

        // in game menus
        private Build menu = new Build();
        private About about = new About();

        #endregion

        #region initialize

        // load background menus, cursor images, and terrain

        public void LoadContent()
        {
            menu.LoadContent();
            menu.OnBuild = Build;

            about.LoadContent();

            cursor = SpriteFactory.Create("u_ring");
            // A very low depth keeps the ring behind world sprites after each Sort.
            cursor.z_index = -50000;
            Add(cursor);

            cross = SpriteFactory.Create("u_cross");
            cross.visible = false;
            cross.transition_function = TimingFunction.BounceIn;
            cross.transition_time = 0.5f;
            Add(cross);

            LoadTerrain();
        }

        // generate terrain based on template index, random position, depth refereneced from image y 

        private void LoadTerrain()
        {
            for(int i = 0; i < Data.background_spawns; i++)
            {
                Sprite sprite = SpriteFactory.Create(Data.background_images.GetRandom());
                sprite.position = Extensions.Random.NextPoint(Data.background_radius);
                sprite.z_index = sprite.position.Y;
                Add(sprite);
            }
        }

        #endregion

        #region methods

        #region update

        public override void Update(float dt)
        {
            // taken before the menus update, so the press that closes a menu is not read again below
            bool menu_open = menu.visible || about.active;

            menu.Update(dt);
            about.Update(dt);

            // allow inputs when no visible menus

            if (!menu_open)
            {
                UpdateInputs(dt);
            }

            UpdateView(dt);
            UpdateCursor(dt);

            // update building timers so about isn't paused

            if (!about.active) foreach (Building b in buildings) b.Update(dt);

            // remove cross when time is up

            if ((remove_cross -= dt) < 0 && cross.visible)
            {
                cross.visible = false;
                cross.Apply();
            }

            base.Update(dt);
        }

        #region inputs

        // look around world

        private void UpdateView(float dt)
        {
            // Each pair keeps the cursor inside the screen minus the border by pushing the offset;
            // d0 and d1 check the vertical edges, d2 and d3 the horizontal.
            float d0 = cursor.position.Y + offset.Y + Data.half_screen_size.Y - Data.screen_border.Y;
            if (d0 < 0) offset.Y -= d0;

            float d1 = cursor.position.Y + offset.Y - Data.half_screen_size.Y + Data.screen_border.Y;
            if (d1 > 0) offset.Y -= d1;

            float d2 = cursor.position.X + offset.X + Data.half_screen_size.X - Data.screen_border.X;
            if (d2 < 0) offset.X -= d2;

            float d3 = cursor.position.X + offset.X - Data.half_screen_size.X + Data.screen_border.X;
            if (d3 > 0) offset.X -= d3;
        }

        // set cursor position and offset

        private void UpdateInputs(float dt)
        {
            float value = dt * Data.cursor_speed;
            Vector2 cursor_dif = Game.Input.GetLeftThumbstick();
            Vector2.Multiply(ref cursor_dif, value, out cursor_dif);
            Vector2.Add(ref cursor.position, ref cursor_dif, out cursor.position);

            // The view scrolls at half the cursor speed.
            value /= 2;
            Vector2 offset_dif = Game.Input.GetRightThumbstick();

            // A dead zone of 0.3 ignores stick drift on the right stick, which the left stick does
            // not have.
            if (offset_dif.Length() > 0.3)
            {
                Vector2.Multiply(ref offset_dif, value, out offset_dif);
                Vector2.Subtract(ref offset, ref offset_dif, out offset);
            }

            if (Game.Input.IsButtonHeld(Buttons.DPadUp)) offset.Y += value;
            if (Game.Input.IsButtonHeld(Buttons.DPadDown)) offset.Y -= value;
            if (Game.Input.IsButtonHeld(Buttons.DPadLeft)) offset.X += value;
            if (Game.Input.IsButtonHeld(Buttons.DPadRight)) offset.X -= value;

            // allow user to build if valid position

            if (Game.Input.IsButtonPressed(Buttons.A))
            {
                if (can_build)
                {
                    menu.Show();
                }
                else
                {
                    cross.position.X = cursor.position.X;
                    cross.position.Y = cursor.position.Y - 50;
                    cross.visible = true;
                    cross.z_index = cursor.position.Y;
                    // Re-sort after changing z_index, because Sort normally runs only on Add.
                    Sort();
                    // Apply at the raised spot, then drop by 20 so the cross bounces into place.
                    cross.Apply();
                    cross.position.Y += 20;
                    remove_cross = Data.cross_hold;
                }
            }

            // display about menu

            if (Game.Input.IsButtonPressed(Buttons.Start))
            {
                about.Show();
            }
        }

        #endregion

        #region building

        private void Build(int index)
        {
            BuildingTemplate template = Data.building_templates[index];

            // Resources are subtracted without a check here, so any affordability test must happen
            // in the menu before OnBuild.
            for (int i = 0; i < template.cost.Count; i++)
            {
                if (Data.resource_type[i] == "inc")
                {
                    Game.Resources[i] -= template.cost[i];
                    // The change is made on the shared template, so each purchase raises later
                    // prices: 10 becomes 18, then 32.4.
                    template.cost[i] *= 1.8f;
                }
                else if (Data.resource_type[i] == "add")
                {
                    // "add" resources are capped at 100, and each purchase of the same template
                    // gives 20% less.
                    Game.Resources[i] = Math.Min(Game.Resources[i] + template.produce[i], 100);
                    template.produce[i] *= 0.8f;
                }
            }

            Building building = new Building();
            // Clone keeps the building independent of the moving cursor.
            building.LoadContent(index, cursor.position.Clone());

            buildings.Add(building);
            Add(building.sprite);
            Add(building.ground);
            if (building.flag != null) Add(building.flag);

            Game.Sound.Play("thud");

            // check for nearby buildings and make the buildings ground grass

            foreach (Building b in buildings)
            {
                // Both the new building and each close neighbour show ground; a building alone
                // keeps hidden ground.
                if (building != b && Vector2.Distance(building.sprite.position, b.sprite.position) < Data.ground_distance)
                {
                    building.ground.visible = true;
                    b.ground.visible = true;
                }
            }

            // spawn new person and walk from building to building

            if (buildings.Count > 1)
            {
                Person person = new Person(SpriteFactory.Create("c_" + Extensions.Random.Next(1, Data.walk_instances + 1)), PickBuildingTarget);
                person.sprite.position = building.sprite.position;
                Add(person);
            }

            if (template.image == "satoshi")
                Game.music.PlayWin();
        }

        private void PickBuildingTarget(ref Vector2 target)
        {
            // Any building, including the current one, can be chosen again.
            Vector2.Add(ref buildings.GetRandom().sprite.position, ref Data.walk_target_offset, out target);
        }

        #endregion

        #region cursor

        // update the cursor ring sprite and colour depending on validity

        private void UpdateCursor(float dt)
        {
            can_build = true;

            foreach (Building building in buildings)
            {
                // Being close both blocks building and collects from that building, every frame.
                if (Vector2.Distance(building.sprite.position, cursor.position) < Data.build_distance)
                {
                    can_build = false;
                    building.Collect(offset);
                }
            }

            // Green and blue at zero leave a red tint where building is blocked.
            cursor.color.G = cursor.color.B = (byte)(can_build ? 255 : 0);
        }

        #endregion

        #endregion

        #region draw

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The offset is clamped only for drawing, while the stored offset stays fractional for
            // smooth scrolling.
            base.Draw(spriteBatch, offset.Clamp());
            menu.Draw(spriteBatch);
            about.Draw(spriteBatch);
        }

        #endregion

        // add and sort scene by depth (implemented lazily because of the small size). the natural depth
        // of the scene (e.g. alpaca appearing in front of the sunglasses alpaca) was difficult to implement
        // when utilizing the shared IRenderble interface, so the scene is resorted on every add action.

        public void Add(IRenderable renderable)
        {
            base.Add(renderable);
            Sort();
        }

        public void Sort()
        {
            // Math.Sign turns the float difference into a comparer result; equal depths may swap
            // order between sorts.
            base.Sort((a, b) => Math.Sign(a.z_index - b.z_index));
        }

        #endregion
    }
}

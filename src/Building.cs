using Microsoft.Xna.Framework;

namespace BitcoinTycoon
{
    // the Building class is the initial instantiation of acutal buildings placed by the user. the primary
    // function of this class is collecting resources and setting up the "flag" which indicates when a
    // building has finished gathering resources after each cycle.

    public class Building
    {
        #region variables

        // index of building, sprites, resource 
        public int index = -1;
        public Sprite sprite;
        public Sprite ground;
        public Sprite flag;
        /// <summary>
        /// Five slots, matching the length of Game.Resources; Collect adds them index by index.
        /// </summary>
        public float[] resources = new float[5];
        
        // timer for resource flags
        float flag_timer;
        /// <summary>
        /// -1 means no "inc" produce greater than zero, in which case no flag is created.
        /// </summary>
        int flag_index = -1;

        #endregion

        #region initialize

        // load sprites based on template index, set position, ready resource flag

        public void LoadContent(int index, Vector2 position)
        {
            this.index = index;
            BuildingTemplate template = Data.building_templates[index];
            
            sprite = SpriteFactory.Create("b_" + template.image);
            sprite.transition_function = TimingFunction.BounceIn;
            sprite.transition_time = 0.6f;
            // Clamp, then lift by 40 and Apply, so the transition starts 40 above and bounces down
            // to the real spot.
            sprite.position = position.Clamp();
            sprite.position.Y -= 40;
            sprite.Apply();
          
            sprite.position.Y += 40;
            // Depth follows Y, so lower buildings draw in front.
            sprite.z_index = sprite.position.Y;

            ground = SpriteFactory.Create("p_" + template.ground + Extensions.Random.Next(1, Data.ground_instances[template.ground] + 1));
            ground.position = sprite.position;
            // Pushed far behind so ground tiles always sort under every standing sprite.
            ground.z_index = sprite.z_index - 100000;
            ground.transition_function = TimingFunction.Linear;
            ground.visible = false;
            ground.Apply();

            // find index of the produce with the highest value to set up the resource flag (e.g. BTC)
                
            float n = 0;
            
            for (int i = 0; i < template.produce.Count; i++)
            {
                // Picks the largest positive "inc" rate; ties keep the earlier index, since the
                // test is strictly greater.
                if (Data.resource_type[i] == "inc" && template.produce[i] > n) 
                {
                    n = template.produce[i];
                    flag_index = i;
                }   
            }

            // create flag

            if (flag_index != -1)
            {
                flag = SpriteFactory.Create("u_collect" + (flag_index + 1));
                flag.transition_function = TimingFunction.EaseInOut;
                ResetFlag();
            }
        }

        #endregion

        #region methods

        public void Update(float dt)
        {
            BuildingTemplate building_template = Data.building_templates[index];

            for (int i = 0; i < building_template.produce.Count; i++)
            {
                if (Data.resource_type[i] == "inc")
                {
                    // Income grows with time per second; "add" resources are granted once at build
                    // time, in Level.Build.
                    resources[i] += building_template.produce[i] * dt;
                }
            }
            
            // update timers for changing colours on flag one, check if flag is coloured, update to 
            // coloured red if still on the building.

            if (flag != null) 
            {
                float f0 = flag_timer;
                flag_timer += dt;

                // Both tests compare the old and new timer so each colour is set only on the frame
                // a threshold is crossed, not every frame.
                if (f0 < Data.flag_display && flag_timer >= Data.flag_display)
                {
                    flag.color = Color.White;
                }
                else if (f0 < Data.flag_red && flag_timer >= Data.flag_red)
                {
                    flag.color = Data.flag_red_color;
                }
            }
        }

        public void Collect(Vector2 offset)
        {
            // Nothing is collected until the flag has shown, so staying over a building takes at
            // most one payout per cycle.
            if (flag == null || flag_timer < Data.flag_display)
            {
                return;
            }

            for (int i = 0; i < resources.Length; i++)
            {
                Game.Resources[i] += resources[i];
                resources[i] = 0;
            }

            // Apply fixes the start at the current spot, then the new position makes the flag fly
            // toward the resource display, adjusted by the scroll offset.
            flag.Apply();
            flag.position = Data.GetDisplayPosition(flag_index) - offset;
            flag.OnTransitionEnd = ResetFlag;

            flag_timer = 0;

            Game.Sound.PlayCoin();
        }

        private void ResetFlag()
        {
            // Clone, so that moving the flag cannot change the building position.
            flag.position = sprite.position.Clone();
            flag.position.Y -= 50;
            flag.visible = false;
            flag.Apply();
            flag.OnTransitionEnd = null;
        }

        #endregion
    }
}

using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BitcoinTycoon
{
    /// <summary>
    /// Puts up the game's main user interface which displays the resources
    /// </summary>
    public class UI : Layer
    {
        Sprite strip;

        List<Sprite> icons = new List<Sprite>();
        List<Text> values = new List<Text>();

        /// <summary>
        /// These are the shown values, which trail Game.Resources. There are five slots, one per
        /// icon.
        /// </summary>
        float[] resources_display = new float[5];

        /// <summary>
        /// Loads the assets.
        /// </summary>
        public void LoadContent()
        {
            strip = SpriteFactory.Create("u_strip");
            strip.position = new Vector2(20, Data.half_screen_size.Y + strip.texture.Height);
            strip.transition_function = TimingFunction.EaseIn;
            strip.transition_time = 0.4f;
            strip.position.Y = 290;
            // Icons and values stay hidden until the strip has finished sliding in.
            strip.OnTransitionEnd = ShowData;
            Add(strip);

            for (int i = 0; i < 5; i++)
            {
                icons.Add(SpriteFactory.Create("u_icon" + (i + 1)));
                icons[i].position = Data.GetDisplayPosition(i);
                icons[i].visible = false;
                Add(icons[i]);

                // The value text sits 20 pixels right of its icon and 14 pixels above it.
                Text value = new Text("0.00", Vector2.Add(icons[i].position, new Vector2(20,-14)), Data.Fonts.Small, TextAlign.Left);
                value.visible = false;
                values.Add(value);
                Add(value);

            }
        }

        /// <summary>
        /// Show the resource display. Called when the transition animation has completed.
        /// </summary>
        void ShowData()
        {
            for (int i = 0; i < icons.Count; i++)
            {
                icons[i].visible = true;
                values[i].visible = true;
            }
        }

        /// <summary>
        /// Updates the state of the class.
        /// </summary>
        /// <param name="dt">Timestep</param>
        public override void Update(float dt)
        {
            // For example, with dt 0.016 and display_speed 5, each frame closes 8% of the gap.
            // Math.Min caps the factor at 1, so a long frame snaps to the value and never
            // overshoots.
            for (int i = 0; i < 5; i++)
            {
                // Ease the displayed value towards the current resource value
                resources_display[i] += (Game.Resources[i] - resources_display[i]) * Math.Min(1.0f, dt * Data.display_speed);

                values[i].text = Extensions.FormatNumber(resources_display[i], i);
            }

            base.Update(dt);
        }
    }
}

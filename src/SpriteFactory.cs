/*
 * Builds sprites from templates that LoadContent reads from the "Sprites/data" list, one template
 * per line, each keyed by its texture name and given its texture from the Sprites folder.
 * LoadContent must run before Create(string), which finds templates by that key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace BitcoinTycoon
{
    public static class SpriteFactory
    {
        static Dictionary<string, SpriteTemplate> templates = new Dictionary<string, SpriteTemplate>();

        public static void LoadContent(ContentManager Content)
        {
            List<string> sprite_data = Data.loadStringArrayFromFile("Sprites/data");

            foreach (string line in sprite_data)
            {
                SpriteTemplate template = new SpriteTemplate();
                template.loadFromString(line);
                // If two lines share a texture name, the later template replaces the earlier one.
                templates[template.texture_name] = template;

                template.texture = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/" + template.texture_name);
            }
        }

        public static Sprite Create(string name)
        {
            return Create(templates[name]);
        }

        public static Sprite Create(SpriteTemplate template)
        {
            Sprite sprite = new Sprite(template.texture);
            // -1 is the template default for lines without frame fields, so such sprites are not
            // animated.
            if (template.frame_count != -1)
            {
                sprite.frame_count = template.frame_count;
                sprite.frame_rate = template.frame_rate;
                sprite.Animate();
            }
            return sprite;
        }
    }
}

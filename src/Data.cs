/*
 * Static game configuration. It holds tuning constants, menu slide positions, the resource list
 * and the building catalog, plus helpers for screen size, fonts, text files and display positions.
 * BuildingTemplate costs and yields are indexed by position in resource_names, which Build relies
 * on when comparing against resources. SetScreenSize must run before GetDisplayPosition.
 * LoadContent must run before Fonts.Small is used, for example by Build's texts.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BitcoinTycoon {
    /// <summary>
    /// One building type; the i-th entry of cost and produce pairs with resource_names[i].
    /// </summary>
    class BuildingTemplate
    {
        public string name;
        public List<float> cost;
        public List<float> produce;
        public string image;
        public string ground;
        public string description;

        /// <summary>
        /// The arrays are copied into new lists, so later changes to the passed arrays do not alter
        /// the template.
        /// </summary>
        public BuildingTemplate(string name, float[] cost, float[] produce, string image, string ground, string description)
        {
            this.name = name;
            this.cost = new List<float>(cost);
            this.produce = new List<float>(produce);
            this.image = image;
            this.ground = ground;
            this.description = description;
        }
    }
    class Data {

        public struct FontsStruct {
            /// <summary>
            /// Null until LoadContent loads the "small" font.
            /// </summary>
            public SpriteFont Small;
        }

        public static FontsStruct Fonts;
        public static Vector2 screen_size;
        public static Vector2 half_screen_size;

        public static Vector2 screen_border = new Vector2(50, 30);

        /// <summary>
        /// Equals the number of entries in tutorial_strings.
        /// </summary>
        public static int tutorial_pages = 4;
        public static List<string> tutorial_strings = new List<string>() {
            "You set out to build a community using only Bitcoin.",
            "Collect resources from the buildings you have built.",
            "Turn your small town into a thriving metropolis.",
            "And build a monument to the great Satoshi.",
        };

        public static float cross_hold = 1.0f;

        /// <summary>
        /// Seconds. Build uses half of it for icon and build-button easing and the full value as
        /// its thumbstick repeat delay.
        /// </summary>
        public static float scroll_time=0.2f;

        /// <summary>
        /// Transition time, in seconds, of every frame sprite made by Build.CreateAndAdd.
        /// </summary>
        public static float build_ease_time = 0.2f;

        /// <summary>
        /// Build moves each frame sprite between these shown coordinates and hide_positions; for
        /// example, the page travels from (0, -500) to (0, 0). Both dictionaries need the same six
        /// keys used by CreateAndAdd.
        /// </summary>
        public static Dictionary<string, Vector2> build_positions = new Dictionary<string, Vector2> {
            {"page", new Vector2(0, 0)},
            {"shadow", new Vector2(0, 0)},
            {"side", new Vector2(-288, 62)},
            {"strip", new Vector2(32, -140)},
            {"build", new Vector2(70, 156)},
            {"back", new Vector2(198, -6)},
        };
        public static Dictionary<string, Vector2> hide_positions = new Dictionary<string, Vector2> {
            {"page", new Vector2(0, -500)},
            {"shadow", new Vector2(0, -500)},
            {"side", new Vector2(-80, 0)},
            {"strip", new Vector2(0, -600)},
            {"build", new Vector2(70, 80)},
            {"back", new Vector2(140, 0)},
        };

        public static Color background_color = new Color(167, 178, 58);
        public static int background_spawns = 100;
        public static float background_radius = 1000.0f;
        public static List<string> background_images = new List<string>() {
            "g_tree1",
            "g_tree2",
            "g_grass1",
            "g_grass2",
            "g_flowers1",
            "g_flowers2",
            "g_blades1",
            "g_blades2"
        };

        public static float cursor_speed = 600;
        public static float ground_distance = 100;
        public static Dictionary<string, int> ground_instances = new Dictionary<string, int>() {
            {"country", 3}, {"city", 1}
        };

        public static float walk_speed = 40;
        public static int walk_instances = 3;
        public static Vector2 walk_target_offset = new Vector2(0,20);

        /// <summary>
        /// X offsets from the left screen edge, one per resource; GetDisplayPosition accepts
        /// indices 0 to 4.
        /// </summary>
        public static float[] display_position = {200, 420, 600, 800, 1000};
        public static float display_speed = 10;
        /// <summary>
        /// This order defines the resource index used by template cost and produce lists and by
        /// FormatNumber, which suffixes index 1 with a percent sign; resource_type is parallel to
        /// it.
        /// </summary>
        public static List<string> resource_names = new List<string>() {"BTC", "% Adoption", "Food", "Electricity", "Red Tape"};
        public static List<string> resource_type = new List<string>() {"inc", "add", "inc", "inc", "inc"};

        public static float flag_display = 4;
        public static float flag_red = 20;
        public static Color flag_red_color = new Color(255,100,20,255);

        public static float build_distance = 40;

        /// <summary>
        /// List order is the selection order in the build menu. Every entry has five costs and five
        /// yields, matching the five resources; the last entry produces nothing.
        /// </summary>
        public static List<BuildingTemplate> building_templates = new List<BuildingTemplate> {
            new BuildingTemplate("Hot Dog Stand", new float[]{1,0,0,0,0}, new float[]{0.06f,0.04f,0.03f,0,0}, "hotdog", "country", "Hotdogs for bitcoin just makes so much sense."),
            new BuildingTemplate("Market Stall", new float[]{2,0,0,0,0}, new float[]{0.12f,0.08f,0.04f,0,0}, "market", "country", "Selling jam and cucumbers for bitcoin at the local farmer's market."),
            new BuildingTemplate("Restaurant", new float[]{4,0,0,0,0}, new float[]{0.28f,1.0f,0.3f,0,0}, "restaurant", "country", "I don't know what bitcoin is, but people keep asking about it."),
            new BuildingTemplate("Alpaca Socks", new float[]{2,0,10,0,0}, new float[]{0.08f,0.10f,0.03f,0,0}, "alpaca", "country", "Start an Alpaca farm and sell Alpaca Socks for bitcoin."),
            new BuildingTemplate("Pizzeria", new float[]{6,0,0,0,0}, new float[]{0.12f,2.0f,0.5f,0,0}, "pizza", "country", "Sell one pizza for 10,000 bitcoin, then retire."),
            new BuildingTemplate("Programmer", new float[]{40,0,1,0.4f,0}, new float[]{4,0,0,0,0}, "programmer", "country", "Marty hopes to become a millionare by selling webpage templates for bitcoin."),
            new BuildingTemplate("Silk Road", new float[]{200,0,10,1,0}, new float[]{10,0,0,0,0}, "silk", "country", "The path to fame and fortune is lined with guns and cocaine."),
            new BuildingTemplate("Tesla Auto", new float[]{100,2,0,10,1}, new float[]{20,2,0,0,0}, "tesla", "city", "Selling electric cars for bitcoin since 2013."),
            new BuildingTemplate("Reddit Gold", new float[]{40,4,0,0,2}, new float[]{40,2,0,0,0}, "reddit", "city", "Partner with Reddit to sell Reddit Gold for Bitcoin."),
            new BuildingTemplate("Bedroom Closet", new float[]{100,0,0,2,0}, new float[]{4,0,0,0,0}, "closet", "country", "Two ASICminer block eruptors sitting in the corner beside the pile of old shoes and unworn ties."),
            new BuildingTemplate("Butterfly Labs", new float[]{6000,1,0,100,0}, new float[]{600,1,0,0,0}, "butterfly", "city", "Mining hardware with a smile. Shipping in two weeks."),
            new BuildingTemplate("BitFury", new float[]{40000,1,0,1000,0}, new float[]{10000,1,0,0,0}, "fury", "city", "Develop your own ASIC mining chips and build a mining farm."),
            new BuildingTemplate("Bitstamp", new float[]{2000,4,0,1,0}, new float[]{2,1,0,0,0.02f}, "stamp", "city", "Exchange fiat for bitcoin. The Slovenian authorities don't mind."),
            new BuildingTemplate("Billboard", new float[]{800,0,0,10,0}, new float[]{0,1,0,0,0}, "board", "city", "Spread the word. Indoctrinate the masses."),
            new BuildingTemplate("S.E.C.", new float[]{2000,2,0,10,1}, new float[]{0,0.6f,0,0,0.1f}, "sec", "city", "Investigating bitcoin denominated stocks since 2013."),
            new BuildingTemplate("The Ministry", new float[]{10000,40,0,60,6}, new float[]{0,1,0,0,1}, "ministry", "city", "A Faceless Government Agency. We're not sure if it's a currency, but we don't control it and that's probably bad."),
            new BuildingTemplate("Winklevoss Twins", new float[]{100000,12,100,0,0.4f}, new float[]{2000,8,0,0,0.08f}, "twins", "city", "Olympic rowers sue Facebook and invest in bitcoin."),
            new BuildingTemplate("BTC Foundation", new float[]{10000,0,0,0,30}, new float[]{0,2,0,0,5}, "foundation", "city", "The Bitcoin Foundation."),
            new BuildingTemplate("Wind Turbine", new float[]{40,1,0,0,0}, new float[]{0,2,0,0.04f,0}, "wind", "country", "Produces Electricity. Powered by all the hot air and misinformation flying around."),
            new BuildingTemplate("Solar Panel", new float[]{800,4,0,0,0.2f}, new float[]{0,2,0,0.8f,0}, "solar", "country", "Eco-friendly solar panels to produce electricity. Powered by the brilliance of Satoshi."),
            new BuildingTemplate("Hydro Dam", new float[]{20000,30,0,0,2}, new float[]{0,2,0,6,0}, "hydro", "country", "A Hydroelectric power scheme to produce electricity. Powered by the tears of people who lost their private keys."),
            new BuildingTemplate("Satoshi Monument", new float[]{21000000,100,0,0,0}, new float[]{0,0,0,0,0}, "satoshi", "country", "Monument to the great and all-knowing Satoshi, founder of Bitcoin."),
        };

        public static void SetScreenSize(int width, int height)
        {
            screen_size = new Vector2(width, height);
            // Integer division happens before conversion, so an odd width such as 1279 gives 639.
            half_screen_size = new Vector2(width/2, height/2);
        }

        public static void LoadContent(ContentManager Content)
        {
            Fonts.Small = Content.Load<SpriteFont>("small");
        }

        /// <summary>
        /// Reads every line of "Content/" plus the name through TitleContainer; a missing file
        /// yields an empty list instead of an exception.
        /// </summary>
        static public List<string> loadStringArrayFromFile(string name)
        {
            List<string> lines = new List<string>();
            try {
                var stream = TitleContainer.OpenStream("Content/" + name);
                var reader = new System.IO.StreamReader(stream);
                while (!reader.EndOfStream) {
                    lines.Add(reader.ReadLine());
                }
                stream.Close();
            } catch (System.IO.FileNotFoundException) {
            }

            return lines;
        }

        public static Vector2 GetDisplayPosition(int i)
        {
            // Coordinates are relative to the screen centre. For example, at 1280x720, index 0
            // gives (-640+200, 360-80) = (-440, 280).
            return new Vector2(-half_screen_size.X + display_position[i], half_screen_size.Y - 80);
        }
    }
}

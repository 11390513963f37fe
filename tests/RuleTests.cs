/*
 * Checks the rules beneath the jobs directly on the game's classes. Parsing, transitions,
 * formatting and data loading run on the test thread. Work that needs loaded textures or fonts
 * runs inside a Play, through Do on the game's thread.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BitcoinTycoon.Tests
{
    /// <summary>
    /// The rules the jobs rest on, through the game's own classes.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SpriteData_NameOrNameFramesRate()
        {
            var still = new SpriteTemplate();
            // A bare name parses, and both its frame count and its rate stay -1.
            Assert.True(still.loadFromString("g_tree1"));
            Assert.Equal(("g_tree1", -1, -1), (still.texture_name, still.frame_count, still.frame_rate));

            var animated = new SpriteTemplate();
            animated.loadFromString("c_1,4,12");
            Assert.Equal(("c_1", 4, 12), (animated.texture_name, animated.frame_count, animated.frame_rate));

            // With only two parts the frame count stays -1, so a count is taken only together with
            // a rate.
            var two = new SpriteTemplate();
            two.loadFromString("c_2,4");
            Assert.Equal(("c_2", -1), (two.texture_name, two.frame_count));

            // A frame count that isn't a number throws FormatException.
            Assert.Throws<FormatException>(() => new SpriteTemplate().loadFromString("c_3,four,12"));
        }

        [Fact]
        public void AnimatedSprite_StepsAndWrapsItsFrames()
        {
            using (var play = new Play())
            {
                play.Do(() =>
                {
                    var texture = SpriteFactory.Create("m_title").texture;
                    var sprite = SpriteFactory.Create(new SpriteTemplate { texture = texture, frame_count = 4, frame_rate = 10 });
                    // Each of the four frames is a quarter of the texture's width. The origin sits
                    // at the frame's centre, using integer halves.
                    int width = texture.Width / 4;
                    Assert.Equal(new Rectangle(0, 0, width, texture.Height), sprite.source);
                    Assert.Equal(new Vector2(width / 2, texture.Height / 2), sprite.origin);

                    // At 10 frames a second: after 0.15 s the sprite is on frame 1, after a total
                    // of 0.35 s on frame 3, and after 0.45 s it wraps to frame 0.
                    sprite.Update(0.15f);
                    Assert.Equal(width, sprite.source.X);
                    sprite.Update(0.2f);
                    Assert.Equal(3 * width, sprite.source.X);
                    sprite.Update(0.1f);
                    Assert.Equal(0, sprite.source.X);

                    // A sprite made from a name alone keeps the whole texture as its source.
                    var still = SpriteFactory.Create("m_title");
                    still.Update(1);
                    Assert.Equal(new Rectangle(0, 0, texture.Width, texture.Height), still.source);
                });
            }
        }

        [Fact]
        public void Text_WrapsAtTheWidthAndUnwraps()
        {
            using (var play = new Play())
            {
                play.Do(() =>
                {
                    var font = Data.Fonts.Small;
                    float word = font.MeasureString("word").X;
                    var text = new Text("word word word", Vector2.Zero, font);
                    Assert.Equal("word word word", text.text);

                    // A width of 2.5 words fits two words per line. Wrapping adds a leading space.
                    text.WrapTo(word * 2.5f);
                    Assert.Equal(" word word\r\nword", text.text);

                    // A word with a line break is kept whole and starts the width count anew.
                    text.text = "one\r\ntwo word word word";
                    // Setting text re-wraps it at the width last given to WrapTo.
                    Assert.Equal(" one\r\ntwo word word\r\nword", text.text);

                    // Wrapping at 0 removes the breaks and leading space that wrapping added, and
                    // keeps the break the text already had.
                    text.WrapTo(0);
                    Assert.Equal("one\r\ntwo word word word", text.text);
                });
            }
        }

        /// <summary>
        /// Exposes the rendered position and colour, so a transition can be checked without
        /// drawing.
        /// </summary>
        class Probe : IRenderable
        {
            public override void Draw(SpriteBatch spriteBatch, Vector2 offset) { }
            public Vector2 At => RenderPosition();
            public Color Colour => RenderColor();
        }

        [Fact]
        public void Transitions_EndOnTargetOnce()
        {
            foreach (var function in new[] { TimingFunction.Linear, TimingFunction.EaseIn, TimingFunction.EaseInOut, TimingFunction.BounceIn })
            {
                int ends = 0;
                // With a 0.5 s transition, the render position after 0.2 s differs from the
                // target. After 1.2 s it rests on the target, and OnTransitionEnd has fired
                // exactly once.
                var probe = new Probe { transition_function = function, transition_time = 0.5f };
                probe.OnTransitionEnd = () => ends++;
                probe.position = new Vector2(100, -50);
                probe.color = Color.White;
                probe.Update(0.2f);
                Assert.NotEqual(probe.position, probe.At);
                for (int i = 0; i < 5; i++) probe.Update(0.2f);
                Assert.Equal(new Vector2(100, -50), probe.At);
                Assert.Equal(Color.White, probe.Colour);
                Assert.Equal(1, ends);
            }

            var snapped = new Probe { transition_function = TimingFunction.Linear };
            snapped.position = new Vector2(30, 40);
            // Apply snaps the render position to the target, and a later Update keeps it there.
            snapped.Apply();
            Assert.Equal(snapped.position, snapped.At);
            snapped.Update(0.1f);
            Assert.Equal(snapped.position, snapped.At);

            // Without a transition, the render position and colour equal the targets at once.
            var direct = new Probe { position = new Vector2(5, 6), color = Color.Red };
            Assert.Equal((new Vector2(5, 6), Color.Red), (direct.At, direct.Colour));
        }

        [Fact]
        public void Extensions_FormatClampAndNextPoint()
        {
            // A second argument of 1 adds " %" to the "N" format, and 0 gives the plain "N"
            // format.
            Assert.Equal(21000000f.ToString("N") + " %", Extensions.FormatNumber(21000000, 1));
            Assert.Equal(0.06f.ToString("N"), Extensions.FormatNumber(0.06f, 0));
            // Clamp rounds each component to the nearest whole number: 1.6 becomes 2 and -2.4
            // becomes -2.
            Assert.Equal(new Vector2(2, -2), new Vector2(1.6f, -2.4f).Clamp());
            // None of 500 random points lies farther than 10 from the origin.
            Assert.All(Enumerable.Range(0, 500).Select(i => Extensions.Random.NextPoint(10)), p => Assert.True(p.Length() <= 10));
        }

        [Fact]
        public void Data_MissingFileIsEmptyAndDisplayPositions()
        {
            // A missing file gives an empty array rather than throwing.
            Assert.Empty(Data.loadStringArrayFromFile("Sprites/missing"));
            Assert.Contains("u_ring", Data.loadStringArrayFromFile("Sprites/data"));

            // On a 1280 by 720 screen, display slots 0 and 4 lie on the same row, 800 px apart.
            Data.SetScreenSize(1280, 720);
            Assert.Equal(new Vector2(-440, 280), Data.GetDisplayPosition(0));
            Assert.Equal(new Vector2(360, 280), Data.GetDisplayPosition(4));
        }

        [Fact]
        public void BuildingFlag_LargestIncomeOrNone()
        {
            using (var play = new Play())
            {
                play.Do(() =>
                {
                    Func<string, Building> build = image =>
                    {
                        var building = new Building();
                        building.LoadContent(Data.building_templates.FindIndex(t => t.image == image), Vector2.Zero);
                        return building;
                    };
                    // The hotdog's flag is u_collect1, and the foundation's is u_collect5.
                    Assert.Equal("Sprites/u_collect1", build("hotdog").flag.texture.Name);
                    // Adoption is larger, but only "inc" produce counts.
                    Assert.Equal("Sprites/u_collect4", build("wind").flag.texture.Name);
                    Assert.Equal("Sprites/u_collect5", build("foundation").flag.texture.Name);
                    // The satoshi template gets no flag at all.
                    Assert.Null(build("satoshi").flag);
                });
            }
        }
    }
}

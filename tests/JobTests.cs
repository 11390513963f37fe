/*
 * Drives the real game through a Play harness and the virtual gamepad, and checks the game's
 * private state, which it reads by reflection. Each test opens a fresh Play in a using block, so
 * the game starts anew and exits at the end. Presses and stick moves go through VirtualPad.
 * Play.Do, Until and Wait read state on the game's thread between frames. Most tests first call
 * IntoPlay to get past the start screen and tutorial. They then write Game.Resources directly so
 * buildings can be afforded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BitcoinTycoon.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md, through the real game driven by the gamepad stand-in.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Play.Get looks for the named field, public or not, on the object's type and then up its
        /// base types.
        /// </summary>
        static T Get<T>(object o, string name) => Play.Get<T>(o, name);

        /// <summary>
        /// Reads the level's private list straight from the test thread, not through Do.
        /// </summary>
        static List<Building> Buildings(Play play) => Get<List<Building>>(play.Level, "buildings");

        [Fact]
        public void Start_ShowsTitleAndLoopsMusic()
        {
            using (var play = new Play())
            {
                int changes = 0;
                // The handler is added on the game's thread. Play clears the event's backing field
                // for every new game, so only this game's state changes are counted.
                play.Do(() => MediaPlayer.MediaStateChanged += (o, e) => changes++);
                // Lets the start screen load and the first song begin before anything is read.
                play.Frames(30);

                // PresentationParameters is read on the game's thread, like every other call into
                // the graphics device.
                var size = play.Do(() => play.game.GraphicsDevice.PresentationParameters);
                Assert.Equal(new[] { 1280, 720 }, new[] { size.BackBufferWidth, size.BackBufferHeight });
                Assert.Equal(GameState.Start, Get<GameState>(play.game, "state"));
                var start = Get<Layer>(play.game, "start");
                // Compares the start layer's sprites in draw order.
                Assert.Equal(new[] { "Sprites/m_title", "Sprites/p_country1", "Sprites/b_alpaca" },
                    start.OfType<Sprite>().Select(s => s.texture.Name));
                Assert.Equal("Press Start", start.OfType<Text>().Single().text);

                // The placeholder songs last two seconds; each that ends is followed by another.
                Assert.Equal(MediaState.Playing, play.Do(() => MediaPlayer.State));
                // Three seconds outlasts one song, so at least one state change must have fired
                // and the music must be playing again.
                play.Wait(3000);
                Assert.True(changes > 0);
                Assert.Equal(MediaState.Playing, play.Do(() => MediaPlayer.State));
            }
        }

        [Fact]
        public void ChoosePad_StartMakesItThePlayersPad()
        {
            using (var play = new Play())
            {
                // A before any Start chooses no pad.
                play.Press("A");
                Assert.Equal(GameState.Start, Get<GameState>(play.game, "state"));
                // pad_index stays -1 while no pad has been chosen.
                Assert.Equal(-1, Get<int>(Game.Input, "pad_index"));

                // Start both leaves the start screen and makes pad 0 the player's pad.
                play.Press("Start");
                Assert.Equal(GameState.Tutorial, Get<GameState>(play.game, "state"));
                Assert.Equal(0, Get<int>(Game.Input, "pad_index"));
                var tutorial = Get<Tutorial>(play.game, "tutorial");
                // The first page is 0 once the tutorial's button shows.
                play.Until(() => Get<Text>(tutorial, "button").visible);
                Assert.Equal(0, Get<int>(tutorial, "page"));
            }
        }

        [Fact]
        public void Tutorial_PagesForwardAndBackThenStartsPlay()
        {
            using (var play = new Play())
            {
                play.Press("Start");
                var tutorial = Get<Tutorial>(play.game, "tutorial");
                var text = Get<Text>(tutorial, "text");
                var button = Get<Text>(tutorial, "button");
                var pages = Get<List<Sprite>>(tutorial, "pages");
                // Reads the page through Do at every call, so each assert sees the value after the
                // last press.
                Func<int> page = () => play.Do(() => Get<int>(tutorial, "page"));

                // A press during the drop-in turns no page.
                play.Press("A");
                Assert.True(play.Do(() => !button.visible && pages.All(p => !p.visible)));
                // The page is -1 until the drop-in has finished.
                Assert.Equal(-1, page());
                play.Until(() => button.visible);

                // B on page 0 leaves the page at 0. A then DPadRight both step forward, so the
                // page goes 0, 1, 2.
                play.Press("B");
                Assert.Equal(0, page());
                play.Press("A");
                play.Press("DPadRight");
                Assert.Equal(2, page());
                // Back and DPadLeft both step back, so the page goes 2, 1, 0.
                play.Press("Back");
                play.Press("DPadLeft");
                Assert.Equal(0, page());
                // Three presses of A reach page 3, the last one.
                play.Press("A");
                play.Press("A");
                play.Press("A");
                Assert.Equal(3, page());
                // Line breaks are flattened and the text is trimmed, because wrapping inserts
                // "\r\n" and a leading space.
                Assert.Equal(Data.tutorial_strings[3], play.Do(() => text.text.Replace("\r\n", " ").Trim()));
                // On the last page the button reads "start", and A there starts play.
                Assert.Equal("start", play.Do(() => button.text));
                Assert.True(play.Do(() => pages[3].visible));

                // Play starts once: presses during the slide-out neither start it again nor turn a page.
                int starts = 0;
                // Counts OnStart calls on the game's thread.
                play.Do(() => tutorial.OnStart += () => starts++);
                play.Press("A");
                Assert.Equal(GameState.Game, Get<GameState>(play.game, "state"));
                play.Press("A");
                play.Press("B");
                // The tutorial is still visible while it slides out, yet the extra presses leave
                // starts at 1 and keep the pages hidden.
                Assert.True(play.Do(() => tutorial.visible && starts == 1 && pages.All(p => !p.visible)));
                play.Until(() => !tutorial.visible);
                var ui = Get<UI>(play.game, "ui");
                var icons = Get<List<Sprite>>(ui, "icons");
                // Right after the tutorial has gone, the HUD icons are not shown yet. They appear
                // with the values a little later.
                Assert.False(play.Do(() => icons[0].visible));
                play.Until(() => icons.All(i => i.visible) && Get<List<Text>>(ui, "values").All(v => v.visible));
            }
        }

        [Fact]
        public void MoveAndLook_SticksAndDPadMoveCursorAndView()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                // The level lays out 100 ground sprites, whose names start with "g_".
                Assert.Equal(100, play.Do(() => play.Level.OfType<Sprite>().Count(s => s.texture.Name.StartsWith("Sprites/g_"))));
                Func<Vector2> offset = () => play.Do(() => Get<Vector2>(play.Level, "offset"));

                // Pushes the stick right and down, since its Y is up-positive. In 200 ms at up to
                // 600 px a second the cursor moves at most 120 px, so it stays away from the
                // border and the view doesn't scroll.
                play.Move(1, -1, 200);
                var cursor = play.Do(() => play.Cursor.position);
                Assert.True(cursor.X > 50 && cursor.Y > 50, cursor.ToString());
                Assert.Equal(Vector2.Zero, offset());

                // The right stick scrolls past 0.3 and not below it; the D-pad scrolls too.
                VirtualPad.Stick("Right", 0.2f, 0);
                // A push of 0.2 is below the scroll threshold, so the offset stays zero.
                play.Wait(200);
                Assert.Equal(Vector2.Zero, offset());
                // A full push to the right moves the offset's X below -20 and leaves Y at 0. The
                // stick is released before the offset is read.
                VirtualPad.Stick("Right", 1, 0);
                play.Wait(200);
                VirtualPad.Stick("Right", 0, 0);
                var scrolled = offset();
                Assert.True(scrolled.X < -20 && scrolled.Y == 0, scrolled.ToString());
                // Holding DPadUp for 200 ms raises the offset's Y above 20.
                play.Press("DPadUp", 200);
                Assert.True(offset().Y > 20);

                // Near the border the view follows the cursor.
                play.Move(1, 0, 1500);
                cursor = play.Do(() => play.Cursor.position);
                // The cursor's on-screen X, which is its position plus the offset, is pinned at
                // half the screen minus the border, to one decimal place.
                Assert.Equal(Data.half_screen_size.X - Data.screen_border.X, cursor.X + offset().X, 1);
            }
        }

        [Fact]
        public void Build_CatalogueScrollsPaysAndPlaces()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                var menu = play.Menu;
                var hotdog = Data.building_templates[0];
                var monument = Data.building_templates[21];
                // Money is one more than the hotdog's cost, so the hotdog can be paid and the
                // monument can't.
                float money = Game.Resources[0] = hotdog.cost[0] + 1;
                // A on a free spot shows the catalogue at once, but it takes input only after it
                // has slid in.
                play.Press("A");
                Assert.True(play.Do(() => menu.visible && !menu.active));
                play.Until(() => menu.active);
                Func<string> title = () => play.Do(() => Get<Text>(menu, "title").text);
                Assert.Equal(hotdog.name, title());

                // Scrolling wraps at both ends; the monument can't be paid, so A does nothing.
                play.Press("DPadLeft");
                // DPadLeft from template 0 goes to template 21, the monument.
                Assert.Equal(monument.name, title());
                // An unaffordable template shows its requirement sprite and keeps the build sprite
                // at its hide position.
                Assert.True(play.Do(() => Get<List<Sprite>>(menu, "req")[0].visible));
                Assert.Equal(Data.hide_positions["build"], play.Do(() => Get<Sprite>(menu, "build").position));
                play.Press("A");
                Assert.True(play.Do(() => menu.active));
                // DPadRight wraps back to the hotdog. The left stick scrolls too: right steps to
                // template 1, then left steps back to 0.
                play.Press("DPadRight");
                play.Wait(250);
                play.Move(1, 0, 100);
                Assert.Equal(Data.building_templates[1].name, title());
                play.Wait(250);
                play.Move(-1, 0, 100);
                Assert.Equal(hotdog.name, title());
                // Once the template can be paid, the build sprite moves to its shown position and
                // the cost text lists the price.
                Assert.Equal(Data.build_positions["build"], play.Do(() => Get<Sprite>(menu, "build").position));
                Assert.Contains("Requires:\r\n\r\n" + Extensions.FormatNumber(hotdog.cost[0], 0), play.Do(() => Get<Text>(menu, "cost").text));

                // Captured before buying, because buying changes the shared template.
                float cost = hotdog.cost[0], adoption = hotdog.produce[1];
                play.Press("A");
                // Buying takes the cost from money and adds the template's produce[1] to
                // Game.Resources[1]. All are compared to four decimal places.
                Assert.Equal(money - cost, Game.Resources[0], 4);
                Assert.Equal(adoption, Game.Resources[1], 4);
                // Each purchase multiplies the template's cost by 1.8 and its produce[1] by 0.8,
                // so a cost of 100 would become 180.
                Assert.Equal(cost * 1.8f, hotdog.cost[0], 4);
                Assert.Equal(adoption * 0.8f, hotdog.produce[1], 4);
                var building = Buildings(play).Single();
                // The building sits at the cursor's position rounded by Clamp.
                Assert.Equal(play.Do(() => play.Cursor.position.Clamp()), building.sprite.position);
                Assert.Equal("Sprites/b_hotdog", building.sprite.texture.Name);
                play.Until(() => !menu.visible);

                // B closes the catalogue without building.
                play.Move(1, 0, 200);
                play.OpenCatalogue();
                // B hides the catalogue and leaves the building count at one.
                play.Press("B");
                play.Until(() => !menu.visible);
                Assert.Single(Buildings(play));
            }
        }

        [Fact]
        public void BlockedSpot_RedRingAndCross()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                Game.Resources[0] = 1000;
                // After building, the cursor still rests on the building, so its spot is taken.
                play.BuildHere();
                // A green of 0 marks the cursor as blocked.
                Assert.Equal(0, play.Do(() => play.Cursor.color.G));

                var cross = Get<Sprite>(play.Level, "cross");
                // A on the blocked spot shows the cross instead of the catalogue.
                play.Press("A");
                Assert.True(play.Do(() => cross.visible && !play.Menu.visible));
                // The cross is still showing after 700 ms and must be gone within one second more.
                play.Wait(700);
                Assert.True(play.Do(() => cross.visible));
                play.Until(() => !cross.visible, 1);

                // Moving away for 200 ms brings the cursor's green back to 255.
                play.Move(1, 0, 200);
                Assert.Equal(255, play.Do(() => play.Cursor.color.G));
            }
        }

        [Fact]
        public void TownLife_GroundBetweenNeighboursAndWalkers()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                Game.Resources[0] = 1000;
                play.BuildHere();
                var first = Buildings(play).Single();
                // A lone building shows no ground, and no walkers exist yet.
                Assert.False(play.Do(() => first.ground.visible));
                Assert.Empty(play.Do(() => play.Level.OfType<Person>().ToList()));

                // In 120 ms the cursor moves at most 72 px. That places the second building within
                // the asserted distance range.
                play.Move(1, 0, 120);
                play.BuildHere();
                var second = Buildings(play)[1];
                float distance = Vector2.Distance(first.sprite.position, second.sprite.position);
                // Within that range both buildings show their ground and one walker appears.
                Assert.InRange(distance, Data.build_distance, Data.ground_distance);
                Assert.True(play.Do(() => first.ground.visible && second.ground.visible));
                Assert.StartsWith("Sprites/p_", first.ground.texture.Name);

                var walker = play.Do(() => play.Level.OfType<Person>().Single());
                Assert.StartsWith("Sprites/c_", walker.sprite.texture.Name);
                var from = play.Do(() => walker.sprite.position);
                // The walker changes position within 500 ms.
                play.Wait(500);
                Assert.NotEqual(from, play.Do(() => walker.sprite.position));
            }
        }

        [Fact]
        public void ProduceAndCollect_FlagShowsThenCursorCollects()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                Game.Resources[0] = 1000;
                play.BuildHere();
                var building = Buildings(play).Single();
                // Moves the cursor off the building so it doesn't collect while the flag fills.
                play.Move(-1, 0, 150);
                Assert.False(play.Do(() => building.flag.visible));
                Assert.Equal("Sprites/u_collect1", building.flag.texture.Name);

                // The flag turns white within six seconds. By then the hotdog holds between 0.234
                // and 0.3 of resource 0, and resource 2 has grown too.
                play.Until(() => building.flag.color == Color.White, 6);
                float gathered = play.Do(() => building.resources[0]);
                Assert.InRange(gathered, 0.06f * 3.9f, 0.06f * 5f);
                Assert.True(play.Do(() => building.resources[2] > 0 && building.resources[1] == 0));

                float before = Game.Resources[0];
                // Moving back over the building collects. Game money grows by at least the
                // gathered amount and the building's own store drops.
                play.Move(1, 0, 150);
                Assert.True(play.Do(() => Game.Resources[0] >= before + gathered && building.resources[0] < gathered));
                // The flag is placed at HUD display position 0, shifted by the view offset into
                // screen terms, and hides within two seconds.
                Assert.Equal(Data.GetDisplayPosition(0) - play.Do(() => Get<Vector2>(play.Level, "offset")), building.flag.position);
                play.Until(() => !building.flag.visible, 2);

                // Left alone, the flag turns red after 20 s.
                play.Move(-1, 0, 150);
                // Calls Update directly with the time values instead of waiting. flag_display
                // seconds leave the flag white, and the rest up to flag_red turns it red.
                play.Do(() => building.Update(Data.flag_display));
                Assert.Equal(Color.White, building.flag.color);
                play.Do(() => building.Update(Data.flag_red - Data.flag_display));
                Assert.Equal(Data.flag_red_color, building.flag.color);
            }
        }

        [Fact]
        public void Hud_ValuesEaseTowardResources()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                var values = Get<List<Text>>(Get<UI>(play.game, "ui"), "values");
                // Sets the resources on the game's thread, so the next frame sees them.
                play.Do(() => { Game.Resources[0] = 5000; Game.Resources[1] = 50; });
                // Right after the change, the HUD shows a value between the start money of 1.8 and
                // 4999. It eases toward 5000 rather than jumping there.
                float shown = play.Do(() => float.Parse(values[0].text, System.Globalization.NumberStyles.Number));
                Assert.InRange(shown, 1.8f, 4999);
                // In the end value 0 shows the plain "N" format, and value 1 shows the same format
                // with " %" added.
                play.Until(() => values[0].text == 5000f.ToString("N") && values[1].text == 50f.ToString("N") + " %");
            }
        }

        [Fact]
        public void About_OpensPausesGatheringAndBCloses()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                Game.Resources[0] = 1000;
                play.BuildHere();
                var building = Buildings(play).Single();
                var page = Get<Sprite>(play.About, "page");

                // Start during play opens About. Its page has slid in once lerp_position reaches
                // zero.
                play.Press("Start");
                Assert.True(play.Do(() => play.About.active));
                play.Until(() => Get<Vector2>(page, "lerp_position") == Vector2.Zero, 2);
                // While About is open, gathering pauses, so the building's store stays unchanged
                // for 300 ms.
                float gathered = play.Do(() => building.resources[0]);
                play.Wait(300);
                Assert.Equal(gathered, play.Do(() => building.resources[0]));

                // B closes About and gathering resumes. The page slides up past -500 within two
                // seconds.
                play.Press("B");
                Assert.False(play.Do(() => play.About.active));
                play.Wait(300);
                Assert.True(play.Do(() => building.resources[0]) > gathered);
                play.Until(() => Get<Vector2>(page, "lerp_position").Y < -500, 2);
            }
        }

        [Fact]
        public void About_StartAndACloseItWithoutReopeningOrBuilding()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                // The second Start closes About, and five more frames confirm it doesn't reopen.
                play.Press("Start");
                play.Press("Start");
                play.Frames(5);
                Assert.False(play.Do(() => play.About.active));

                play.Press("Start");
                Assert.True(play.Do(() => play.About.active));
                // A closes About without opening the catalogue.
                play.Press("A");
                play.Frames(5);
                Assert.False(play.Do(() => play.About.active || play.Menu.visible));
            }
        }

        [Fact]
        public void Monument_PlaysTheWinSongThenARandomOne()
        {
            using (var play = new Play())
            {
                play.IntoPlay();
                var monument = Data.building_templates[21];
                // Sets exactly the monument's money cost and 100 of resource 1 on the game's
                // thread.
                play.Do(() => { Game.Resources[0] = monument.cost[0]; Game.Resources[1] = 100; });
                play.OpenCatalogue();
                // DPadLeft wraps from the first template to the monument.
                play.Press("DPadLeft");
                play.Press("A");
                Assert.Equal("Sprites/b_satoshi", Buildings(play).Single().sprite.texture.Name);
                // Building the monument starts the song "km_hero_down". Within four seconds a song
                // whose name starts with "cz_" is playing.
                Assert.Equal("km_hero_down", play.Do(() => MediaPlayer.Queue.ActiveSong.Name));
                play.Until(() => MediaPlayer.Queue.ActiveSong.Name.StartsWith("cz_") && MediaPlayer.State == MediaState.Playing, 4);
            }
        }
    }
}

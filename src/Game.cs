using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BitcoinTycoon
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        #region variables

        /// <summary>
        /// The GameState values are ordered; "state &gt; GameState.Start" relies on Tutorial and
        /// Game coming after Start.
        /// </summary>
        private GameState state = GameState.Start;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        // input/sound/music are static values since they can be referenced internally without user calls
        public static Input Input = new Input();
        public static Sound Sound = new Sound();
        public static Music music = new Music();

        // layers either render a single group of sprites/text in batches or handle more complex
        // routines (level state, query input, etc)
        private Layer start = new Layer();
        private Tutorial tutorial = new Tutorial();
        private Level level = new Level();
        private UI ui = new UI();

        // game variables
        public static float[] Resources = new float[] { 1.8f, 0, 0, 0, 0 };

        #endregion

        #region initialize

        // setup monogame api

        public Game()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // set up screen size

            Data.SetScreenSize(1280, 720);

            // prefer the variable screen refresh rate since it can detect false frames, versus a fixed
            // refresh rate that can cause microstuttering for screens not using 60fps

            IsFixedTimeStep = false;
            // With a variable time step, dt follows real frame time and vsync sets the pace.
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferredBackBufferWidth = (int)Data.screen_size.X;
            graphics.PreferredBackBufferHeight = (int)Data.screen_size.Y;
            graphics.ApplyChanges();

            base.Initialize();
        }

        // load assets from the content manager

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Data and SpriteFactory must load first, since the layers below create sprites and
            // read fonts from them.
            Data.LoadContent(Content);
            SpriteFactory.LoadContent(Content);
            Sound.LoadContent(Content);
            music.LoadContent(Content);
            
            // load all internal layers

            tutorial.LoadContent();
            level.LoadContent();
            ui.LoadContent();

            // setup start screen elements

            Sprite title = SpriteFactory.Create("m_title");
            title.position = new Vector2(0, -140);
            start.Add(title);

            Sprite alpaca = SpriteFactory.Create("b_alpaca");
            Sprite grass = SpriteFactory.Create("p_country1");

            start.Add(grass);
            start.Add(alpaca);

            Text text = new Text("Press Start", new Vector2(0, 100), Data.Fonts.Small, TextAlign.Centre);
            start.Add(text);

            // pass input events to game state

            Input.OnStart = onStartPress;
            // Tutorial.OnStart is called without a null check, so it must be assigned before the
            // tutorial can finish.
            tutorial.OnStart = onGameStart;

            // reset music

            music.PlayRandom();
        }

        #endregion

        #region methods

        #region events

        // start: game state -> tutorial state

        private void onStartPress()
        {
            state = GameState.Tutorial;
            Sound.PlayPaper();
        }

        // tutorial end: game state -> actual play state

        private void onGameStart()
        {
            state = GameState.Game;
        }

        #endregion

        #region update

        protected override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // update tutorial buttons first

            if (state > GameState.Start && tutorial.visible)
            {
                // The tutorial runs before the level so its button presses are handled before the
                // layer hides and the level begins.
                tutorial.Update(dt);
            }

            // then update level scene and ui hud

            if (state == GameState.Game && !tutorial.visible)
            {
                level.Update(dt);
                ui.Update(dt);
            }

            // then internal input (retrieve virtual inputs from Input.OnStart event callback)

            Input.Update();

            base.Update(gameTime);
        }

        #endregion 

        #region draw

        // draw screen based on game state

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Data.background_color);

            if (state == GameState.Start)
            {
                start.Draw(spriteBatch);
            }
            else
            {
                // The level is drawn under the tutorial during the tutorial state as well, so the
                // tutorial appears over the world.
                level.Draw(spriteBatch);
                ui.Draw(spriteBatch);
            }

            if (state > GameState.Start && tutorial.visible)
            {
                tutorial.Draw(spriteBatch);
            }

            base.Draw(gameTime);
        }

        #endregion

        #endregion
    }
}

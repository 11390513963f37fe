using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BitcoinTycoon.Tests
{
    /// <summary>
    /// Runs the real game as Program does, on a thread of its own, with the gamepad stand-in
    /// plugged in, and lets a test act on it between frames.
    /// </summary>
    sealed class Play : IDisposable
    {
        class Driver : GameComponent
        {
            public readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
            public long frames;
            public Driver(Microsoft.Xna.Framework.Game game) : base(game) { }
            public override void Update(GameTime gameTime)
            {
                while (actions.TryDequeue(out var action)) action();
                Interlocked.Increment(ref frames);
            }
        }

        // MonoGame takes one thread for its UI thread, so every test's game runs on this one.
        static readonly BlockingCollection<Action> games = StartGameThread();

        public Game game;
        Driver driver;
        Exception error;
        readonly ManualResetEventSlim finished = new ManualResetEventSlim();

        public Play()
        {
            // A player's process runs one game; these statics start anew for each test's game.
            Game.Input = new Input();
            Game.music = new Music();
            Game.Resources = new float[] { 1.8f, 0, 0, 0, 0 };
            Field(typeof(MediaPlayer), "MediaStateChanged").SetValue(null, null);

            var ready = new ManualResetEventSlim();
            games.Add(() =>
            {
                try
                {
                    using (game = new Game())
                    {
                        driver = new Driver(game);
                        game.Components.Add(driver);
                        ready.Set();
                        game.Run();
                    }
                }
                catch (Exception e) { error = e; }
                // The ended game's GL context went with its window; the next game must not delete it.
                ((IList)Field(typeof(GraphicsDevice), "_disposeContexts").GetValue(null)).Clear();
                ready.Set();
                finished.Set();
            });
            ready.Wait();
            VirtualPad.Attach();
            Until(() => GamePad.GetCapabilities(PlayerIndex.One).IsConnected);
        }

        static BlockingCollection<Action> StartGameThread()
        {
            var queue = new BlockingCollection<Action>();
            new Thread(() =>
            {
                Field(typeof(GraphicsDevice).Assembly.GetType("Microsoft.Xna.Framework.Threading"), "_mainThreadId")
                    .SetValue(null, Environment.CurrentManagedThreadId);
                foreach (var run in queue.GetConsumingEnumerable()) run();
            }) { IsBackground = true }.Start();
            return queue;
        }

        static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (field != null) return field;
            }
            throw new MissingFieldException(name);
        }

        /// <summary>A field of the game's objects, public or not.</summary>
        public static T Get<T>(object o, string name) => (T)Field(o.GetType(), name).GetValue(o);

        public Level Level => Get<Level>(game, "level");
        public Build Menu => Get<Build>(Level, "menu");
        public About About => Get<About>(Level, "about");
        public Sprite Cursor => Get<Sprite>(Level, "cursor");

        /// <summary>Runs f on the game's thread between two frames.</summary>
        public T Do<T>(Func<T> f)
        {
            var done = new TaskCompletionSource<T>();
            driver.actions.Enqueue(() => { try { done.SetResult(f()); } catch (Exception e) { done.SetException(e); } });
            if (!done.Task.Wait(10000)) throw new TimeoutException("the game stopped: " + error);
            return done.Task.Result;
        }

        public void Do(Action f) => Do(() => { f(); return 0; });

        public void Frames(int n)
        {
            long end = Interlocked.Read(ref driver.frames) + n;
            while (Interlocked.Read(ref driver.frames) < end)
            {
                if (error != null) throw new Exception("the game failed", error);
                Thread.Sleep(1);
            }
        }

        public void Until(Func<bool> condition, double seconds = 5)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Do(condition))
                if (DateTime.Now > end) throw new TimeoutException("condition not met in " + seconds + " s");
        }

        /// <summary>
        /// Sleeps, then runs two frames: the one under way may have read the pad before the sleep,
        /// the next reads it after, so a stalled frame can't let a stick or button go unseen.
        /// </summary>
        public void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            Frames(2);
        }

        /// <summary>
        /// Holds a button for at least the given time, then until the game has acted on it: the frame
        /// under way may miss it, the next reads it at its end and the third acts. It then stays up
        /// for as many frames, so that the next press is seen as a new one.
        /// </summary>
        public void Press(string button, int milliseconds = 0)
        {
            VirtualPad.Set(button, true);
            Thread.Sleep(milliseconds);
            Frames(3);
            VirtualPad.Set(button, false);
            Frames(3);
        }

        /// <summary>Holds the left stick for a while; the cursor moves at up to 600 px a second.</summary>
        public void Move(float x, float y, int milliseconds)
        {
            VirtualPad.Stick("Left", x, y);
            Wait(milliseconds);
            VirtualPad.Stick("Left", 0, 0);
            Frames(2);
        }

        /// <summary>Start, then the four tutorial pages, until the HUD shows.</summary>
        public void IntoPlay()
        {
            Press("Start");
            var tutorial = Get<Tutorial>(game, "tutorial");
            Until(() => Get<Text>(tutorial, "button").visible);
            for (int i = 0; i < Data.tutorial_pages; i++) Press("A");
            var values = Get<System.Collections.Generic.List<Text>>(Get<UI>(game, "ui"), "values");
            Until(() => values[0].visible);
        }

        /// <summary>A on a free spot, until the catalogue takes input.</summary>
        public void OpenCatalogue()
        {
            Press("A");
            Until(() => Menu.active);
        }

        /// <summary>Builds the selected template at the cursor, until the catalogue has gone.</summary>
        public void BuildHere()
        {
            OpenCatalogue();
            Press("A");
            Until(() => !Menu.visible);
        }

        public void Dispose()
        {
            Do(() => game.Exit());
            finished.Wait();
            if (error != null) throw new Exception("the game failed", error);
        }
    }
}

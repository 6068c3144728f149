// Stand-in for XNA 3.1: Game, its service container and the fixed-step loop.
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        readonly System.Collections.Generic.Dictionary<Type, object> services = new System.Collections.Generic.Dictionary<Type, object>();

        /// <summary>
        /// A type added twice silently replaces the earlier provider in this stub, while XNA's
        /// container throws an ArgumentException for a type that is already registered.
        /// </summary>
        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type) { object o; return services.TryGetValue(type, out o) ? o : null; }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);

        readonly GameServiceContainer services = new GameServiceContainer();
        internal GraphicsDeviceManager graphicsManager;
        readonly Stopwatch realClock = new Stopwatch();
        TimeSpan lastReal;
        bool started, exitRequested;

        public GameServiceContainer Services { get { return services; } }

        public void Run()
        {
            InputLines.StartReader();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (!exitRequested)
            {
                Tick();
                next += Step;
                TimeSpan now = clock.Elapsed;
                if (next > now)
                    Thread.Sleep(next - now);
                else if (now - next > TimeSpan.FromMilliseconds(500))
                    next = now;
            }
            UnloadGraphicsContent(true);
        }

        /// <summary>One Update and Draw without waiting; the first call also starts the game.</summary>
        public void Tick()
        {
            if (!started)
            {
                started = true;
                if (graphicsManager != null)
                    graphicsManager.CreateDevice();
                realClock.Start();
                Initialize();
            }
            if (exitRequested)
                return;
            TimeSpan real = realClock.Elapsed;
            GameTime time = new GameTime(real - lastReal, Step);
            lastReal = real;
            Update(time);
            if (exitRequested)
                return;
            Draw(time);
            TextScreen.EndFrame();
        }

        public void Exit() { exitRequested = true; }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

        /// <summary>
        /// Does nothing in this stub, whereas XNA's Game releases its components and graphics
        /// device here.
        /// </summary>
        public void Dispose() { }
    }

    public class GameTime
    {
        internal GameTime(TimeSpan elapsedRealTime, TimeSpan elapsedGameTime)
        {
            ElapsedRealTime = elapsedRealTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice { get { return device; } }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        /// <summary>
        /// Only stored: nothing in this stub reads it, whereas XNA switches to full screen when the
        /// change is applied.
        /// </summary>
        public bool IsFullScreen { get; set; }

        internal void CreateDevice()
        {
            if (device == null)
                device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        public void ApplyChanges()
        {
            if (device == null)
                CreateDevice();
            else
                device.Reset(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}

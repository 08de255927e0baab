// Stand-in for XNA Framework 1.0's Game: no window and no clock. Each line of standard input is
// one frame of input (see Input.cs), run as Update then Draw with a fixed step of 1/60 s.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; private set; }
        internal GameTime(TimeSpan elapsedGameTime) { ElapsedGameTime = elapsedGameTime; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Always null; XNA's container returns the services registered in it, such as the graphics
        /// device manager.
        /// </summary>
        public object GetService(Type serviceType) { return null; }
    }

    public class GameWindow
    {
        /// <summary>
        /// Fixed at 800 by 600, as there is no window; XNA reports the window's real client area.
        /// </summary>
        public Rectangle ClientBounds { get { return new Rectangle(0, 0, 800, 600); } }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : Collection<GameComponent> { }

    public class GraphicsDeviceManager
    {
        public GraphicsDevice GraphicsDevice { get; private set; }
        public GraphicsDeviceManager(Game game) { game.graphicsDeviceManager = this; }
        internal void CreateDevice() { GraphicsDevice = new GraphicsDevice(); }
        public void ToggleFullScreen() { }
        public void ApplyChanges() { }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsDeviceManager;
        bool exiting;

        public GameServiceContainer Services { get; private set; }
        public GameWindow Window { get; private set; }
        public GameComponentCollection Components { get; private set; }

        public Game()
        {
            Services = new GameServiceContainer();
            Window = new GameWindow();
            Components = new GameComponentCollection();
        }

        public void Run()
        {
            graphicsDeviceManager.CreateDevice();
            Renderer.Device = graphicsDeviceManager.GraphicsDevice;
            StandardInput.Reset();
            Initialize();
            GameTime step = new GameTime(TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60));
            string line;
            for (int frame = 1; !exiting && (line = Console.In.ReadLine()) != null; frame++)
            {
                Renderer.Frame = frame;
                StandardInput.Read(line, frame);
                Update(step);
                if (!exiting) Draw(step);
            }
            UnloadGraphicsContent(true);
        }

        public void Exit()
        {
            Console.Out.WriteLine("exit");
            exiting = true;
        }

        /// <summary>
        /// Only loads graphics content; XNA's Initialize also initializes every component in
        /// Components.
        /// </summary>
        protected virtual void Initialize() { LoadGraphicsContent(true); }
        protected virtual void LoadGraphicsContent(bool loadAllContent) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }
        protected virtual void Draw(GameTime gameTime) { }

        protected virtual void Update(GameTime gameTime)
        {
            for (int i = 0; i < Components.Count; i++) Components[i].Update(gameTime);
        }

        public void Dispose() { }
    }
}

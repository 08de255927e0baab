using TerrainPrototype;

namespace TerrainPrototype
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game on exit releases its graphics device and loaded content.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}

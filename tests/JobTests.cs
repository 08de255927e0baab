using Xunit;
using static TerrainPrototype.Tests.GameRun;

namespace TerrainPrototype.Tests
{
    /// <summary>
    /// One test a job of the game, each run through Game1 on input lines and read from the trace.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartLoadsPlaysMusicAndDrawsTerrainAndSkyEachFrameUntilInputEnds()
        {
            string[] trace = Play("W", "W", "");

            Assert.Equal(1, trace.Count(line => line == "cue LoadScreen2 plays"));
            for (int frame = 1; frame <= 3; frame++)
            {
                string[] drawn = trace.Frame(frame);
                Assert.Single(drawn, line => line.Contains("viewport 0,0,800,600 effect Shaders/HeatShading technique Gooch primitives 7938"));
                Assert.Single(drawn, line => line.Contains("viewport 0,0,800,600 effect BasicEffect model _models/skySphere"));
            }
            Assert.Empty(trace.Frame(4));
            Assert.DoesNotContain("exit", trace);
        }
    }
}

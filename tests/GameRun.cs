using System.Globalization;
using System.Text.RegularExpressions;
using TerrainPrototype;
using Xunit;

// The game reads standard input and writes standard output, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TerrainPrototype.Tests
{
    /// <summary>
    /// Starts the game as Program does on input lines, and reads what it writes.
    /// </summary>
    static class GameRun
    {
        public static string[] Play(params string[] lines)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
            Console.SetOut(written);
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return written.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        public static string[] Repeat(string line, int count)
        {
            return Enumerable.Repeat(line, count).ToArray();
        }

        public static string[] Frame(this string[] trace, int frame)
        {
            return trace.Where(line => line.StartsWith("frame " + frame + " ")).ToArray();
        }

        /// <summary>The value of name=x,y,... on a line, or null where the line doesn't set it.</summary>
        public static float[] Value(this string line, string name)
        {
            Match value = Regex.Match(line, " " + name + "=(\\S+)");
            return value.Success ? value.Groups[1].Value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray() : null;
        }

        /// <summary>The value that the lines containing what set last, up to the end of frame.</summary>
        public static float[] Last(this string[] trace, string what, string name, int frame)
        {
            // The trace is in frame order, so one pass up to the end of frame is enough.
            float[] last = null;
            foreach (string line in trace.Where(l => l.StartsWith("frame ")))
            {
                if (int.Parse(line.Split(' ')[1]) > frame) break;
                if (line.Contains(what)) last = line.Value(name) ?? last;
            }
            return last;
        }

        /// <summary>Where player 1's eye is at the end of frame: the terrain effect's viewInverse.</summary>
        public static float[] Eye(this string[] trace, int frame)
        {
            return trace.Last("viewport 0,0,", "viewInverse", frame);
        }

        public static void Near(float[] expected, float[] actual, float tolerance = 0.01f)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
                Assert.True(Math.Abs(expected[i] - actual[i]) <= tolerance, "expected " + string.Join(",", expected) + " but was " + string.Join(",", actual));
        }
    }
}

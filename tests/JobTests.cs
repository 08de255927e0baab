/*
 * Each test runs Game1 through GameRun.Play on scripted input lines, one line per frame, and gets
 * back the whole trace. It then picks lines by frame number and by a fragment naming the viewport,
 * effect, technique or model, and reads numbers from their name=value fields. Positions are
 * compared with Near's tolerance, while counts, radii and vertex heights are compared exactly.
 */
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
            // Three input lines give three frames; the empty third line still counts as a frame.
            string[] trace = Play("W", "W", "");

            // The cue must play exactly once over the whole run, not once per frame.
            Assert.Equal(1, trace.Count(line => line == "cue LoadScreen2 plays"));
            for (int frame = 1; frame <= 3; frame++)
            {
                string[] drawn = trace.Frame(frame);
                // With one pad the single viewport covers the whole 800x600 window, and the
                // terrain is drawn in one call of 7938 primitives.
                Assert.Single(drawn, line => line.Contains("viewport 0,0,800,600 effect Shaders/HeatShading technique Gooch primitives 7938"));
                // The dome turns (its World changes each frame) in place at the map's centre.
                string sky = drawn.Single(line => line.Contains("viewport 0,0,800,600 effect BasicEffect model _models/skySphere"));
                Near(new[] { 256f, 0f, 256f }, sky.Value("World"));
            }
            // A fourth frame must not exist: the game stops when the input lines run out, and it
            // does not write "exit" as it does on a quit.
            Assert.Empty(trace.Frame(4));
            Assert.DoesNotContain("exit", trace);
        }
    
        static float[] Vertex(string[] trace, int frame, int index)
        {
            // Single fails if the frame has no line for that vertex index or more than one.
            return trace.Frame(frame).Single(line => line.Contains(" vertex " + index + " ")).Value("position");
        }

        [Fact]
        public void WalkStrafesAndWalksAlongTheViewOnTheFloorAndKeepsHeightOffTheMap()
        {
            // The input is 10 frames of A, then 10 of the left stick pushed forward, then 15 of S.
            string[] trace = Play(Repeat("pad1 A", 10).Concat(Repeat("pad1 pad1.LeftStick=0,1", 10)).Concat(Repeat("pad1 S", 15)).ToArray());

            // Each step moves 3 units: ten strafes give x 30, ten walks give z 30, and 15 steps
            // back give 30 - 45 = -15. Y stays at 40 even where z is off the map.
            Near(new[] { 30f, 40f, 0f }, trace.Eye(10));
            Near(new[] { 30f, 40f, 30f }, trace.Eye(20));
            Near(new[] { 30f, 40f, -15f }, trace.Eye(35));
        }

        [Fact]
        public void LookTurnsTheViewByMouseDragAndRightStickWithoutMovingTheEye()
        {
            // The pointer at the window's edge is put back at the centre, so only the drag from
            // the centre to 480 turns the view (0.1 radian), then the stick turns it 0.05 a frame.
            string[] trace = Play("pad1 mouse=100,300", "pad1 LeftButton mouse=0,300", "pad1 LeftButton", "pad1 LeftButton mouse=480,300",
                "pad1 pad1.RightStick=1,0", "pad1 pad1.RightStick=1,0", "pad1 W");

            // The six turning frames leave the eye where it began.
            Near(new[] { 0f, 40f, 0f }, trace.Eye(6));
            // The frame-7 step of 3 follows a view turned 0.1 + 2 × 0.05 = 0.2 radian, so x = -3
            // sin 0.2 and z = 3 cos 0.2.
            Near(new[] { -3 * (float)Math.Sin(0.2), 40f, 3 * (float)Math.Cos(0.2) }, trace.Eye(7));
        }

        [Fact]
        public void EarthModeRaisesAndLowersTheVertexTheViewMeetsAndNothingWhenLookingLevel()
        {
            // Looking down 0.8 radian from (3, 40, 0), the ray meets the ground near z 39: vertex 4.
            string[] trace = Play(new[] { "pad1 A Space", "pad1 mouse=400,100", "pad1 LeftButton mouse=400,580",
                "pad1 Space", "pad1 pad1.RightTrigger=1", "pad1 LeftShift", "pad1 pad1.LeftTrigger=0.5", "pad1" }.Concat(Repeat("pad1 W", 15)).ToArray());

            // Until the raise in frame 5, no vertex line appears, although Space and the mouse
            // look come earlier.
            for (int frame = 1; frame <= 4; frame++)
                Assert.DoesNotContain(trace.Frame(frame), line => line.Contains(" vertex "));
            // Over frames 5 to 8, vertex 4's height runs 5, 15, 10, 5 as the right trigger,
            // LeftShift, a half left trigger and an empty frame follow.
            Assert.Equal(new[] { 0f, 5f, 4f }, Vertex(trace, 5, 4));
            Assert.Equal(new[] { 0f, 15f, 4f }, Vertex(trace, 6, 4));
            Assert.Equal(new[] { 0f, 10f, 4f }, Vertex(trace, 7, 4));
            Assert.Equal(new[] { 0f, 5f, 4f }, Vertex(trace, 8, 4));
            // Walking up to that vertex, the eye climbs by half its rise of 5.
            Near(new[] { 3f, 42.5f, 31.352f }, trace.Eye(23));
        }
    
        [Fact]
        public void AirModeFliesUpAndDownLandsOnTheFloorAndEarthModePutsTheEyeBackOnIt()
        {
            string[] trace = Play("pad1 D4 Space", "pad1 pad1.RightTrigger=1", "pad1 LeftShift", "pad1 pad1.LeftTrigger=1",
                "pad1 LeftShift", "pad1 LeftShift", "pad1 pad1.Y Space", "pad1 D1");

            // Read frame by frame: Space and the right trigger lift 3 each, and LeftShift and the
            // left trigger drop 3. Frames 5 and 6 stay at 40 because the floor stops the fall, and
            // D1 in frame 8 sets the eye back on 40.
            float[] heights = { 43, 46, 43, 40, 40, 40, 43, 40 };
            for (int frame = 1; frame <= heights.Length; frame++)
                Assert.Equal(heights[frame - 1], trace.Eye(frame)[1], 3);
        }

        [Fact]
        public void BouldersFlyFromAheadOfTheEyeStopOnTheGroundAndAreDroppedAfterTheirRange()
        {
            // Thrown level from (30, 40, 0) in frame 11, then looking down in frame 184.
            string[] trace = Play(Repeat("pad1 A", 10).Concat(new[] { "pad1 Tab" }).Concat(Repeat("pad1", 170))
                .Concat(new[] { "pad1 mouse=400,100", "pad1 LeftButton mouse=400,580", "pad1 pad1.RightShoulder" }).Concat(Repeat("pad1", 15)).ToArray());
            // This fragment marks the boulder's draw lines in both runs.
            const string boulder = "technique FireBoulder model _models/boulder";

            // Walking forward from the first frame and throwing on the second, it still flies ahead.
            string[] walking = Play("pad1 W", "pad1 W Tab", "pad1", "pad1");
            // The first W has moved the eye 3 forward, so the frame-2 throw starts from a moving
            // eye.
            Near(new[] { 0f, 40f, 3f }, walking.Eye(1));
            Near(new[] { 0f, 40f, 22f }, walking.Last(boulder, "boulderPlayerPosition", 4));

            // Three frames after the throw, both runs put the boulder at z 22.
            Near(new[] { 30f, 40f, 10f }, trace.Last(boulder, "boulderPlayerPosition", 11));
            Near(new[] { 30f, 40f, 22f }, trace.Last(boulder, "boulderPlayerPosition", 14));
            // Frame 177 gives the last position written, at z 1000. The boulder is then absent for
            // frames 178 to 183, before the second throw.
            Near(new[] { 30f, 40f, 1000f }, trace.Last(boulder, "boulderPlayerPosition", 177));
            for (int frame = 178; frame <= 183; frame++)
                Assert.DoesNotContain(trace.Frame(frame), line => line.Contains(boulder));

            // Only the second boulder, thrown while looking down, reaches the ground, and only one
            // line in the run shows it stopped.
            string landed = trace.Single(line => line.Contains("boulderIsMoving=False"));
            float[] restsAt = landed.Value("boulderPlayerPosition");
            Assert.InRange(restsAt[1], -5f, 0f);
            // A stopped boulder keeps its position and is still drawn once, up to the run's last
            // frame, 199.
            Assert.Equal(restsAt, trace.Last(boulder, "boulderPlayerPosition", 199));
            Assert.Single(trace.Frame(199), line => line.Contains(boulder));
        }

        [Fact]
        public void GroundAndFireWavesRedrawTheTerrainWithARadiusGrowingEachFrameUntil500()
        {
            string[] trace = Play(new[] { "pad1 G pad1.B" }.Concat(Repeat("pad1", 505)).ToArray());

            foreach (string wave in new[] { "WaterWave", "FireWave" })
            {
                string radius = wave == "WaterWave" ? "waterWaveRadius" : "fireWaveRadius";
                // A step of 499 checks only frames 1 and 500, whose radii are 2 and 501 (frame +
                // 1).
                for (int frame = 1; frame <= 500; frame += 499)
                    Assert.Equal(new[] { frame + 1f }, trace.Frame(frame).Single(line => line.Contains("technique " + wave + " primitives 7938")).Value(radius));
                // In frame 501 the radius has been reset to 0, and from frame 502 the wave
                // technique is no longer drawn.
                Assert.Equal(new[] { 0f }, trace.Frame(501).Single(line => line.Contains("technique " + wave)).Value(radius));
                Assert.DoesNotContain(trace.Frame(502), line => line.Contains("technique " + wave));
            }
        }

        [Fact]
        public void SplitScreenGivesEachPadAViewportDrawingTheOtherPlayersAnimatedModels()
        {
            // The last empty line leaves no pad held, so frame 6 is drawn as one player again.
            string[] trace = Play("pad1 pad2", "pad1 pad2 pad2.LeftStick=0,1", "pad1 pad2 pad2.LeftStick=0,1", "pad1 pad2 pad3", "pad1 pad2 pad3 pad4", "");
            const string top = "viewport 0,0,800,300 ", bottom = "viewport 0,300,800,300 ";

            // With two pads the window splits into top and bottom halves of 800x300. Player 1's
            // top view draws player 2's body at z -128 and its head 20 units higher.
            Near(new[] { 0f, 40f, -128f }, trace.Last(top + "effect BasicEffect model _models/test mesh BodyMesh clip AnimationSet0", "World", 1));
            Near(new[] { 0f, 60f, -128f }, trace.Last(top + "effect BasicEffect model _models/crowHead mesh HeadMesh clip Talking", "World", 1));
            Near(new[] { 0f, 40f, 0f }, trace.Last(bottom + "effect BasicEffect model _models/test", "World", 1));
            // Pad 2 walks player 2 only.
            Near(new[] { 0f, 40f, -122f }, trace.Last(top + "effect BasicEffect model _models/test", "World", 3));
            Near(new[] { 0f, 40f, 0f }, trace.Eye(3));
            // The animation time of the drawn model grows from frame 1 to frame 3.
            Assert.True(trace.Last(top + "effect BasicEffect model _models/test", "time", 3)[0] > trace.Last(top + "effect BasicEffect model _models/test", "time", 1)[0]);

            Assert.Equal(new[] { "0,0,400,300", "400,0,400,300", "0,300,400,300" }, Viewports(trace, 4));
            Assert.Equal(new[] { "0,0,400,300", "400,0,400,300", "0,300,400,300", "400,300,400,300" }, Viewports(trace, 5));
            // The fourth quarter, pad 4's view, draws the other three players' models.
            Assert.Equal(3, trace.Frame(5).Count(line => line.Contains("viewport 400,300,400,300 effect BasicEffect model _models/test")));
            Assert.Equal(new[] { "0,0,800,600" }, Viewports(trace, 6));
            Assert.DoesNotContain(trace.Frame(6), line => line.Contains("model _models/test"));

            // A boulder 6 units to player 2's side is projected with the wide viewport's aspect.
            string[] thrown = Play("pad1 pad2 A", "pad1 pad2 A", "pad1 pad2 Tab");
            // The expected value is -6 / tan(π/8) scaled by 300/800, the aspect ratio of an
            // 800x300 viewport.
            Assert.Equal(-6 / Math.Tan(Math.PI / 8) * 300 / 800, thrown.Last(bottom + "effect Shaders/ConsolidatedShaders", "boulderxWorldViewProjection", 3)[0], 0.01);
        }

        static string[] Viewports(string[] trace, int frame)
        {
            // Field 3 of a "frame N viewport x,y,w,h" line is the rectangle, and each viewport
            // draws one Gooch terrain line.
            return trace.Frame(frame).Where(line => line.Contains("technique Gooch")).Select(line => line.Split(' ')[3]).ToArray();
        }

        [Fact]
        public void EscapeOrPadBackQuitsBeforeTheInputEnds()
        {
            foreach (string quit in new[] { "Escape", "pad1 pad1.Back" })
            {
                // The quit comes on frame 2's input line, so that frame is never drawn and "exit"
                // ends the trace.
                string[] trace = Play("", quit, "", "");

                Assert.Equal("exit", trace.Last());
                Assert.Empty(trace.Frame(2));
                Assert.Empty(trace.Frame(3));
            }
        }
    }
}

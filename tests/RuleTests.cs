/*
 * The tests check the rules directly on Terrain, Particle and Camera, and end-to-end through
 * GameRun.Play. The terrain test sets the private heightMap field by reflection and then calls
 * createTerrain by reflection, so that collision heights come from a known 4x4 image.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TerrainPrototype.GameObjects;
using Xunit;
using static TerrainPrototype.Tests.GameRun;

namespace TerrainPrototype.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: terrain collision heights, the boulder's ground test, and
    /// the first-person camera.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void CollisionHeightsBetweenHeightmapPixelsFollowTheMeshTrianglesWithNoStepAtTheirBorders()
        {
            // slope.png is 4x4, pixel (row i, column k) = 8*i + 16*k but (2, 3) = 80; rows run along X.
            Terrain terrain = new Terrain();
            typeof(Terrain).GetField("heightMap", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(terrain, new ContentManager(null).Load<Texture2D>("slope"));
            typeof(Terrain).GetMethod("createTerrain", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(terrain, new object[] { new GraphicsDeviceManager(new Game1()) });

            // 4 pixels at 8 collision cells each give 32, so cell index / 8 names the pixel.
            Assert.Equal(32, terrain.collisionMapSize);
            Assert.Equal(40f, terrain.collisionHeightData[8, 16]);   // at pixel (1, 2)
            Assert.Equal(44f, terrain.collisionHeightData[12, 16]);  // halfway to (2, 2) at 48
            Assert.Equal(48f, terrain.collisionHeightData[8, 20]);   // halfway to (1, 3) at 56
            Assert.Equal(52f, terrain.collisionHeightData[12, 18]);  // on triangle (1, 2), (2, 2), (2, 3)
            Assert.Equal(54f, terrain.collisionHeightData[10, 20]);  // on triangle (1, 2), (1, 3), (2, 3)
            // One cell short of the pixel-row border, the height is still rising toward it.
            Assert.Equal(63f, terrain.collisionHeightData[15, 20]);
            Assert.Equal(64f, terrain.collisionHeightData[16, 20]);  // halfway from (2, 2) to (2, 3): no step
            Assert.Equal(64f, terrain.collisionHeightData[28, 20]);  // last row: only the Z ramp
            Assert.Equal(72f, terrain.collisionHeightData[31, 31]);  // far corner: flat
        }

        [Fact]
        public void BoulderStopsOnTheGroundInsideTheGridButNotOverIndexZero()
        {
            // Heights of 8 stand in cells at index 2 and at index 0 of the first coordinate, both
            // at 5 along the second.
            float[,] ground = new float[8, 8];
            ground[2, 5] = 8;
            ground[0, 5] = 8;

            // Starting at y 30 over cell (2, 5), the particle comes down under its direction of
            // (0, 1, 0).
            Particle dropped = new Particle(new Vector3(2.5f, 30, 5.5f), new Vector3(0, 1, 0));
            Assert.True(dropped.Update(8, ground));
            Assert.True(dropped.Update(8, ground));
            Assert.True(dropped.isMoving);
            // After this third update the particle stands at height 8 and has stopped moving.
            Assert.True(dropped.Update(8, ground));  // y 8 meets the ground
            Assert.False(dropped.isMoving);
            // Update keeps returning true once stopped, and leaves the position unchanged.
            Assert.True(dropped.Update(8, ground));
            Assert.Equal(new Vector3(2.5f, 8, 5.5f), dropped.Position);
            Assert.Equal(new Vector3(0, -1, 0), dropped.MoveDirection);

            // Over index 0 the same height of 8 never stops the fall, and after ten updates y is
            // below 0.
            Particle overEdge = new Particle(new Vector3(0.5f, 30, 5.5f), new Vector3(0, 1, 0));
            for (int i = 0; i < 10; i++) Assert.True(overEdge.Update(8, ground));
            Assert.True(overEdge.isMoving);
            Assert.True(overEdge.Position.Y < 0);
        }

        [Fact]
        public void FirstPersonCameraTurnsItsReferenceAroundTheEyeAndMovesLevelWhenClamped()
        {
            float down = 0.5f;
            Camera clamped = new Camera(CAM_MODE.FIRST_PERSON, 0, 40, 0);
            clamped.setYClamp(true);
            Camera free = new Camera(CAM_MODE.FIRST_PERSON, 0, 40, 0);
            foreach (Camera camera in new[] { clamped, free })
            {
                // Pitching down by 0.5 turns the reference point, one unit from the eye, while the
                // eye stays put.
                camera.rotate(down, 0);
                Near(new[] { 0f, 40f, 0f }, Xyz(camera.CameraPosition));
                Near(new[] { 0f, 40 - (float)Math.Sin(down), (float)Math.Cos(down) }, Xyz(camera.ReferencePosition));
                // Move -3 steps the eye forward along the view.
                camera.move(-3);
            }

            // With the clamp the step keeps y at 40 and covers only 3 cos 0.5 in z. Without it,
            // the eye also drops 3 sin 0.5.
            Near(new[] { 0f, 40f, 3 * (float)Math.Cos(down) }, Xyz(clamped.CameraPosition));
            Near(new[] { 0f, 40 - 3 * (float)Math.Sin(down), 3 * (float)Math.Cos(down) }, Xyz(free.CameraPosition));
            Near(new[] { 0f, -(float)Math.Sin(down), (float)Math.Cos(down) }, Xyz(clamped.ReferencePosition - clamped.CameraPosition));

            // Sideways, the strafe moves +3 along x.
            clamped.move(3, 0);  // strafe: eye and reference shift together
            Near(new[] { 3f, 40f, 3 * (float)Math.Cos(down) }, Xyz(clamped.CameraPosition));
            Near(new[] { 0f, -(float)Math.Sin(down), (float)Math.Cos(down) }, Xyz(clamped.ReferencePosition - clamped.CameraPosition));
        }

        [Fact]
        public void RaisingGroundWhileTheViewRunsOffTheFarEdgeRaisesNothingAndTheGameRuns()
        {
            // From (30, 40, 450) looking along +Z, the march reaches z 512, the map's size.
            string[] trace = Play(Repeat("A", 10).Concat(Repeat("W", 150)).Concat(new[] { "Space", "" }).ToArray());

            // 10 strafes and 150 steps of 3 put the eye at (30, 40, 450).
            Near(new[] { 30f, 40f, 450f }, trace.Eye(160));
            // Frame 162 must still be drawn, which shows the game kept running after the frame-161
            // raise.
            Assert.NotEmpty(trace.Frame(162));
            Assert.DoesNotContain(trace, line => line.Contains(" vertex "));
        }

        [Fact]
        public void PadRumblesWhileItsTriggerRaisesGroundAndStopsTheFrameAfterRelease()
        {
            string[] trace = Play("pad1 pad1.RightTrigger=1", "pad1 pad1.RightTrigger=1", "pad1 pad1.RightTrigger=1", "pad1");

            // The vibration must be 0,1 in each frame the right trigger is held, and 0,0 in frame
            // 4 once it is released.
            for (int frame = 1; frame <= 4; frame++)
                Assert.Equal(frame < 4 ? "pad 1 vibration 0,1" : "pad 1 vibration 0,0",
                    trace.Frame(frame).Last(line => line.Contains(" vibration ")).Substring(("frame " + frame + " ").Length));
        }

        /// <summary>
        /// Copies the components so that Near can compare Vector3 values as arrays.
        /// </summary>
        static float[] Xyz(Vector3 v)
        {
            return new[] { v.X, v.Y, v.Z };
        }
    }
}

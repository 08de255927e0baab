using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TerrainPrototype.Physics;


namespace TerrainPrototype.GameObjects {

    /// <summary>
    /// A GameObject drawn at its camera's position and turned to face where the camera's N points.
    /// </summary>
    class PlayerCharacter : GameObject {

        private float ang_x, ang_y, cam_y; // camera rotate angle in x, y direction and camera position moving distance in y direction
        public PlayerIndex playerControllerIndex;

        private PlayerMass mass = new PlayerMass();

        /* *************   Constructor ******************* */

        public PlayerCharacter(int numberOfTextures) {

            // instantiate array of textures for our model
            texture = new Texture2D[numberOfTextures];

            // camera variables set to zero at game start
            cam_y = ang_y = ang_x = 0;

        }

        /*  *********** Simulate key-press movement events ********** */


        void lookUp() { ang_x -= 2; }
        /// <summary>
        /// Angles change by 2 per call; moveForward and the others feed them straight into Math.Sin
        /// and Math.Cos, which take radians.
        /// </summary>
        void lookDown() { ang_x += 2; }
        void lookRight() { ang_y += 2; }
        void lookLeft() { ang_y -= 2; }
        void moveUp() { cam_y--; }
        void moveDown() { cam_y++; }
        void moveForward() {
            // Forward is (-sin ang_y, sin ang_x, cos ang_y); with ang_x = ang_y = 0 one call moves
            // +1 along Z.
            this.mass.currLocation.X -= (float)Math.Sin(ang_y);
            this.mass.currLocation.Y += (float)Math.Sin(ang_x);
            this.mass.currLocation.Z += (float)Math.Cos(ang_y);
        }
        void moveBackward() {
            this.mass.currLocation.X += (float)Math.Sin(ang_y);
            this.mass.currLocation.Y -= (float)Math.Sin(ang_x);
            this.mass.currLocation.Z -= (float)Math.Cos(ang_y);
        }
        void moveLeft() {
            this.mass.currLocation.X -= (float)Math.Cos(ang_y);
            this.mass.currLocation.Y += (float)Math.Sin(ang_x);
            this.mass.currLocation.Z -= (float)Math.Sin(ang_y);
        }
        void moveRight() {
            this.mass.currLocation.X += (float)Math.Cos(ang_y);
            this.mass.currLocation.Y += (float)Math.Sin(ang_x);
            this.mass.currLocation.Z += (float)Math.Sin(ang_y);
        }
        // Draws the player character at the camera's position and orientation.
        public void Draw(int playerIndex, Matrix matView, Matrix matProjection) {
            // Scale, then rotate, then translate: the model turns about its own origin before
            // being placed at the camera.
            matrix = Matrix.CreateScale(this.scale)
                * Matrix.CreateRotationX((float)camera.N.azim) * Matrix.CreateRotationY((float)(camera.N.colat + Math.PI))
                * Matrix.CreateTranslation(camera.CameraPosition);
            // Here's where all the matrix stuff happens!
            foreach (ModelMesh mesh in this.model.Meshes) {
                foreach (BasicEffect effect in mesh.Effects) {
                    effect.EnableDefaultLighting();
                    // Player indices other than 0 and 1 keep whatever ambient colour the effect
                    // already had.
                    switch (playerIndex) {
                        case 0:  // player 0 gets a red hue
                            effect.AmbientLightColor = new Vector3(0.5f, 0f, 0f);
                            break;
                        case 1: // player 1 gets a blue hue
                            effect.AmbientLightColor = new Vector3(0f, 0f, 0.5f);
                            break;
                    }
                    // The view and projection matrices get passed into the effect (shader), along with our current composite transformation
                    //   matrix.
                    effect.View = matView;
                    effect.Projection = matProjection;
                    effect.World = matrix;
                }
                mesh.Draw();
            }
            base.Draw(matView, matProjection);
        } // Draw()


    }
}

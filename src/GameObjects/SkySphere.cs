using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GameObjects
{
    /// <summary>
    /// Draws its model around the scene with a fixed white ambient light, so the sky looks the same
    /// whatever the scene lighting.
    /// </summary>
    class SkySphere : GameObject
    {
        public SkySphere(){}
        public SkySphere(int numberOfTextures)
        {
            texture = new Texture2D[numberOfTextures];
        }

        public override void Draw(Matrix matView, Matrix matProjection)
        {
            // Translation is applied before the Y rotation, so a non-zero position makes the dome
            // orbit the origin as rotation.Y changes rather than spin in place.
            matrix = Matrix.CreateScale(scale) * Matrix.CreateTranslation(position) * Matrix.CreateRotationY(rotation.Y);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.AmbientLightColor = new Vector3(1, 1, 1);
                    effect.View = matView;
                    effect.Projection = matProjection;
                    effect.World = matrix;
                }
                mesh.Draw();
            }
        }
    }
}

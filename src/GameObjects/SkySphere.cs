/*
 * Draws a sky dome model at its GameObject scale, Y rotation and position, with full-white ambient
 * light on every mesh effect. The camera's view and projection matrices are passed into each
 * effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GameObjects
{
    class SkySphere : GameObject
    {
        public SkySphere(){}
        /// <summary>
        /// This allocates a texture array of the given length, but Draw does not put these textures
        /// on the effects.
        /// </summary>
        public SkySphere(int numberOfTextures)
        {
            texture = new Texture2D[numberOfTextures];
        }

        public override void Draw(Matrix matView, Matrix matProjection)
        {
            // Translation is applied after the Y rotation, so the dome spins in place about its
            // position as rotation.Y changes.
            matrix = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateTranslation(position);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a mesh with any other effect
                // type throws InvalidCastException.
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

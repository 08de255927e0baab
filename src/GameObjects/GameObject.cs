/*
 * Base type for scene objects, holding a model, effect, textures, animator, transform values, a
 * camera and an elemental mode as public fields that callers set directly. Draw and Update are
 * virtual no-ops for subclasses to override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Animation;

namespace TerrainPrototype.GameObjects
{
    internal class GameObject
    {
        public bool isFlying = false;
        public Model model;
        public Effect effect;
        public Matrix matrix;
        public Texture2D[] texture;

        public ModelAnimator animator;
        public Vector3 position;
        public Vector3 rotation;
        public float scale = 1;

        public Camera camera = new Camera();
        public ElementalMode currentElement = ElementalMode.EARTH_MODE;

        public GameObject()
        {

        }
        
        /// <summary>
        /// The array is sized but every slot starts null. A count of zero gives an empty array, and
        /// a negative count throws.
        /// </summary>
        public GameObject(int numberOfTextures)
        {
            texture = new Texture2D[numberOfTextures];
        }

        public virtual void Draw(Matrix matView, Matrix matProjection)
        {

        }

        public virtual void Update()
        {

        }

    }
}

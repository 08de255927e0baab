using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GameObjects
{
    /// <summary>
    /// The numeric order of these values indexes the texture array in Draw, so reordering them
    /// changes which texture each element shows.
    /// </summary>
    enum ElementalMode { EARTH_MODE, FIRE_MODE, WATER_MODE, AIR_MODE }//Type of element
    enum MOVABLE_STATE { REST, HORIZONTAL, VERTICAL }//whether the platform is at rest or being moved

    class ElementalPlatform : GameObject//set up basically the same as the crates just with a different texture
    {
        #region public member variables
        public int pair { get; set; }
        public ElementalMode element { get; set; }//element of the platform, also selects its texture
        /// <summary>
        /// Selects the extra rotation applied in Draw; REST adds none.
        /// </summary>
        public MOVABLE_STATE movState { get; set; }//determines if the platform is not currently being moved, moving horizontally, or vertically
        public bool inverted { get; set; }//determins if the platform is right side up or upside down
        public Vector3 direction;//direction the platform is being pushed or pulled in
        public Vector3 initPosition;//position the platform started at
        #endregion

        #region
        public ElementalPlatform()//Default constructor
        {
            movState = MOVABLE_STATE.REST;
        }

        public ElementalPlatform(int numberOfTextures)//constructor that initializes the texture array
        {
            movState = MOVABLE_STATE.REST;
            texture = new Texture2D[numberOfTextures];
            // Without an element argument the platform defaults to water.
            element = ElementalMode.WATER_MODE;
        }

        public ElementalPlatform(int numberOfTextures, ElementalMode type)//constructor that initializes the texture array
        {
            movState = MOVABLE_STATE.REST;
            texture = new Texture2D[numberOfTextures];
            element = type;
        }

        /// <summary>
        /// Chained constructors run the texture and element setup first, then set the pair ID and
        /// position.
        /// </summary>
        public ElementalPlatform(int numberOfTextures, ElementalMode type, int pairID) : this(numberOfTextures, type)//constructor that initializes the texture array
        {
            pair = pairID;
        }

        public ElementalPlatform(int numberOfTextures, ElementalMode type, int pairID, Vector3 position) : this(numberOfTextures, type, pairID)//constructor that initializes the texture array
        {
            this.position = position;
        }

        /// <summary>
        /// Sets both the current and the initial position, unlike assigning position alone.
        /// </summary>
        public void initialPosition(Vector3 pose)
        {
            position = pose;
            initPosition = pose;
        }

        public override void Draw(Matrix matView, Matrix matProjection)//draws the platform adding different rotations for push and pull state
        {
            // Set up the world matrix that orients the model in space. 
            matrix = Matrix.CreateScale(scale);
            switch (movState)
            {
                case MOVABLE_STATE.HORIZONTAL: //sets the platform to a vertical rotation for use when the player pushes or pulls it
                    // Only forward or backward movement turns the model 90 degrees about Y;
                    // sideways movement keeps it unrotated.
                    if (this.direction == Vector3.Forward || this.direction == Vector3.Backward)
                        matrix *= Matrix.CreateRotationY(MathHelper.ToRadians(90.0f));
                    break;
                case MOVABLE_STATE.VERTICAL: //sets the platform to a horizontal rotation for use when the player lifts or drops it
                    // A look-at matrix pointing straight down from the origin reorients the model
                    // with no translation, so only the later translation places it.
                    matrix *= Matrix.CreateLookAt(Vector3.Zero, new Vector3(0, -1, 0), Vector3.Backward);
                    break;
                default:
                    break;
            }
            
            // Translation comes last so scale and rotation happen about the model's own origin.
            matrix *= Matrix.CreateTranslation(position);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Place the active texture in the shader
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // The texture array needs at least four entries, one per element, or this
                    // throws IndexOutOfRangeException.
                    effect.Texture = texture[(int)this.element];

                    effect.View = matView;
                    effect.Projection = matProjection;
                    effect.World = matrix;
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}

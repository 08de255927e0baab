/*
 * Stores a camera's view and projection matrices, position, rotation and a reference point, plus a
 * mode tag. The constructors and set methods overwrite these fields directly. Only the
 * five-argument setModelView and setThirdPerson build the view matrix themselves, with
 * CreateLookAt and +Y as up; the other methods keep whatever view matrix the caller passes. The
 * four-argument constructor, setFirstPerson and setThirdPerson treat rot as degrees and convert it
 * to radians, while both setModelView overloads store rot unchanged. Update has no body, so the
 * camera changes only through these calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// These are the values camMode can hold; none of the shown constructors or set methods change
/// camMode.
/// </summary>
enum CAM_MODE { FIRST_PERSON, THIRD_PERSON, MODEL_VIEW, NONE }

namespace TerrainPrototype.GPU_API
{
    class Camera
    {
        #region public member variables
        public Matrix viewMatrix { get; set; }//view matrix
        public Matrix projectionMatrix { get; set; }//projection matrix
        public Vector3 position { get; set; }//current position of the camera
        /// <summary>
        /// Units depend on the setter: it holds radians when the value came through a
        /// degree-converting method, and raw values from setModelView.
        /// </summary>
        public Vector3 rotation { get; set; }//the direction vector the camera is rotated to
        /// <summary>
        /// This is the look-at target for the five-argument setModelView and for setThirdPerson.
        /// </summary>
        public Vector3 reference { get; set; }//the reference point the camera should follow

        Matrix rotationMatrix;//the matrix that will rotate the camera
        public CAM_MODE camMode = CAM_MODE.MODEL_VIEW;//controls what camera the user is using
        
        #endregion//public member variables

        #region
        public Camera()//default constructor
        {
            this.viewMatrix = Matrix.Identity;
            this.projectionMatrix = Matrix.Identity;
            this.position = Vector3.Zero;
            this.rotation = Vector3.Zero;
            this.reference = Vector3.Zero;
            this.rotationMatrix = Matrix.Identity;
        }

        public Camera(Matrix v, Matrix p, Vector3 pos)//parametized contructor
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            this.rotation = Vector3.Zero;
            // The reference point sits one unit along +Z from pos, so pos (0,5,0) gives (0,5,1);
            // the view matrix v is kept as passed, not rebuilt from this point.
            this.reference = new Vector3(pos.X, pos.Y, pos.Z + 1);
            this.rotationMatrix = Matrix.Identity;
        }

        /// <summary>
        /// This overload does not set reference, so it keeps the Vector3 default of zero.
        /// </summary>
        public Camera(Matrix v, Matrix p, Vector3 pos, Vector3 rot)//parametized contructor
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            // Each component is converted from degrees to radians, so 90 becomes about 1.5708.
            this.rotation = new Vector3(MathHelper.ToRadians(rot.X),
                                   MathHelper.ToRadians(rot.Y),
                                   MathHelper.ToRadians(rot.Z));
            this.rotationMatrix = Matrix.Identity;
        }
        
        #endregion

        public void Update(GameTime gameTime)
        {
           
        }

        public void setModelView(Matrix v, Matrix p, Vector3 pos, Vector3 rot)
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            this.rotation = rot;
            this.rotationMatrix = Matrix.Identity;
        }

        public void setModelView(Matrix v, Matrix p, Vector3 pos, Vector3 rot, Vector3 target)
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            this.rotation = rot;
            this.rotationMatrix = Matrix.Identity;
            this.reference = target;
            // The view matrix is rebuilt here, replacing the v assigned above, so the caller's
            // view matrix is discarded.
            this.viewMatrix = Matrix.CreateLookAt(position, this.reference, new Vector3(0.0f, 1.0f, 0.0f));
        }

        public void setFirstPerson(Matrix v, Matrix p, Vector3 pos, Vector3 rot)
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            this.rotation = new Vector3(MathHelper.ToRadians(rot.X),
                                   MathHelper.ToRadians(rot.Y),
                                   MathHelper.ToRadians(rot.Z));
            this.rotationMatrix = Matrix.Identity;
        }

        public void setThirdPerson(Matrix v, Matrix p, Vector3 pos, Vector3 rot)
        {
            this.viewMatrix = v;
            this.projectionMatrix = p;
            this.position = pos;
            // The unconverted rot is taken as a world-space target, while rotation below gets the
            // same vector read as degrees; rot (10,0,0) gives reference (10,0,0) and rotation
            // about (0.1745,0,0).
            this.reference = rot;
            this.rotation = new Vector3(MathHelper.ToRadians(rot.X),
                                   MathHelper.ToRadians(rot.Y),
                                   MathHelper.ToRadians(rot.Z));
            // Looks from pos toward the reference point rot.
            viewMatrix = Matrix.CreateLookAt(pos, reference, new Vector3(0.0f, 1.0f, 0.0f));
        }
    }
}

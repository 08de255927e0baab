using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace TerrainPrototype {
    /// <summary>
    /// Holds a position, a reference point and three direction vectors; rotate and move keep
    /// position and reference point N apart.
    /// </summary>
    class Camera {
        #region INSTANCE VARIABLES
        public bool yClamp; // TRUE: camera's height can not be changed in response to mouse movements
        public CAM_MODE mode; // camera mode
        public mVector U = new mVector(); // 3rd person: U points out from  viewer's right shoulder
        public mVector V = new mVector(); // 3rd person: V points out from  viewer's top of head,
        //  1st person: V points straight up
        public mVector N = new mVector(); // 3rd person: N points from viewer's eyes into scene via direct line,
        //  1st person: N points from reference point to camera, so the view runs along -N
        public Vector3 CameraPosition = new Vector3(0, 0, 0); // location of camera  
        public Vector3 ReferencePosition = new Vector3(0, 0, 0); // 1st person: N = vector from reference pt. to camera
        #endregion

        #region INITIALIZATION
        public Camera() {
            mode = CAM_MODE.NONE;
        }
        public void Copy(Camera copyFrom) {
            yClamp = copyFrom.yClamp; // true only if camera lookAt is prevented from rotating in y direction
            mode = copyFrom.mode; // 3rd person? 1st person? no mode?
            // move direction vectors to new location
            U.copy(copyFrom.U);
            V.copy(copyFrom.V);
            N.copy(copyFrom.N);
            // move reference vectors to new location
            CameraPosition = copyFrom.CameraPosition;
            ReferencePosition = copyFrom.ReferencePosition;
        }
        public Camera(CAM_MODE m, float x, float y, float z) {
            init(m, x, y, z);
        }
        public void init(CAM_MODE m, float x, float y, float z) {
            mode = m;
            yClamp = false;

            // initialize N, V, U vectors - remember all such are angle notation vectors!
            U.setA(Math.PI / 2, Math.PI, 1); // angle representation
            V.setA(0, Math.PI / 2, 1); // angle representation
            N.setA(0, Math.PI, 1); // angle representation

            // set up starting camera position vectors
            position(x, y, z);
            // The reference point starts one unit along +Z, so N begins one unit long, as (0, 0, -1)
            // in first person (matching its angles) and (0, 0, 1) otherwise, not as a zero vector.
            setReferencePoint(x, y, z + 1);
        }
        public void setYClamp(bool yclamp) {
            yClamp = yclamp;
        }

        public void position(float x, float y, float z) {
            CameraPosition = new Vector3(x, y, z);
        }

        public void setReferencePoint(float x, float y, float z) {
            ReferencePosition = new Vector3(x, y, z);
            // N is recomputed from the current CameraPosition, so call position before
            // setReferencePoint or N points from the old spot. In first person it points back at
            // the camera, as rotate places the reference point at CameraPosition - N.
            this.N.vector = mode == CAM_MODE.FIRST_PERSON ? this.CameraPosition - ReferencePosition : ReferencePosition - this.CameraPosition;
        }
        /// <summary>
        /// V is turned only by phiY, so horizontal turns leave the up vector alone.
        /// </summary>
        public void rotate(float phiX, float phiY) {
            U.rotate(phiX, phiY);
            V.rotate(0, phiY);
            N.rotate(phiX, phiY);
            switch (this.mode) {
                // First person moves the reference point around a fixed camera; every other mode
                // moves the camera around a fixed reference point.
                case CAM_MODE.FIRST_PERSON: ReferencePosition = CameraPosition - N.vector; break;
                default: CameraPosition = ReferencePosition - N.vector; break;
            }
        }
        public void move(float dir) {
            // N is normalized first so dir is a distance in world units, not a multiple of the
            // camera-to-reference length.
            this.N.normalize();
            var myY = this.CameraPosition.Y;
            this.CameraPosition = this.CameraPosition + dir * N.vector;
            // With yClamp the height saved before the step is put back, so forward motion stays
            // level.
            if (yClamp) this.CameraPosition.Y = myY;
            switch (this.mode) {
                case CAM_MODE.FIRST_PERSON: this.setReferencePoint(ReferencePosition.X + dir * N.vector.X,
                yClamp ? ReferencePosition.Y : ReferencePosition.Y + dir * N.vector.Y,
                    ReferencePosition.Z + dir * N.vector.Z); break;
                // Outside first person the reference point stays put and only N is recomputed
                // toward it from the moved camera.
                default: this.setReferencePoint(ReferencePosition.X, ReferencePosition.Y, ReferencePosition.Z); break;
            }
        }
        public void move(float xd, float yd) {
            // Camera and reference point shift by the same offset, so N and the view direction do
            // not change.
            CameraPosition = CameraPosition + U.vector * yd + V.vector * xd;
            ReferencePosition = ReferencePosition + U.vector * yd + V.vector * xd;
        }
        public void changeY(float newY) {
            this.CameraPosition.Y += newY;
            this.ReferencePosition.Y += newY;
        }
        #endregion
    }
}

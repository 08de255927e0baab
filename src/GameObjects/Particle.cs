/*
 * A boulder projectile that starts ten units along -nVector from the camera and flies in that
 * direction. Each Update moves it a fixed step. Update returns false once the travelled distance
 * reaches the limit, so the owner can drop it. It stops moving when it reaches or falls below the
 * height-map sample beneath it. ReturnMatrix builds its world transform from scale, rotations
 * given in degrees, and position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GameObjects
{
    class Particle : GameObject
    {
        public Vector3 Position;
        private BoundingSphere boundSphere;
        private Vector3 OriginalPosition;
        private float RotationX = 0.0f;
        private float RotationY = 0.0f;
        private float RotationZ = 0.0f;
        private float ScaleFactor = 3.0f;
        public Vector3 MoveDirection;
        private float moveTime = 0.0f;
        public bool isMoving;
        public Particle(Vector3 cameraPosition, Vector3 nVector)
        {
            // nVector is not normalized here, so the offset scales with its length. With camera
            // (0,0,0) and nVector (0,0,1) the start is (0,0,-10).
            Position = cameraPosition + (-nVector * 10.0f);
            RotationY = 0.0f;
            boundSphere = new BoundingSphere(Position, 1.0f);
            OriginalPosition = Position;
            MoveDirection = -nVector;
            MoveDirection.Normalize();
            moveTime = 0.0f;
            isMoving = true;
        }

        public bool Update(int collisionMapSize, float[,] collisionHeightData)
        {
            if (isMoving)
            {
                // Position is recomputed from the start point rather than accumulated. Because
                // this runs before moveTime grows, the first call leaves the boulder at its start.
                Position = OriginalPosition + moveTime * MoveDirection;
                moveTime += 6.0f;
                // After call k, moveTime is 6k, so call 167 reaches 1002 and returns false.
                if (moveTime >= 1000.0f)
                {
                    isMoving = false;
                    return false;
                }
                boundSphere.Center = Position;
                int indexX = (int)Position.X;
                int indexZ = (int)Position.Z;
                // Casting truncates toward zero, and index 0 is excluded. Positions outside the
                // map skip the ground test and keep flying.
                if (indexX > 0 && indexX < collisionMapSize && indexZ > 0 && indexZ < collisionMapSize)
                {
                    if (Position.Y <= collisionHeightData[indexX, indexZ])
                    {
                        isMoving = false;
                        // Once landed, isMoving is false, so later Update calls return true and
                        // the boulder stays in the list. Its direction is pointed straight down.
                        MoveDirection.X = 0.0f;
                        MoveDirection.Z = 0.0f;
                        MoveDirection.Y = -1.0f;
                    }
                }
            }
            return true;
        }

        public Matrix ReturnMatrix()
        {
            return Matrix.CreateScale(ScaleFactor) * Matrix.CreateRotationX((float)(RotationX * Math.PI) / 180.0f) * Matrix.CreateRotationY((float)(RotationY * Math.PI) / 180.0f) * Matrix.CreateRotationZ((float)(RotationZ * Math.PI) / 180.0f) * Matrix.CreateTranslation(Position);
        }
    }
}

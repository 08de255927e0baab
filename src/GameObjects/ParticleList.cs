/*
 * Owns the live boulders, which all share one model whose mesh parts are switched to the
 * consolidated shader in Initialize. AddBoulder spawns a Particle from the camera. Update advances
 * each boulder and removes those whose Update returns false. Draw sets per-boulder shader
 * parameters and draws each one with the FireBoulder technique. Initialize must run first because
 * it creates the list. matView and matProjection are public and need to be set before Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GameObjects
{
    class ParticleList
    {
        Model boulderModel;
        Effect consolidatedShader;
        List<Particle> boulderList;
        public bool isOnFire = true;
        public Matrix matProjection, matView;
        Texture2D fireMap;
        /// <summary>
        /// Kept equal to boulderList.Count: adding increments it and removal in Update decrements
        /// it.
        /// </summary>
        int boulderCount;
        public float boulderFireWaveRadius = 0.0f;
        /// <summary>
        /// A fixed seed makes the sequence of flame radii the same on every run.
        /// </summary>
        Random randomFlame = new Random(3);
        
        public void Initialize(ContentManager content)
        {
            boulderModel = content.Load<Model>("_models/boulder");
            boulderList = new List<Particle>();
            boulderCount = 0;
            fireMap = content.Load<Texture2D>("_textures/Flame");
            
            consolidatedShader = content.Load<Effect>("Shaders/ConsolidatedShaders");
            foreach (ModelMesh mesh in boulderModel.Meshes)
            {
                for (int i = 0; i < mesh.MeshParts.Count; i++)
                {
                    // Every mesh part gets the same shader instance, so parameters set once apply
                    // to the whole model.
                    mesh.MeshParts[i].Effect = consolidatedShader;
                }
            }
        }

        public void AddBoulder(Vector3 cameraPosition, Vector3 nVector)
        {
            boulderList.Add(new Particle(cameraPosition, nVector));
            boulderCount++;
        }

        /// <summary>
        /// collisionMapSize and collisionHeightData are passed straight to each boulder's ground test.
        /// </summary>
        public void Update(int collisionMapSize, float[,] collisionHeightData)
        {
            if (boulderCount > 0)
            {
                for (int i = 0; i < boulderCount; i++)
                {
                    if (!boulderList[i].Update(collisionMapSize, collisionHeightData))
                    {
                        // The i-- makes the loop revisit slot i. For example, removing index 2 of
                        // 5 shifts the old index 3 down to 2, and it must not be skipped.
                        boulderList.RemoveAt(i);
                        boulderCount--;
                        i--;
                    }

                }
            }
        }
        public void Draw()
        {
            if (boulderCount > 0)
            {
                consolidatedShader.Parameters["boulderRichtor"].SetValue(5.0f);
                consolidatedShader.Parameters["boulderFlameMap"].SetValue(fireMap);
                // Grows by 0.005 per Draw call and wraps to 0 once it exceeds 20, which takes
                // about 4000 calls.
                if (boulderFireWaveRadius > 20.0f)
                    boulderFireWaveRadius = 0.0f;
                else
                    boulderFireWaveRadius += 0.005f;
                for (int i = 0; i < boulderCount; i++)
                {
                    Matrix mat = boulderList[i].ReturnMatrix();
                    // A fresh value in [0, 20) is chosen per boulder per frame.
                    float number = 20.0f * (float)randomFlame.NextDouble();
                    consolidatedShader.Parameters["boulderWaveRadius"].SetValue(number);
                    consolidatedShader.Parameters["boulderxWorldViewProjection"].SetValue(mat * matView * matProjection);
                    consolidatedShader.Parameters["boulderPlayerPosition"].SetValue(boulderList[i].Position);
                    // The look vector is the reversed travel direction with w set to 0, so it is
                    // treated as a direction. A landed boulder points up.
                    consolidatedShader.Parameters["boulderLookVector"].SetValue(new Vector4(-boulderList[i].MoveDirection.X, -boulderList[i].MoveDirection.Y, -boulderList[i].MoveDirection.Z, 0.0f));
                    consolidatedShader.Parameters["boulderIsMoving"].SetValue(boulderList[i].isMoving);
                    
                    foreach (ModelMesh mesh in boulderModel.Meshes)
                    {
                        foreach (Effect part in mesh.Effects)
                        {
                            // The technique is set again on every draw, so any other technique set
                            // on the shared shader elsewhere is overridden here.
                            part.CurrentTechnique = part.Techniques["FireBoulder"];
                        }
                        mesh.Draw();
                    }
                   
                }
            }
        }
    }
}

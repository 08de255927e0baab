using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Timers;

namespace TerrainPrototype.GameObjects {
    /// <summary>
    /// Owns the rendered mesh built from one heightmap pixel per vertex and a collision grid
    /// scaleFactor times finer in X and Z.
    /// </summary>
    class Terrain : GameObject {
        Texture2D heightMap;          // Greyscale heightmap
        public Texture2D colorMap;    // should be larger than the heightmap in order to "smooth" out textures to specific altitudes
        public Texture2D fireMap;

        Texture2D whiteSquareTexture; // useful for drawing a 'highlight' texture
        // over the map.

        // We have two set's of data - that which is passed as "vertex height data" to the GPU only has
        // values for as many vertices as there are pixels in the heightmap. That means that it's frames
        // per second is high, because the GPU can push many more vertices.
        // The vertexHeightData helps (in conjunction with scaleFactor) to interpolate actual height
        // data for objects that are not exactly at a vertex.
        public float[,] vertexHeightData;
        public int vertexMapSize;

        // the collision data represents the actual values for the full map, NOT the sparse set of
        // values that are passed in as vertex height data to the GPU.
        public float[,] collisionHeightData;
        public int collisionMapSize; // X and Y dimensions of collisionHeightData, should be equal to
        // X and Y dimensions of heightmap * scaleFactor

        VertexBuffer vertexBuffer;
        public VertexPositionNormalTexture[] vertices;
        VertexDeclaration vertexDecl;

        IndexBuffer indexBuffer;
        int[] indices;

        // the "camera" transformation matrix (view) - used to construct all shader program calls
        public Matrix matView;
        public Matrix matProjection;

        /// <summary>
        /// The draw scales X and Z by this, so mesh vertex (i, k) lands at world (i*8, k*8);
        /// collision cells are one world unit each.
        /// </summary>
        public int scaleFactor = 8; // size of 1x1 "smoothing grid" in collisionHeightData (should be a power
        // of 2 like 4, 8, 16, etc.)

        // This only gets used if we want one of our effects (shaders) to be drawn in addition to
        // the blue tank.
        BasicEffect basicEffect;

        // not being used "yet" - kept around so that we can do more with textures
        // and the "Effects" (shader) mechanism in XNA.
        Effect terrainEffect;

        Effect groundWaveEffect; // used when a ground wave is initiated

        Effect fireWaveEffect;   // used when a fire wave is initiated

        Effect coreShader;

        Effect consolidatedShaders; // holds the heat, water wave and fire wave techniques

        float terrainHeightScale = 1.0f; // can use this to overscale elevation of the terrain, for
        // irregular terrain, for example. Usually keep at 1.0 in order to
        // not distort map

        public float groundWaveRadius = 0.0f;  // current radius of the Groundwave
        public float fireWaveRadius = 0.0f;      // current radius of the Firewave

        // Used for Fire wave effect
        float[] matDiff = { 1.0f, 1.0f, 1.0f, 1.0f };
        float[] matSpec = { 0.3f, 0.3f, 0.3f, 1.0f };
        // our gooch shading demo has a built-in light source that will be always ON, quite simply
        Matrix light = new Matrix(256.0f, 500.0f, 256.0f, 0.0f, 0.3f, 0.3f, 0.3f, 0.0f, 1.0f, 1.0f, 1.0f, 0.0f, 1.0f, 1.0f, 1.0f, 0.0f);
        Matrix light2 = new Matrix(256.0f, 500.0f, -256.0f, 0.0f, 0.3f, 0.3f, 0.3f, 0.0f, 1.0f, 1.0f, 1.0f, 0.0f, 1.0f, 1.0f, 1.0f, 0.0f);
        
        
        Vector3 tempPosition = new Vector3();
        Vector3 lookDirection = new Vector3();

        // Directional vectors used for smoothing the terrain after modif.
        Vector3 normal = new Vector3();
        Vector3 edge1 = new Vector3();
        Vector3 edge2 = new Vector3();
        int AdjustHeightValueIteration = 0;
        int range = 70;
        public bool terrainChanged = false;

        public Terrain() {

        }

        // Only called after the content manager has been loaded.
        public void Initialize(GraphicsDeviceManager graphics, ContentManager content) {
            heightMap = content.Load<Texture2D>("GameObjects/HeightMaps/height");
            colorMap = content.Load<Texture2D>("_textures/Wind Level Texture");
            whiteSquareTexture = content.Load<Texture2D>("_textures/whitesquare");
            fireMap = content.Load<Texture2D>("_textures/Flame");

            createTerrain(graphics);

            /* creates an "effect" that enables us to use shaders for terrain rendering */
            consolidatedShaders = content.Load<Effect>("Shaders/HeatShading");
        }


        #region CREATION
        // Refer to http://xbox.create.msdn.com/documentation/100msvideohelp/HowTo_CreateHeightmapTerrain
        // this would be a good place to add constructor calls that would "connect" textures or Xbox program
        // variables to the individual shader programs.
        void createTerrain(GraphicsDeviceManager graphics) {
            // define collisionMapSize based on number of pixels in heightMap and scaleFactor
            vertexMapSize = heightMap.Height;                       // map is square, so width is same as height
            // For a 256-pixel heightmap this gives a 2048 x 2048 collision grid, 4M floats.
            collisionMapSize = vertexMapSize * scaleFactor; // increase resolution of collisionMap by scaleFactor

            vertexHeightData = new float[vertexMapSize, vertexMapSize];
            collisionHeightData = new float[collisionMapSize, collisionMapSize];

            int p = 0;
            // u is 1/size, so texture coordinates stop one step short of 1; for 256 the last
            // vertex gets 255/256.
            float u = 1.0f / vertexMapSize;    // used for calc'g texture coordinates (tu, tv), bottom left = (0,0), 
            // top right = (1, 1) as per graphics conventions

            Color[] colors1D = new Color[vertexMapSize * vertexMapSize]; // temporary color array. Used for getting color data from heightmap
            // it returns an "array" of color data from the heightmap

            heightMap.GetData(colors1D); // store color data in our 1D array

            vertexDecl = new VertexDeclaration(graphics.GraphicsDevice, VertexPositionNormalTexture.VertexElements);
            // The buffer holds exactly one vertex per heightmap pixel, matching the vertices array
            // filled below.
            vertexBuffer = new VertexBuffer(graphics.GraphicsDevice, VertexPositionNormalTexture.SizeInBytes * vertexMapSize * vertexMapSize, ResourceUsage.None, ResourceManagementMode.Automatic);

            // Represents the vertices that will be passed in to the GPU
            vertices = new VertexPositionNormalTexture[vertexMapSize * vertexMapSize];

            // Assumes a square heightmap: only Height is read, and colors1D is sized Height
            // squared, so a wider image fails in GetData.
            for (int i = 0; i < vertexMapSize; i++) {

                for (int k = 0; k < vertexMapSize; k++) {

                    // save our actual height data in its own array (x, z, height)
                    // this is the "true map" of the world
                    vertexHeightData[i, k] = colors1D[p].R * terrainHeightScale; // single dimensional index
                    // Vertex index is k + i*size, so i is X and k is Z, matching
                    // vertexHeightData[i, k].
                    vertices[k + i * vertexMapSize].Position = new Vector3((float)i, vertexHeightData[i, k], (float)k);
                    vertices[k + i * vertexMapSize].Normal = new Vector3(0, 0, 0);
                    vertices[k + i * vertexMapSize].TextureCoordinate = new Vector2(i * u, k * u);
                    p++;

                    // Seeds grid corners only; the next pass overwrites every cell, including
                    // these.
                    collisionHeightData[i * scaleFactor, k * scaleFactor] = vertexHeightData[i, k]; // applying a scale to the map
                }
            }

            // GPU has all the data it needs to draw the terrain from the first loop, but we want better res for collisions 
            // - especially considering 
            // the rectangular nature of our grid. The size of a 'grid' is scaleFactor x scaleFactor. You can adjust this value
            // to increase/decrease "collision resolution."

            // Now to the job of calculating the "smoother" values we might need for more exact Terrain collision detection.
            // Let us consider an example: [0 2] Suppose our 2 x 2 is like this. We want to make a smoother 10 x 10 grid based on these values.
            //             [1 3]
            // We would end up with a grid that looks like this
            // [0 ._ 1 ._ 2 ._ 3]
            // [. ._ . ._ . ._. ]
            // [1 ._ 1 ._ 2 ._ 3]
            // [. ._ . ._ . ._. ]
            // [2 ._ 1 ._ 2 ._ 3]
            // [. ._ . ._ . ._. ]
            // [3 ._ 1 ._ 2 ._ 3]
            // [. ._ . ._ . ._. ]

            // Continuing the example...  We 'climb' the 10 x 10 grid by assuming... that we get to 0 to 1 by DeltaX = 0.1
            // We also traverse the 10 x 10 grid by assuming that we get to 0 to 2 by DeltaY = 0.1
            // The height at 0.1, 0 lies on the ramp from 0 to 1, the height at 0, 0.1 on the ramp from 0 to 2,
            // and inside the square it follows the mesh's two triangles, split along the diagonal from 0 to 3
            // --> Thus accounting for all four of the values above, with no step at the squares' borders.
            float d1, d2, d3, cd1, cd2, a1, a2;
            for (int i = 0; i < vertexMapSize; i++) { // x
                for (int q = 0; q < vertexMapSize; q++) { // z
                    d1 = 0.0f; d2 = 0.0f; d3 = 0.0f;
                    // if we are at a normal point in our heightmap
                    if (i != vertexMapSize - 1 && q != vertexMapSize - 1) {
                        d1 = this.vertexHeightData[i + 1, q] - this.vertexHeightData[i, q];
                        d2 = this.vertexHeightData[i, q + 1] - this.vertexHeightData[i, q];
                        // how far the far corner sits off the plane of the other three
                        d3 = this.vertexHeightData[i + 1, q + 1] - this.vertexHeightData[i + 1, q] - d2;
                    }
                    // if we're on the outer edge of the terrain (the outer "corner" has no neighbours)
                    else if (i != vertexMapSize - 1 || q != vertexMapSize - 1) {
                        if (i == vertexMapSize - 1)
                            d2 = this.vertexHeightData[i, q + 1] - this.vertexHeightData[i, q];
                        else if (q == vertexMapSize - 1) d1 = this.vertexHeightData[i + 1, q] - this.vertexHeightData[i, q];
                    }
                    for (int i2 = 0; i2 < scaleFactor; i2++) {
                        for (int q2 = 0; q2 < scaleFactor; q2++) {
                            // With scaleFactor 8 and i2 = 4, cd1 = 0.5, so a1 sits halfway up the
                            // X slope.
                            cd1 = (float)i2 / scaleFactor; cd2 = (float)q2 / scaleFactor;
                            a1 = this.vertexHeightData[i, q] + cd1 * d1;
                            a2 = this.vertexHeightData[i, q] + cd2 * d2;
                            // Each cell adds both one-axis ramps, plus the far corner's share on the
                            // mesh triangle it lies in; for h = 0, d1 = 1, d2 = 2, d3 = 0 at (0.5, 0.5)
                            // the value is 0.5 + 1 = 1.5.
                            this.collisionHeightData[i * scaleFactor + i2, q * scaleFactor + q2] =
                                a1 + a2 - this.vertexHeightData[i, q] + Math.Min(cd1, cd2) * d3;
                        }
                    }
                }
            }

            // FINALLY - we have data inside the 'vertices' structure, but that data will only interact with the GPU shader program
            // that we're running. We can't use that data for geometry!
            // Insert an Index Buffer or rather, the index buffer is merely a way for the "GPU to know what values to draw first."
            // And we need one of these - but whereas the previous vertex buffer needed to be a certain number of bytes, the index 
            // buffer needs to be able to hold a specified number of "indices."

            indexBuffer = new IndexBuffer(graphics.GraphicsDevice, 4 * ((vertexMapSize - 1) * (vertexMapSize - 1) * 6),
                ResourceUsage.None, ResourceManagementMode.Automatic, IndexElementSize.ThirtyTwoBits);
            // A 1-pixel heightmap gives zero squares and an empty index array.
            indices = new int[(vertexMapSize - 1) * (vertexMapSize - 1) * 6]; // we need to send two triangles per square to the GPU, hence
            // the factor of 6.

            /*
                About defining the GPU sends two triangles per index grid. The geometry requires that the numbers planned to the index buffer are given in order, 
                going 'down' the length of the grid first, hence: 
                0 1 2 (1st triangle)
                2 1 3 (2nd triangle -- note that the convention is to write out the clockwise touch)...
                continuing the idea above...off the first "square"
                1 2 4
                4 3 2

                It's essential to realize that with every "advance" above we are reading from a new 'square'
            */

            // The next loop handles doing the math to build the triangle mesh.
            Vector3 vector1 = new Vector3(); // normal of triangle 1 
            Vector3 vector2 = new Vector3(); // normal of triangle 2 
            Vector3 normal = new Vector3();
            for (int i = 0; i < vertexMapSize - 1; i++)         //y (heightmap.Width - 1) -> vertexMapSize
                for (int j = 0; j < vertexMapSize - 1; j++) {   //x (heightmap.Height - 1) -> vertexMapSize
                    // Square (i, j) starts at slot (j + i*(size-1))*6; each square writes six
                    // distinct slots.
                    indices[(j + i * (vertexMapSize - 1)) * 6 + 0] = j + i * vertexMapSize;                  // 0 1 2 (1st triangle triad)
                    indices[(j + i * (vertexMapSize - 1)) * 6 + 1] = j + 1 + i * vertexMapSize;
                    indices[(j + i * (vertexMapSize - 1)) * 6 + 2] = j + 1 + (i + 1) * vertexMapSize;

                    // this is where the algorithm for calculating the normals for each triangle is run
                    vector2 = vertices[j + 1 + i * vertexMapSize].Position - vertices[j + i * vertexMapSize].Position;
                    vector1 = vertices[j + i * vertexMapSize].Position - vertices[j + 1 + (i + 1) * vertexMapSize].Position;
                    // The unnormalized triangle normal is added to each of its three corners;
                    // shared corners sum their faces and are normalized at the end.
                    normal = Vector3.Cross(vector2, vector1);
                    normal.Normalize();
                    vertices[j + i * vertexMapSize].Normal += normal;
                    vertices[j + 1 + i * vertexMapSize].Normal += normal;
                    vertices[j + 1 + (i + 1) * vertexMapSize].Normal += normal;

                    indices[(j + i * (vertexMapSize - 1)) * 6 + 3] = j + (i + 1) * vertexMapSize;            // 2 1 3 (2nd triangle triad)
                    indices[(j + i * (vertexMapSize - 1)) * 6 + 4] = j + i * vertexMapSize;
                    indices[(j + i * (vertexMapSize - 1)) * 6 + 5] = j + 1 + (i + 1) * vertexMapSize;

                    // calculate the 'bottom' triangle's surface normal
                    vector2 = vertices[j + i * vertexMapSize].Position - vertices[j + (i + 1) * vertexMapSize].Position;
                    vector1 = vertices[j + (i + 1) * vertexMapSize].Position - vertices[j + 1 + (i + 1) * vertexMapSize].Position;
                    normal = Vector3.Cross(vector2, vector1);
                    normal.Normalize();
                    vertices[j + (i + 1) * vertexMapSize].Normal += normal;
                    vertices[j + i * vertexMapSize].Normal += normal;
                    vertices[j + 1 + (i + 1) * vertexMapSize].Normal += normal;
                }
            // Vertices touched by no face keep a zero normal; normalizing zero in XNA gives NaN
            // components.
            for (int i1 = 0; i1 < vertexMapSize * vertexMapSize; i1++) vertices[i1].Normal.Normalize(); // normalize all normal vectors

            // remember, the 'scale' of our terrain is 1 unit : 1 unit in our gameworld in the X, Z directions and in the Y direction, 
            // the R value (grayscale) of the current pixel multiplied by the height scale factor.
            vertexBuffer.SetData(vertices);
            indexBuffer.SetData(indices);
        }
        #endregion // end CREATION

        #region TERRAIN MODIFICATION

        /// <summary>
        /// Marches from the camera along -N for up to range steps of |N| world units and raises the
        /// first mesh vertex it finds below ground.
        /// </summary>
        public void ModTerrain1(float triggerPress, GameObject player) {
            // Use the Camera's properties to figure out where it and the object is looking to
            // modify the terrain.

            int objI = -1, objK = -1;
            tempPosition.X = player.camera.CameraPosition.X;
            tempPosition.Y = player.camera.CameraPosition.Y;
            tempPosition.Z = player.camera.CameraPosition.Z;
            lookDirection.X = -player.camera.N.vector.X;
            lookDirection.Y = -player.camera.N.vector.Y;
            lookDirection.Z = -player.camera.N.vector.Z;

            for (int i = 0; i < this.range; i++) {
                tempPosition += lookDirection;

                // A coordinate of collisionMapSize or more is off the collision array, as in the
                // other bounds tests.
                if (tempPosition.X < 0 || tempPosition.X >= this.collisionMapSize ||
                    tempPosition.Z >= this.collisionMapSize || tempPosition.Z < 0) {
                    // Off-map steps are skipped rather than ending the march, so a ray can
                    // re-enter the map.
                    continue;
                }

                // Collision heights rise and fall with the vertices, so later rays hit the changed
                // ground.
                if (tempPosition.Y < this.collisionHeightData[(int)tempPosition.X, (int)tempPosition.Z]) {
                    // Dividing by scaleFactor maps the world hit point back to the nearest lower
                    // mesh vertex.
                    objI = (int)(tempPosition.X / this.scaleFactor);
                    objK = (int)(tempPosition.Z / this.scaleFactor);
                    break;
                }
            }

            if (objI >= 0) {
                // Modify the terrain, adjust as needed.
                vertexHeightData[objI, objK] += 10f * triggerPress;
                // The collision cells on this vertex's triangles move by its share of their height:
                // 1 at the vertex, down to 0 at the far corners (cells past the last vertex copy it).
                for (int x = Math.Max(0, (objI - 1) * scaleFactor + 1); x < Math.Min(collisionMapSize, (objI + 1) * scaleFactor); x++)
                    for (int z = Math.Max(0, (objK - 1) * scaleFactor + 1); z < Math.Min(collisionMapSize, (objK + 1) * scaleFactor); z++) {
                        float dx = Math.Min(x, (vertexMapSize - 1) * scaleFactor) / (float)scaleFactor - objI;
                        float dz = Math.Min(z, (vertexMapSize - 1) * scaleFactor) / (float)scaleFactor - objK;
                        collisionHeightData[x, z] += 10f * triggerPress * Math.Max(0, 1 - Math.Max(Math.Max(Math.Abs(dx), Math.Abs(dz)), Math.Abs(dx - dz)));
                    }
                vertices[objK + objI * this.vertexMapSize].Position.Y = this.vertexHeightData[objI, objK];
                // The normal is cleared because the loop below adds fresh face normals onto it.
                vertices[objK + objI * this.vertexMapSize].Normal = new Vector3();

                // Fix the terrain normals after modification using a similar process
                // as in the constructor for the terrain.
                int prevX = objI - 1, prevZ = objK - 1, nextX = objI + 1, nextZ = objK + 1;
                // Neighbour bounds are clamped so the loops below never index past the mesh.
                if (nextX >= this.vertexMapSize) nextX = this.vertexMapSize - 1;
                if (prevX < 0) prevX = 0;
                if (nextZ >= this.vertexMapSize) nextZ = this.vertexMapSize - 1;
                if (prevZ < 0) prevZ = 0;
                // Loops stop before nextX/nextZ because each square also reads its i+1 and k+1
                // corners.
                for (int i = prevX; i < nextX; i++) {
                    for (int k = prevZ; k < nextZ; k++) {
                        // These two diagonal squares do not share a triangle with the raised
                        // vertex and are skipped.
                        if ((i > objI && k < objK) || (i < objI && k > objK)) continue;
                        edge1 = vertices[k + 1 + i * this.vertexMapSize].Position - vertices[k + i * this.vertexMapSize].Position;
                        edge2 = vertices[k + i * this.vertexMapSize].Position - vertices[k + 1 + (i + 1) * this.vertexMapSize].Position;
                        normal = Vector3.Cross(edge1, edge2);
                        normal.Normalize();

                        vertices[k + i * this.vertexMapSize].Normal += normal;
                        vertices[k + 1 + i * this.vertexMapSize].Normal += normal;
                        vertices[k + 1 + (i + 1) * this.vertexMapSize].Normal += normal;
                        edge1 = vertices[k + i * this.vertexMapSize].Position - vertices[k + (i + 1) * this.vertexMapSize].Position;
                        edge2 = vertices[k + (i + 1) * this.vertexMapSize].Position - vertices[k + 1 + (i + 1) * this.vertexMapSize].Position;
                        normal = Vector3.Cross(edge1, edge2);
                        normal.Normalize();

                        vertices[k + (i + 1) * this.vertexMapSize].Normal += normal;
                        vertices[k + i * this.vertexMapSize].Normal += normal;
                        vertices[k + 1 + (i + 1) * this.vertexMapSize].Normal += normal;
                    }
                }
                // Every vertex that got face normals added is renormalized, the nextX/nextZ rows too.
                for (int i = prevX; i <= nextX; i++)
                    for (int k = prevZ; k <= nextZ; k++)
                        this.vertices[k + i * this.vertexMapSize].Normal.Normalize();

                // Update must receive this flag for the vertex buffer to be reuploaded.
                terrainChanged = true;
            }

        }


        // Changes a given area of the terrain with a circular bump method.
        void AdjustHeightValue(int x, int z, float amount) {
            // The shared iteration counter is reset on any stop, including a later out-of-range
            // call, so one recursion branch resets depth for its siblings.
            if (this.AdjustHeightValueIteration == 5 || Math.Abs(amount) < 0.5f ||
            x < 0 || x >= this.vertexMapSize || z < 0 || z >= this.vertexMapSize) {
                this.AdjustHeightValueIteration = 0;
                return;
            }

            // Modify the current point.
            this.vertexHeightData[x, z] += amount;

            // Modify the surrounding points.
            float secondaryModifyAmount = amount * 0.75f;
            this.AdjustHeightValueIteration++;
            // Offsets grow with the counter, so neighbours are 1, then 2, then 3 cells out rather
            // than adjacent.
            this.AdjustHeightValue(x + this.AdjustHeightValueIteration, z, secondaryModifyAmount);
            this.AdjustHeightValue(x, z + this.AdjustHeightValueIteration, secondaryModifyAmount);
            this.AdjustHeightValue(x + this.AdjustHeightValueIteration, z + this.AdjustHeightValueIteration, secondaryModifyAmount);
            this.AdjustHeightValue(x - this.AdjustHeightValueIteration, z, secondaryModifyAmount);
            this.AdjustHeightValue(x, z - this.AdjustHeightValueIteration, secondaryModifyAmount);
            this.AdjustHeightValue(x - this.AdjustHeightValueIteration, z - this.AdjustHeightValueIteration, secondaryModifyAmount);
            this.AdjustHeightValue(x - this.AdjustHeightValueIteration, z + this.AdjustHeightValueIteration, secondaryModifyAmount);
            this.AdjustHeightValue(x + this.AdjustHeightValueIteration, z - this.AdjustHeightValueIteration, secondaryModifyAmount);
        }

        #endregion //END TERRAIN MODIFICATION

        #region DRAW        
        // Creates a BasicEffect object, which a basic HLSL shader. This shader doesn't
        // "do" much (it can only draw in two colors - ambient and diffuse), but
        // you can run it independently from 'terrainEffect'.
        protected BasicEffect CreateEffect(GraphicsDeviceManager graphics) {
            BasicEffect effect = new BasicEffect(graphics.GraphicsDevice, null);
            return effect;
        }

        // Update is run before Draw - here, we typically do the math to update our
        // state, and then we hand off values over to the shaders in Draw.
        public void Update(bool terrainChanged) {
            // The whole vertex array is reuploaded, not just the edited range.
            if (terrainChanged) {
                this.vertexBuffer.SetData(this.vertices);
            }
        }

        public void Draw(GraphicsDevice graphicsDevice) {
            graphicsDevice.VertexDeclaration = vertexDecl;
            graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
            graphicsDevice.Indices = indexBuffer;

            // Scaling only X and Z keeps heights in heightmap units while the grid spans
            // size*scaleFactor world units.
            Matrix matWorld = Matrix.CreateScale(new Vector3(scaleFactor, 1.0f, scaleFactor));

            // Set the terrain's heat shader parameters
            consolidatedShaders.Parameters["worldViewProj"].SetValue(matWorld * matView * matProjection);
            consolidatedShaders.Parameters["world"].SetValue(matWorld);
            // The inverse transpose keeps normals perpendicular under the non-uniform X/Z scale.
            consolidatedShaders.Parameters["worldInverseTranspose"].SetValue(Matrix.Transpose(Matrix.Invert(matWorld)));
            consolidatedShaders.Parameters["viewInverse"].SetValue(Matrix.Invert(matView));
            consolidatedShaders.Parameters["shininess"].SetValue(70.0f);
            consolidatedShaders.Parameters["diffuseTexture"].SetValue(colorMap);
            consolidatedShaders.Parameters["materialDiffuse"].SetValue(matDiff);
            consolidatedShaders.Parameters["materialSpecular"].SetValue(matSpec);
            // The light direction comes from the first row of light, its position-like (256, 500,
            // 256).
            consolidatedShaders.Parameters["lightDir"].SetValue(new Vector4(light.M11, light.M12, light.M13, 0f));
            consolidatedShaders.Parameters["lightColor"].SetValue(new Vector4(1f, 0f, 0f, 1f));
            consolidatedShaders.Parameters["lightColor2"].SetValue(new Vector4(0f, 0f, 1f, 1f));

            consolidatedShaders.CurrentTechnique = consolidatedShaders.Techniques["Gooch"];
            consolidatedShaders.Begin();

            foreach (EffectPass pass in consolidatedShaders.CurrentTechnique.Passes) {
                pass.Begin();
                // Every wave technique redraws the full mesh on top of the Gooch pass.
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexMapSize * vertexMapSize, 0,
                    (vertexMapSize - 1) * (vertexMapSize - 1) * 2);
                pass.End();
            }

            consolidatedShaders.End();

            // A zero radius means inactive; a caller starts a wave by setting any nonzero radius,
            // then each frame adds 1 until past 500 and it resets to 0.
            if (groundWaveRadius != 0.0f) {
                if (groundWaveRadius > 500.0f) groundWaveRadius = 0.0f;
                else groundWaveRadius += 1.0f;

                // Set the terrain's water shader parameters
                consolidatedShaders.Parameters["waterxWorldViewProjection"].SetValue(matWorld * matView * matProjection);
                consolidatedShaders.Parameters["waterWaveRadius"].SetValue(groundWaveRadius);
                consolidatedShaders.Parameters["waterRichtor"].SetValue(1.0f);
                consolidatedShaders.Parameters["waterPlayerPosition"].SetValue(new Vector3(165.0f, 0, 165.0f));

                consolidatedShaders.CurrentTechnique = consolidatedShaders.Techniques["WaterWave"];
                consolidatedShaders.Begin();

                foreach (EffectPass pass in consolidatedShaders.CurrentTechnique.Passes) {
                    pass.Begin();
                    graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexMapSize * vertexMapSize, 0,
                        (vertexMapSize - 1) * (vertexMapSize - 1) * 2);
                    pass.End();
                }

                consolidatedShaders.End();
            }

            if (fireWaveRadius != 0.0f) {
                if (fireWaveRadius > 500.0f) fireWaveRadius = 0.0f;
                else fireWaveRadius += 1.0f;

                consolidatedShaders.Parameters["firexWorldViewProjection"].SetValue(matWorld * matView * matProjection);
                consolidatedShaders.Parameters["fireWaveRadius"].SetValue(fireWaveRadius);
                consolidatedShaders.Parameters["fireRichtor"].SetValue(15.0f);
                consolidatedShaders.Parameters["firePlayerPosition"].SetValue(new Vector3(0, 0, 0));
                consolidatedShaders.Parameters["fireFlameMap"].SetValue(fireMap);

                consolidatedShaders.CurrentTechnique = consolidatedShaders.Techniques["FireWave"];
                consolidatedShaders.Begin();

                foreach (EffectPass pass in consolidatedShaders.CurrentTechnique.Passes) {
                    pass.Begin();
                    graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexMapSize * vertexMapSize, 0,
                        (vertexMapSize - 1) * (vertexMapSize - 1) * 2);
                    pass.End();
                }
                consolidatedShaders.End();
            }

        } // Draw()

        #endregion // end DRAW

    }

}

namespace TerrainPrototype
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    using Animation;
    using TerrainPrototype.GameObjects;
    #endregion

    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // Variables/objects to tailor game
        private const int DEFAULT_PLAYER_HEIGHT = 40;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);
        }

        private bool FULLSCREEN_ON = false;
        GraphicsDeviceManager graphics;

        SkySphere skySphere = new SkySphere(1);
        // terrain
        Terrain terrain = new Terrain();
        private float aspectRatio;
        //Variables pertaining to the player
        PlayerCharacter[] player = new PlayerCharacter[4];
        Viewport[] viewport = new Viewport[4];
        int numPlayers = 1;
        int numGamePads = 0;
        int maxPlayers = 4;
        private int playerHeight = DEFAULT_PLAYER_HEIGHT;
        private Matrix ModelViewMatrix;
        private Matrix ProjectionMatrix;
        private ContentManager content;

        private ParticleList particleList;
        int lastMouseX = -1;
        int lastMouseY = -1;
        private bool initializePlayers;

        MouseState mouseState;
        KeyboardState keyboardState;
        GamePadState gamePadState;

        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;
        Cue backgroundMusic = null;

        private AnimationController playerAnimationController;

        GameObject[] crowsHead = new GameObject[4];
        private AnimationController crowHeadAnimationController;

        protected override void Initialize()
        {
            if (FULLSCREEN_ON)
            {
                graphics.ToggleFullScreen();
            }

            for (int i = 0; i < maxPlayers; ++i)
            {
                player[i] = new PlayerCharacter(1);
                crowsHead[i] = new GameObject(3);
            }

            // build perspective projection matrix
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                (float)graphics.GraphicsDevice.DisplayMode.Width / (float)graphics.GraphicsDevice.DisplayMode.Height,
                    0.3f, 100000); //originally set to 10

            terrain.matProjection = ProjectionMatrix;

            // Initialize Player Viewports
            initializePlayers = true;

            // Check for Controllers
            CheckForNewControllers();

            // Initialize particles
            particleList = new ParticleList();
            particleList.matProjection = ProjectionMatrix;

            // sound
            audioEngine = new AudioEngine(@"_audio/Oversoul.xgs");
            waveBank = new WaveBank(audioEngine, @"_audio/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"_audio/Sound Bank.xsb");
            gamePadState = new GamePadState();

            base.Initialize();
        }

        /// <summary>
        /// Example: with 3 or 4 players in an 800x600 window, each viewport is 400x300 in a 2x2
        /// grid. With 2 players, each is 800x300, stacked vertically. The third quadrant stays
        /// unused with 3 players.
        /// </summary>
        private void InitializePlayers()
        {
            int width;
            if (numPlayers > 2)
            {
                width = (Window.ClientBounds.Width / 2);
            }
            else
            {
                width = Window.ClientBounds.Width;
            }
            int height;
            if (numPlayers > 1)
            {
                height = (Window.ClientBounds.Height / 2);
            }
            else
            {
                height = Window.ClientBounds.Height;
            }

            for (int i = 0; i < numPlayers; ++i)
            {
                if (numPlayers > 2)
                {
                    this.viewport[i].X = i % 2 * width;
                    this.viewport[i].Y = i / 2 * height;
                }
                else
                {
                    this.viewport[i].X = 0;
                    this.viewport[i].Y = i % 2 * height;
                }
                this.viewport[i].Width = width;
                this.viewport[i].Height = height;
                this.viewport[i].MinDepth = this.graphics.GraphicsDevice.Viewport.MinDepth;
                this.viewport[i].MaxDepth = this.graphics.GraphicsDevice.Viewport.MaxDepth;
                // Each player starts playerHeight up and 128 units further along -Z than the
                // previous one, so cameras don't overlap at spawn.
                this.player[i].camera.init(CAM_MODE.FIRST_PERSON, 0, playerHeight, -128 * i);
                this.player[i].camera.setYClamp(true);
            }
        }

        /// <summary>
        /// LoadGraphicsContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            if (loadAllContent)
            {                
                graphics.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.None;
               
                graphics.ApplyChanges();

                terrain.Initialize(graphics,content);

                particleList.Initialize(content);

                //Load player models, create their animators and set vars
                for (int i = 0; i < maxPlayers; ++i)
                {
                    // Every player gets the same model. The animation controller fields keep only
                    // the last one created, and only the crow-head controller is advanced in
                    // UpdatePlayer.
                    player[i].model = content.Load<Model>(@"_models/test");

                    // Create a new animator for the model
                    player[i].animator = new ModelAnimator(this, player[i].model);

                    // Update the effects used to draw the model.
                    foreach (ModelMesh mesh in player[i].model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.View = ModelViewMatrix;
                            effect.Projection = ProjectionMatrix;
                        }
                    }   
                    playerAnimationController = new AnimationController(this,player[i].animator.Animations["AnimationSet0"]);
                    // sets animation to play for bone transforms (player model)
                    RunController(player[i].animator, playerAnimationController);

                    // load the crow's head
                    crowsHead[i].model = content.Load<Model>(@"_models/crowHead");
                    crowsHead[i].animator = new ModelAnimator(this, crowsHead[i].model);

                    // Update the effects used to draw the model.
                    foreach (ModelMesh mesh in crowsHead[i].model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.View = ModelViewMatrix;
                            effect.Projection = ProjectionMatrix;
                        }
                    }

                    // create animation controller for head
                    crowHeadAnimationController = new AnimationController(this, crowsHead[i].animator.Animations["Talking"]);
                    // sets animation to play for bone transforms
                    RunController(crowsHead[i].animator, crowHeadAnimationController);

                }

                skySphere.model = content.Load<Model>(@"_models/skySphere");
                skySphere.texture[0] = content.Load<Texture2D>(@"_textures/skyTex");
                // Sky scale and centre derive from the terrain size. With a collisionMapSize of
                // 512, scale is 128 and the centre is (256, 0, 256). terrain.Initialize must run
                // first.
                skySphere.scale = terrain.collisionMapSize / 4f;
                skySphere.position = new Vector3(terrain.collisionMapSize / 2, 0, terrain.collisionMapSize / 2);

                // play sound
                backgroundMusic = soundBank.GetCue("LoadScreen2");
                backgroundMusic.Play();

            }
        }

        /// <summary>
        /// This is a quickhack.
        /// Copies the specified animation processor controller to all the bones.
        /// </summary>
        private void RunController(ModelAnimator animator, AnimationController controller)
        {
            // Copy the animation clip processor into the bone poses
            foreach (BonePose bonePose in animator.BonePoses)
            {
                // Every bone is driven by the same controller with no blending, so the whole model
                // plays one clip.
                bonePose.CurrentAnimation = controller;
                bonePose.CurrentBlendAnimation = null;
            }
        }

        /// <summary>
        /// UnloadGraphicsContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            if (unloadAllContent == true)
            {
                content.Unload();
            }
        }

        /// <summary>
        /// Resets the number of players and will assign gamepad indices in the order they are pressed
        /// </summary>
        private void CheckForNewControllers()
        {
            int testNumPlayers;
            int controllers = 0;
            testNumPlayers = 1;
            // Connected pads are packed into player slots in PlayerIndex order. Pads One and Three
            // connected become players 0 and 1. With no pads, one player remains, and its
            // playerControllerIndex keeps whatever it held before.
            for (PlayerIndex pIndex = PlayerIndex.One; pIndex <= PlayerIndex.Four; ++pIndex)
            {
                GamePadState tempState = GamePad.GetState(pIndex);
                if (tempState.IsConnected)
                {
                    player[controllers].playerControllerIndex = pIndex;
                    ++controllers;
                    testNumPlayers = controllers;
                }
            }

            // Viewports are rebuilt only when the pad count changes or a rebuild was requested.
            // Rebuilding also resets every active camera to its starting position.
            if (controllers != numGamePads || initializePlayers)
            {
                initializePlayers = false;
                numGamePads = controllers;
                //we do this since just having a controller attached does not make you play
                numPlayers = testNumPlayers;
                if (numPlayers > maxPlayers)
                {
                    numPlayers = maxPlayers;
                }
                InitializePlayers();
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Aspect comes from viewport 0. All viewports share one size, so any of them gives the
            // same value.
            aspectRatio = 1f * viewport[0].Width / viewport[0].Height;

            CheckForNewControllers();

            // really horrible hack!
            if (terrain.terrainChanged == true)
            {
                terrain.Update(terrain.terrainChanged);
                terrain.terrainChanged = false;
            }

            // Particles collide against the current height data. That data is refreshed above, so
            // it must stay before this call.
            particleList.Update(terrain.collisionMapSize, terrain.collisionHeightData);

            // update players
            for (int p = 0; p < numPlayers; ++p)
                UpdatePlayer(p, gameTime);

            // update the skyshpere
            skySphere.rotation.Y += 0.0005f;
            
            base.Update(gameTime);
        }

        private void UpdatePlayer(int playerIndex, GameTime gameTime)
        {
            // Keyboard and mouse are read for every player, but only player 0 consults them in
            // CheckPC. Escape is the exception: it exits from any player's update.
            mouseState = Mouse.GetState();
            keyboardState = Keyboard.GetState();
            gamePadState = GamePad.GetState(player[playerIndex].playerControllerIndex);

            // All input edits go to a copy, and the player's camera is overwritten only at the end
            // of this method. That keeps each step working from a consistent starting state.
            Camera cloneCamera = new Camera();
            cloneCamera.Copy(player[playerIndex].camera);

            float playerSpeed = 3.0f;

            // Rumble is cleared every frame before the triggers are read again, so vibration lasts
            // only while a trigger stays held. Every player index other than 0 maps to controller
            // Two.
            GamePad.SetVibration(playerIndex == 0 ? PlayerIndex.One : PlayerIndex.Two, 0, 0);

            // PC controls are special controls - 0 :(
            if (playerIndex == 0)
            {
                this.CheckPC(cloneCamera, playerIndex, playerSpeed);
            }
            // XBox controls are used for every player
            this.CheckXBox(cloneCamera, playerIndex, playerSpeed);

            // check to see if still transitioning out of flying mode
            if (player[playerIndex].isFlying == true && player[playerIndex].currentElement != ElementalMode.AIR_MODE)
            {
                player[playerIndex].isFlying = false;

                float cameraFloor;
                // Outside the height map the floor falls back to a flat DEFAULT_PLAYER_HEIGHT
                // above zero. The (int) casts truncate toward zero, so -0.5 becomes 0 and still
                // counts as inside.
                if ((int)cloneCamera.CameraPosition.X >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.X < 0 ||
                (int)cloneCamera.CameraPosition.Z >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.Z < 0)
                {
                    cameraFloor = DEFAULT_PLAYER_HEIGHT;
                }
                else
                {
                    cameraFloor = DEFAULT_PLAYER_HEIGHT + terrain.collisionHeightData[(int)cloneCamera.CameraPosition.X, (int)cloneCamera.CameraPosition.Z];
                }
                cloneCamera.CameraPosition.Y = cameraFloor;
            }

            // triangle terrain collisions - most correct and staying above floor too.
            TerrainCollision(cloneCamera, playerIndex);

            // Allows the game to exit if esc pressed
            if (keyboardState.IsKeyDown(Keys.Escape))
                this.Exit();

            //allows the game to exit if back pressed on the controller
            if (gamePadState.Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // update player's camera.
            player[playerIndex].camera.Copy(cloneCamera);

            // update the player's model view matrix.
            foreach (ModelMesh mesh in player[playerIndex].model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = ModelViewMatrix;
                }
            }

            foreach (ModelMesh mesh in crowsHead[playerIndex].model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = ModelViewMatrix;
                }
            }

            this.crowHeadAnimationController.Update(gameTime);

        }

        private void CheckXBox(Camera cloneCamera, int playerIndex, float playerSpeed)
        {   
            // camera rotation
            float stickR_rotX = gamePadState.ThumbSticks.Right.X;
            float stickR_rotY = gamePadState.ThumbSticks.Right.Y;

            // camera movement
            float stickL_rotX = gamePadState.ThumbSticks.Left.X;
            float stickL_rotY = gamePadState.ThumbSticks.Left.Y;


            // Stick values range over [-1, 1], giving up to 3 units of movement per frame. Forward
            // on the stick moves along negative N, matching W in CheckPC.
            cloneCamera.move(stickL_rotY * -playerSpeed);
            cloneCamera.move(stickL_rotX * -playerSpeed, 0);
            cloneCamera.rotate(stickR_rotY * 0.05f, stickR_rotX * -0.05f);

            // swap between world building and flying - currently there is no gravity for testing
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                player[playerIndex].currentElement = ElementalMode.EARTH_MODE;
            }
            else if (gamePadState.Buttons.Y == ButtonState.Pressed)
            {
                player[playerIndex].currentElement = ElementalMode.AIR_MODE;
            }

            // raise ground or fly up
            if (gamePadState.Triggers.Right > 0)
            {
                if (player[playerIndex].currentElement == ElementalMode.EARTH_MODE)
                {
                    // The outer test already requires a trigger above 0, so this branch always
                    // takes the analog value.
                    if (gamePadState.Triggers.Right > 0)
                    {
                        terrain.ModTerrain1(gamePadState.Triggers.Right, player[playerIndex]);
                        if (playerIndex == 0)
                            GamePad.SetVibration(PlayerIndex.One, 0, gamePadState.Triggers.Right);
                        else if (playerIndex == 1)
                            GamePad.SetVibration(PlayerIndex.Two, 0, gamePadState.Triggers.Right);
                    }
                    else
                    {
                        terrain.ModTerrain1(0.5f, player[playerIndex]);
                    }
                }
                else if (player[playerIndex].currentElement == ElementalMode.AIR_MODE)
                {
                    player[playerIndex].isFlying = true;
                    cloneCamera.changeY(playerSpeed);
                }
            }
            // lower ground or glide down (still giving fly up a priority)
            if (gamePadState.Triggers.Left > 0)
            {
                if (player[playerIndex].currentElement == ElementalMode.EARTH_MODE)
                {
                    if (gamePadState.Triggers.Left > 0)
                    {
                        terrain.ModTerrain1(-gamePadState.Triggers.Left, player[playerIndex]);
                        if (playerIndex == 0)
                            GamePad.SetVibration(PlayerIndex.One, gamePadState.Triggers.Left, 0);
                        else if (playerIndex == 1)
                            GamePad.SetVibration(PlayerIndex.Two, gamePadState.Triggers.Left, 0);
                    }
                    else
                    {
                        terrain.ModTerrain1(-0.5f, player[playerIndex]);
                    }
                }
                // Descent applies only while flying. Holding the left trigger in AIR_MODE on the
                // ground does nothing.
                if (player[playerIndex].currentElement == ElementalMode.AIR_MODE)
                {
                    if (player[playerIndex].isFlying == true)
                    {
                        cloneCamera.changeY(-playerSpeed);

                        // used to make sure player is at terrain
                        // height AFTER aborting flyin by pressing down too far
                        float cameraFloor;
                        if ((int)cloneCamera.CameraPosition.X >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.X < 0 ||
                            (int)cloneCamera.CameraPosition.Z >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.Z < 0)
                        {
                            cameraFloor = DEFAULT_PLAYER_HEIGHT;
                        }
                        else
                        {
                            cameraFloor = DEFAULT_PLAYER_HEIGHT + terrain.collisionHeightData[(int)cloneCamera.CameraPosition.X, (int)cloneCamera.CameraPosition.Z];
                        }
                        if (cloneCamera.CameraPosition.Y < cameraFloor)
                        {
                            player[playerIndex].isFlying = false;
                            cloneCamera.CameraPosition.Y = cameraFloor;
                        }

                    }
                }
            }

            // new fireball code
            if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                particleList.AddBoulder(cloneCamera.CameraPosition, cloneCamera.N.vector);
            }

            // A also selects EARTH_MODE above, so pressing it switches mode and starts the boulder
            // fire wave in the same frame.
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                particleList.boulderFireWaveRadius = 1.0f;
            }

            if (gamePadState.Buttons.X == ButtonState.Pressed)
            {
                terrain.groundWaveRadius = 1.0f;
            }

            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                terrain.fireWaveRadius = 1.0f;
            }
        }

        private void CheckPC(Camera cloneCamera, int playerIndex, float playerSpeed)
        {
            // Simplified movement controls
            // strafing - left/right
            if (keyboardState.IsKeyDown(Keys.A))
            {
                cloneCamera.move(playerSpeed, 0);
            }
            else if (keyboardState.IsKeyDown(Keys.D))
            {
                cloneCamera.move(-playerSpeed, 0);
            }
            // movement - forward/backward
            if (keyboardState.IsKeyDown(Keys.W))
            {
                cloneCamera.move(-playerSpeed);
            }
            else if (keyboardState.IsKeyDown(Keys.S))
            {
                cloneCamera.move(playerSpeed);
            }

            // mouse mods
            // steering x and y updated only if the left mouse button is pressed.

            // new camera movement code
            if (mouseState.LeftButton == ButtonState.Pressed)
            {
                // hack to see if the mouse is locked to an edge
                if (mouseState.X <= 0 || mouseState.X >= Window.ClientBounds.Width - 1 || mouseState.Y <= 0 || mouseState.Y >= Window.ClientBounds.Height - 1)
                {
                    Mouse.SetPosition(Window.ClientBounds.Width / 2, Window.ClientBounds.Height / 2);
                    lastMouseX = Window.ClientBounds.Width / 2;
                    lastMouseY = Window.ClientBounds.Height / 2;
                    mouseState = Mouse.GetState();
                }


                if (lastMouseX != mouseState.X || lastMouseY != mouseState.Y)
                {
                    // The mouse delta is scaled by the window size. Dragging the full window
                    // height changes the angle by 1 radian.
                    cloneCamera.rotate(1.0f * (mouseState.Y - lastMouseY) / (1.0f * Window.ClientBounds.Height),
                    -1.0f * (mouseState.X - lastMouseX) / (1.0f * Window.ClientBounds.Width));
                }
            }
            else
            {
            }
            // The last position is stored even when the button is up, so pressing the button
            // doesn't produce a jump from a stale position.
            lastMouseX = mouseState.X;
            lastMouseY = mouseState.Y;

            // swap between world building and flying - currently there is no gravity for testing
            if (keyboardState.IsKeyDown(Keys.D1))
            {
                player[playerIndex].currentElement = ElementalMode.EARTH_MODE;
            }
            else if (keyboardState.IsKeyDown(Keys.D4))
            {
                player[playerIndex].currentElement = ElementalMode.AIR_MODE;
            }

            if (keyboardState.IsKeyDown(Keys.B))
            {
                particleList.boulderFireWaveRadius = 1.0f;
            }

            if (keyboardState.IsKeyDown(Keys.G))
            {
                terrain.groundWaveRadius = 1.0f;
            }

            if (keyboardState.IsKeyDown(Keys.F))
            {
                terrain.fireWaveRadius = 1.0f;
            }

            // raise ground or fly up
            if (keyboardState.IsKeyDown(Keys.Space))
            {
                if (player[playerIndex].currentElement == ElementalMode.EARTH_MODE)
                {
                    // Space also uses the right trigger's analog strength when player 0's pad is
                    // pressed. Otherwise it applies a fixed 0.5.
                    if (gamePadState.Triggers.Right > 0)
                        terrain.ModTerrain1(gamePadState.Triggers.Right, player[playerIndex]);
                    else
                        terrain.ModTerrain1(0.5f, player[playerIndex]);
                }
                else if (player[playerIndex].currentElement == ElementalMode.AIR_MODE)
                {
                    player[playerIndex].isFlying = true;
                    cloneCamera.changeY(playerSpeed);
                }
            }
            // lower ground or glide down (still giving fly up a priority)
            if (keyboardState.IsKeyDown(Keys.LeftShift))
            {
                if (player[playerIndex].currentElement == ElementalMode.EARTH_MODE)
                {
                    if (gamePadState.Triggers.Left > 0)
                        terrain.ModTerrain1(-gamePadState.Triggers.Left, player[playerIndex]);
                    else
                        terrain.ModTerrain1(-0.5f, player[playerIndex]);
                }
                else if (player[playerIndex].currentElement == ElementalMode.AIR_MODE && player[playerIndex].isFlying == true)
                {
                    cloneCamera.changeY(-playerSpeed);

                    // used to make sure player is at terrain
                    // height AFTER aborting flyin by pressing down too far
                    float cameraFloor;
                    if ((int)cloneCamera.CameraPosition.X >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.X < 0 ||
                    (int)cloneCamera.CameraPosition.Z >= terrain.collisionMapSize || (int)cloneCamera.CameraPosition.Z < 0)
                    {
                        cameraFloor = DEFAULT_PLAYER_HEIGHT;
                    }
                    else
                    {
                        cameraFloor = DEFAULT_PLAYER_HEIGHT + terrain.collisionHeightData[(int)cloneCamera.CameraPosition.X, (int)cloneCamera.CameraPosition.Z];
                    }
                    if (cloneCamera.CameraPosition.Y < cameraFloor)
                    {
                        player[playerIndex].isFlying = false;
                        cloneCamera.CameraPosition.Y = cameraFloor;
                    }

                }
            }

            // new fireball code
            if (keyboardState.IsKeyDown(Keys.Tab))
            {
                particleList.AddBoulder(cloneCamera.CameraPosition, cloneCamera.N.vector);
            }

        }

        private void CheckMouse()
        {
        }

        /// <summary>
        /// Deal with player terrain collision
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="cloneCamera"></param>
        private void TerrainCollision(Camera cloneCamera, int playerIndex)
        {
            // Only N is normalized here. A later move may rely on it being unit length, so after
            // this call its magnitude is always 1.
            cloneCamera.N.normalize();

            if (cloneCamera.CameraPosition.X >= 0 && cloneCamera.CameraPosition.X < terrain.collisionMapSize &&
                cloneCamera.CameraPosition.Z >= 0 && cloneCamera.CameraPosition.Z < terrain.collisionMapSize)
            {
                float triFloor = 0;

                // Samples the 2x2 cell whose upper corner is (x2, z2). Near the far edge x2/z2 are
                // clamped to size-1, so x2-1 and z2-1 stay at or above 0. This assumes
                // collisionMapSize is at least 2.
                int x2 = (int)cloneCamera.CameraPosition.X + 1;
                int z2 = (int)cloneCamera.CameraPosition.Z + 1;
                if (x2 >= terrain.collisionMapSize) x2 = terrain.collisionMapSize - 1;
                if (z2 >= terrain.collisionMapSize) z2 = terrain.collisionMapSize - 1;

                triFloor += terrain.collisionHeightData[x2, z2];
                triFloor += terrain.collisionHeightData[x2 - 1, z2];
                triFloor += terrain.collisionHeightData[x2, z2 - 1];
                triFloor += terrain.collisionHeightData[x2 - 1, z2 - 1];

                // the average triangle floor
                float avgTriFloor = (triFloor / 4) + playerHeight;

                // the floor is the height of the current triangle plus the player height -
                // we compare that to our current height and see if we need to use that as our current height
                // if the player is flying than we allow them to deviate
                float cameraHChange = avgTriFloor - cloneCamera.CameraPosition.Y;

                // drift towards the "avgFloor" level if floor is not much (player height, 40 is good)  bigger than our height
                if (cameraHChange < playerHeight / 2)
                {
                    // Flying players keep their altitude. The check sits inside the threshold
                    // test, so only grounded players are pulled onto the floor.
                    if (!player[playerIndex].isFlying) cloneCamera.changeY(cameraHChange);
                }
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.RenderState.CullMode = CullMode.None; // set default cull mode to none
            for (int p = 0; p < numPlayers; p++)
            {
                graphics.GraphicsDevice.Viewport = viewport[p];
                //set background to blue for now, should ultimately be black with skybox
                graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
                // View and projection must be set before terrain.Draw and DrawViewport, which read
                // ModelViewMatrix and ProjectionMatrix.
                ModelViewMatrix = Matrix.CreateLookAt(player[p].camera.CameraPosition, player[p].camera.ReferencePosition, player[p].camera.U.vector);

                // Projection is rebuilt per viewport from the split size, replacing the
                // display-mode aspect set in Initialize. Without this, split views would appear
                // stretched.
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                    (float)viewport[0].Width / (float)viewport[0].Height,
                    0.3f, 100000); //originally set to 10

                terrain.matProjection = ProjectionMatrix;
                terrain.matView = ModelViewMatrix;


                terrain.Draw(graphics.GraphicsDevice);

                DrawViewport(p, gameTime);
            }
        }

        /// <summary>
        /// Separate's out drawing things specific to each viewport (split screen gameplay rendering) 
        /// </summary>
        /// <param name="viewPortNumber"></param>
        private void DrawViewport(int viewPortNumber, GameTime gameTime)
        {
            // Draw the skysphere
            skySphere.Draw(ModelViewMatrix, ProjectionMatrix);
            //Draw Particles

            particleList.matView = ModelViewMatrix;            
            particleList.matProjection = ProjectionMatrix;
            particleList.Draw();

            // Now draw the other players in the view port
            for (int p1 = 0; p1 < numPlayers; ++p1)
            {
                // Each viewport draws every player except its owner, so a first-person camera
                // never renders its own model.
                if (p1 != viewPortNumber)
                {
                    // Scale 100 for the body versus 2 for the head reflects the two models'
                    // differing native sizes. The head sits 20 units above the camera position.
                    Matrix rotationMatrix = Matrix.CreateScale(player[p1].scale * 100)
                    * Matrix.CreateRotationX((float)player[p1].camera.N.azim)
                    * Matrix.CreateRotationY((float)player[p1].camera.N.colat)
                    * Matrix.CreateTranslation(player[p1].camera.CameraPosition);


                    player[p1].animator.World = rotationMatrix;
                    foreach (ModelMesh mesh in player[p1].animator.Model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.View = ModelViewMatrix;
                            effect.Projection = ProjectionMatrix;
                        }
                    }

                    player[p1].animator.Draw(gameTime);

                    Matrix animCrowMatrix = Matrix.CreateScale(player[p1].scale * 2) * Matrix.CreateRotationX((float)player[p1].camera.N.azim)
                        * Matrix.CreateRotationY((float)player[p1].camera.N.colat)
                        * Matrix.CreateTranslation(player[p1].camera.CameraPosition + new Vector3(0f, 20f, 0f));

                    crowsHead[p1].animator.World = animCrowMatrix;
                    foreach (ModelMesh mesh in crowsHead[p1].animator.Model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.View = ModelViewMatrix;
                            effect.Projection = ProjectionMatrix;
                        }
                    }

                    crowsHead[p1].animator.Draw(gameTime);

                }
            }
        }



    }

    /// <summary>
    /// Class used to describe direction and rotation (think camera rotation mechanics)
    /// </summary>
    public class mVector
    {
        /// <summary>
        /// Copies both the stored vector and its angles. azim/colat must travel with the vector,
        /// because rotate() rebuilds the vector from the angles alone.
        /// </summary>
        public void copy(mVector copyFrom)
        {
            this.azim = copyFrom.azim;
            this.colat = copyFrom.colat;
            this.vector.X = copyFrom.vector.X;
            this.vector.Y = copyFrom.vector.Y;
            this.vector.Z = copyFrom.vector.Z;
        }
        public Vector3 vector = new Vector3();
        public double azim = 0;
        public double colat = 0;

        public mVector()
        {
            azim = 0;
            colat = 0;
        }

        public mVector(mVector copyFrom)
        {
            vector = copyFrom.vector;
            azim = copyFrom.azim;
            colat = copyFrom.colat;
        }


        public float length()
        {
            return vector.Length();
        }

        /// <summary>
        /// Sets the vector without normalizing (good shortcut!)
        /// update later code that calls set to set values (azim and colat are accounted for)
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <param name="zz"></param>
        public void set(float xx, float yy, float zz)
        {
            vector.X = xx;
            vector.Y = yy;
            vector.Z = zz;

            Vector3 tempVector = new Vector3(xx, yy, zz);
            tempVector.Normalize();
            // tempVector is normalized only to derive the angles. The stored vector keeps its
            // original length, as the summary says. A zero input gives NaN components after
            // Normalize, so colat becomes NaN.
            colat = Math.Acos(tempVector.Z);
            // azim is recovered only in these two cases, and every other non-degenerate direction
            // gets azim = 0. So set() followed by setA(azim, colat, length()) need not reproduce
            // the same vector.
            if (Math.Sin(colat) == 0 && vector.X != 0)
                azim = Math.Atan(vector.Y / vector.X);
            else if (Math.Sin(colat) != 0 && vector.X == 0)
                azim = Math.Asin(tempVector.Y / Math.Sin(colat));
            else
                azim = 0;
        }

        /// <summary>
        /// sets the vector and puts all the components in the constraint of  x z>0
        /// (does not normalize)
        /// </summary>
        /// <param name="dAzim"></param>
        /// <param name="dColat"></param>
        /// <param name="dLength"></param>
        public void setA(double dAzim, double dColat, double dLength)
        {
            // Each angle is wrapped once into roughly [0, 2*PI]. A value more than one full turn
            // outside that range stays out of range, but sin and cos still give the same vector.
            if (dColat > 2.0 * Math.PI)
                dColat -= 2.0 * Math.PI;
            if (dAzim > 2.0 * Math.PI)
                dAzim -= 2.0 * Math.PI;
            if (dColat < 0)
                dColat += 2.0 * Math.PI;
            if (dAzim < 0)
                dAzim += 2.0 * Math.PI;

            // Components use the game's own convention, not textbook spherical coordinates. Y
            // depends only on azim, and X and Z share the cos(azim) factor. So azim acts as pitch
            // and colat as heading, and at colat = 0 the vector lies along +Z.
            vector.X = (float)(dLength * Math.Sin(dColat) * Math.Cos(dAzim));
            vector.Y = (float)(dLength * Math.Sin(dAzim));
            vector.Z = (float)(dLength * Math.Cos(dAzim) * Math.Cos(dColat));


            azim = dAzim;
            colat = dColat;
        }

        public void rotate(double dAzim, double dColat)
        {
            // plus or minus does not matter, colat is based on +2Pi == -2Pi
            setA(azim + dAzim, colat + dColat, length());
        }

        public void normalize()
        {
            vector.Normalize();
        }

    }



}

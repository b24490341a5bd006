/*
 * Runs a small shooter in which the player's bee flies over a scrolling lawn, fires at enemy bees
 * arriving from the right and dodges their aimed shots. Update works as a state machine over the
 * title, high-score, credits and game screens. It uses edge-detected key presses and stores the
 * previous keyboard state as its last keyboard step each frame. Draw renders whichever screen that
 * state selects. Player, enemy and bullet objects live in fixed-size pools created once in
 * LoadContent and reused through their Active flags, which ResetGame clears before each run. Hits
 * are found by a cheap bounding-rectangle test followed by a per-pixel alpha overlap test, and
 * finished scores go into an in-memory table of ten entries whose name is typed in on the
 * following frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FlyByShooting
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Number of slots in the enemy pool; at most this many enemies can be on screen, and a
        /// spawn is skipped when every slot is active.
        /// </summary>
        public const int maxBees = 10;
        /// <summary>
        /// Size of each bullet pool, one for the player and one for enemies; when every slot is
        /// active a new shot is dropped.
        /// </summary>
        public const int maxBullets = 200;
        /// <summary>
        /// Sentinel returned by the collision checks when no active bullet touches the target;
        /// being negative, it can never clash with a pool index.
        /// </summary>
        public const int NO_COLLISION = -1;
        /// <summary>
        /// Seconds between explosion animation frames; with 18 frames an explosion lasts about 1.8
        /// seconds of game time.
        /// </summary>
        public const double explosionTime = 0.1;
        /// <summary>
        /// Length of the high-score table; entries are kept sorted from highest to lowest score.
        /// </summary>
        public const int maxHighScores = 10;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        SpriteFont font1;
        SpriteFont font2;

        /// <summary>
        /// Screen currently shown; Update changes it on key presses and Draw picks the renderer
        /// from it.
        /// </summary>
        enum gameStates { TITLESCREEN = 1, HIGHSCORES, CREDITS, GAME };
        gameStates gameState;

        /// <summary>
        /// Enemy wave: phases 1 and 2 spawn weaker and tougher bees, and phase 3 spawns one spider
        /// and at once moves to END_PHASE, which stops spawning until the spider is destroyed and
        /// play returns to PHASE1.
        /// </summary>
        enum gamePhases { PHASE1 = 1, PHASE2, PHASE3, END_PHASE };
        gamePhases gamePhase;

        /// <summary>
        /// Current and previous frame states used by IsKeyPressed to detect a key going down;
        /// prevKeyboardState is updated only at the end of Update.
        /// </summary>
        private KeyboardState currentKeyboardState;
        private KeyboardState prevKeyboardState;
        /// <summary>
        /// Separate pair of states used only by EnterName, so typing a name has its own edge
        /// detection, starting from the state recorded when the high score was inserted.
        /// </summary>
        private KeyboardState oldNameKeyboardState;
        private KeyboardState currentNameKeyboardState;

        Texture2D TitleScreenTitle;
        Texture2D TitleScreenMenu1;
        Texture2D TitleScreenMenu2;
        Texture2D TitleBee1a;
        Texture2D TitleBee1b;
        Texture2D TitleBee2;
        Texture2D TitleBee3;

        /// <summary>
        /// Seconds of game time since the current run started; explosion timers are absolute values
        /// on this clock.
        /// </summary>
        private double gameTimer;
        private bool gameOver = false;
        /// <summary>
        /// Toggled on every Update, so the title bee alternates between its two textures on every
        /// frame.
        /// </summary>
        private bool beeFlap = false;

        /// <summary>
        /// Kills in the current run; it also drives phase changes through scoreToNextPhase.
        /// </summary>
        private int score;
        /// <summary>
        /// Score at which the next phase step happens; it starts at 10 and rises by 10 each time it
        /// is reached.
        /// </summary>
        private int scoreToNextPhase;

        /// <summary>
        /// Makes Update start the background music once, on its first frame.
        /// </summary>
        private bool firstUpdate = true;
        private bool MusicOn = true;

        /// <summary>
        /// Set to the final score when a finished game is left with Q.
        /// </summary>
        private int ReachedScore;
        /// <summary>
        /// Row of the high-score table being edited and highlighted, or -1 when there is none.
        /// </summary>
        private int HighScorePos = -1;
        /// <summary>
        /// True while the player types a name for a new high score; M and Q are ignored meanwhile
        /// so they can be typed.
        /// </summary>
        private bool NameEditing = false;

        Song Music1;

        Texture2D Fence;
        Texture2D Grass;

        /// <summary>
        /// Scroll offsets in pixels, wrapped to stay just under one tile width so the repeated
        /// tiles always cover the screen.
        /// </summary>
        double fencePos;
        double grassPos;

        /// <summary>
        /// Played once whenever the player or an enemy starts exploding.
        /// </summary>
        SoundEffect soundEffect;
        /// <summary>
        /// Sprite sheet from which Draw cuts 35 by 50 pixel explosion frames chosen by
        /// ExplodeProgress.
        /// </summary>
        Texture2D Explosion;
        
        /// <summary>
        /// Seconds gathered toward the next spawn roll; reset to zero each time a roll is made.
        /// </summary>
        double spawnTimer;

        Texture2D BulletTexture;
        /// <summary>
        /// Pixel colors of the bullet texture in row-major order, read once so IntersectPixels can
        /// test alpha without reading the GPU texture each frame.
        /// </summary>
        Color[] BulletTextureData;
        /// <summary>
        /// Center of the bullet texture, used as the pivot in collision transforms.
        /// </summary>
        Vector2 BulletOrigin;

        Texture2D Bullet1EnemyTexture;
        Color[] Bullet1EnemyTextureData;
        Vector2 Bullet1EnemyOrigin;

        /// <summary>
        /// One row of the high-score table.
        /// </summary>
        private class HighScore
        {
            public string name;
            public int score;
        }
        /// <summary>
        /// State of one flying bee, used both for the player and for each enemy slot, including the
        /// spider.
        /// </summary>
        private class Bee
        {
            public bool Active;
            public bool Spider;
            /// <summary>
            /// Hits left before the bee explodes; each colliding bullet subtracts one.
            /// </summary>
            public int Strength;
            public Vector2 Position;
            /// <summary>
            /// Rotation in degrees; among enemies only the spider's changes, turning it as it
            /// hovers.
            /// </summary>
            public int Angle;
            public Texture2D Texture;
            public Texture2D GunTexture;
            /// <summary>
            /// Row-major pixel colors of Texture for per-pixel collision; must hold Width * Height
            /// entries.
            /// </summary>
            public Color[] TextureData;
            public Vector2 Origin;
            /// <summary>
            /// World transform and its axis-aligned bounds, rebuilt by the collision checks on each
            /// call before they are used.
            /// </summary>
            public Matrix Transform;
            public Rectangle Rectangle;
            public bool Exploding;
            /// <summary>
            /// Explosion frame index from 0 to 17; reaching 18 removes the bee.
            /// </summary>
            public int ExplodeProgress;
            /// <summary>
            /// gameTimer value at which the next explosion frame is shown.
            /// </summary>
            public double ExplosionTimer;
        }
        /// <summary>
        /// One shot in a bullet pool; inactive slots are reused by the next spawn.
        /// </summary>
        private class Bullet
        {
            public bool Active;
            public Vector2 Position;
            /// <summary>
            /// Flight direction in degrees, set only for enemy bullets; player bullets always move
            /// straight right.
            /// </summary>
            public int Angle;
        }
        /// <summary>
        /// The player's bee, created in LoadContent and reset by ResetGame for each run.
        /// </summary>
        Bee Player1;
        /// <summary>
        /// Fixed pools filled in LoadContent; their entries are never replaced, only switched on
        /// and off through Active.
        /// </summary>
        Bee[] EnemyBees = new Bee[maxBees];
        Bullet[] Player1Bullets = new Bullet[maxBullets];
        Bullet[] EnemyBullets = new Bullet[maxBullets];
        HighScore[] HighScores = new HighScore[maxHighScores];

        /// <summary>
        /// Shared generator for the spawn and enemy firing rolls.
        /// </summary>
        Random random = new Random();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The back buffer is 20 pixels taller than the 600-pixel play area so the score line
            // at y 600 sits below it.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 620;
            graphics.ApplyChanges();

            gameState = gameStates.TITLESCREEN;
            spawnTimer = 0;

            // Seeds the table with descending placeholder scores 100, 90, down to 10, so at first
            // any score of at least 10 enters the table.
            for (int i = 0; i < maxHighScores; i++)
            {
                HighScores[i] = new HighScore();
                HighScores[i].name = "Nobody";
                HighScores[i].score = 100 - i * 10;
            }
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font1 = Content.Load<SpriteFont>(@"fonts\SpriteFont1");
            font2 = Content.Load<SpriteFont>(@"fonts\SpriteFont2");

            Music1 =  Content.Load<Song>(@"sounds\Montego");
            // Makes the song loop; playback itself starts on the first Update.
            MediaPlayer.IsRepeating = true;
            
            TitleScreenTitle = Content.Load<Texture2D>(@"misc\TitleLogo");
            TitleScreenMenu1 = Content.Load<Texture2D>(@"misc\TitleMenu1");
            TitleScreenMenu2 = Content.Load<Texture2D>(@"misc\TitleMenu2");

            TitleBee1a = Content.Load<Texture2D>(@"bees\BeeYellow1");
            TitleBee1b = Content.Load<Texture2D>(@"bees\BeeYellow2");
            TitleBee2 = Content.Load<Texture2D>(@"bees\BeeRed1");
            TitleBee3 = Content.Load<Texture2D>(@"bees\BeeGreen1");

            Fence = Content.Load<Texture2D>(@"misc\Fence1");
            Grass = Content.Load<Texture2D>(@"misc\grassBackground");

            soundEffect = Content.Load<SoundEffect>(@"sounds\explosion-02");
            Explosion = Content.Load<Texture2D>(@"misc\TheExplosion");
          
            BulletTexture = Content.Load<Texture2D>(@"bullets\Bullet1");
            Bullet1EnemyTexture = Content.Load<Texture2D>(@"bullets\Bullet1Yellow");

            // GetData copies the texture pixels so per-pixel collisions can be tested on the CPU;
            // the array length must equal width times height.
            BulletTextureData = new Color[BulletTexture.Width * BulletTexture.Height];
            BulletTexture.GetData(BulletTextureData);

            // Integer division, so for an odd size the pivot sits half a pixel left of or above
            // the true center.
            BulletOrigin = new Vector2(BulletTexture.Width / 2, BulletTexture.Height / 2);

            Bullet1EnemyTextureData = new Color[Bullet1EnemyTexture.Width * Bullet1EnemyTexture.Height];
            Bullet1EnemyTexture.GetData(Bullet1EnemyTextureData);

            Bullet1EnemyOrigin = new Vector2(Bullet1EnemyTexture.Width / 2, Bullet1EnemyTexture.Height / 2);

            // Player1 and the pools must exist before ResetGame runs at the end of this method,
            // since it writes into them.
            Player1 = new Bee();
            Player1.Active = true;
            Player1.Position.X = 50;
            Player1.Position.Y = 200;
            Player1.Angle = 0;
            Player1.Texture = Content.Load<Texture2D>("bees/BeeYellow1");
            Player1.GunTexture = Content.Load<Texture2D>("guns/gun1");

            Player1.TextureData = new Color[Player1.Texture.Width * Player1.Texture.Height];
            Player1.Texture.GetData(Player1.TextureData);
            Player1.Origin = new Vector2(Player1.Texture.Width / 2, Player1.Texture.Height / 2);

            for (int x = 0; x < maxBees; x++)
            {
                EnemyBees[x] = new Bee();
                EnemyBees[x].Active = false;
            }
            for (int x = 0; x < maxBullets; x++)
            {
                Player1Bullets[x] = new Bullet();
                Player1Bullets[x].Active = false;
            }
            for (int x = 0; x < maxBullets; x++)
            {
                EnemyBullets[x] = new Bullet();
                EnemyBullets[x].Active = false;
            }

            // Puts score, phase, player and pools into their starting state; Update calls it again
            // whenever a new game starts.
            ResetGame();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Length of this frame in seconds; scrolling, spawning and explosions use it, while
            // bees, the player and player bullets move a fixed amount per frame.
            double timeElapsed = gameTime.ElapsedGameTime.TotalSeconds;
            gameTimer += timeElapsed;

            // Enemy bullet step in whole pixels for this frame; at 60 frames per second 200 *
            // 0.0167 = 3.33 truncates to 3 pixels.
            int BulletSpeed = (int)(200 * gameTime.ElapsedGameTime.TotalSeconds);

            int i;

            if (beeFlap == false) beeFlap = true; else beeFlap = false;

            currentKeyboardState = Keyboard.GetState();
            // The gamepad Back button and Escape both quit from any screen.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Allows the game to exit
            currentKeyboardState = Keyboard.GetState();

            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                this.Exit();
            }

            if (firstUpdate == true)
            {
                MediaPlayer.Play(Music1); //background music
                firstUpdate = false;
            }

            // S key starts the game
            if (gameState == gameStates.TITLESCREEN && IsKeyPressed(Keys.S))
            {
                // A fresh run: ResetGame clears the previous game's objects, and gameTimer
                // restarts so explosion timers compare against the new clock.
                ResetGame();
                gameState = gameStates.GAME;
                gameTimer = 0;// start of the actual game, not app start
            }
            // H key for high scores
            if (gameState == gameStates.TITLESCREEN && IsKeyPressed(Keys.H))
            {
                // H and C act only on the title screen; once one of these branches changes the
                // state, the later checks no longer match in that frame.
                gameState = gameStates.HIGHSCORES;
            }
            // C key or view credits
            if (gameState == gameStates.TITLESCREEN && IsKeyPressed(Keys.C))
            {
                gameState = gameStates.CREDITS;
            }
            // M pauses or resumes the song on any screen, unless a name is being typed.
            if (IsKeyPressed(Keys.M) && NameEditing == false )
            {
                if (MusicOn)
                {
                    MusicOn = false;
                    MediaPlayer.Pause();
                }
                else
                {
                    MusicOn = true;
                    MediaPlayer.Resume();
                }
            }
            // Q key returns back to titlescreen
            if (IsKeyPressed(Keys.Q) && NameEditing == false)
            {
                // Q after a game over opens the high-score screen; from any other screen, or
                // during a running game, Q goes to the title.
                if (gameOver && gameState == gameStates.GAME)
                {
                    gameState = gameStates.HIGHSCORES;
                    ReachedScore = score;
                    // Worked example with the starting table 100 down to 10 and a score of 55: 55
                    // is not below the last entry 10, so the loop walks up past 10, 20, 30, 40 and
                    // 50 and stops at i = 4 (60); the score goes to row 5, and rows 5 to 8 shift
                    // down to 6 to 9, dropping the old last entry. A tie is placed above the equal
                    // existing score.
                    if (score < HighScores[maxHighScores - 1].score)
                        HighScorePos = -1; //no high score changes
                    else
                    {
                        //find correct position to insert high score 
                        for (i = maxHighScores - 1; i >= 0 && HighScores[i].score <= score; i--) ;
                        HighScorePos = i + 1;
                        //move the lower scores down
                        for (int j = maxHighScores - 1; j > HighScorePos; j--)
                        {
                            // Copies from the bottom upward so each entry is moved before it is
                            // overwritten.
                            HighScores[j].name = HighScores[j - 1].name;
                            HighScores[j].score = HighScores[j - 1].score;
                        }
                        // The name starts empty and is typed in through EnterName on the following
                        // frames; the Q that is down now is not typed into it.
                        HighScores[HighScorePos].name = "";
                        HighScores[HighScorePos].score = score; 
                        currentNameKeyboardState = currentKeyboardState;
                    }
                    // Editing starts only when a row was inserted; otherwise the screen just shows
                    // the table.
                    if (HighScorePos != -1)
                        NameEditing = true;  
                }
                else
                    gameState = gameStates.TITLESCREEN;
            }
            // On the frame of insertion this already runs EnterName once, and because
            // currentNameKeyboardState was just set from this frame's keys, the held Q counts as
            // old.
            if (gameState == gameStates.HIGHSCORES)
            {
                if (NameEditing == true && HighScorePos != -1)
                    EnterName(HighScorePos);
            }

            // Gameplay advances only while a game runs and is not over; after game over the game
            // screen stays frozen with its game-over message until Q.
            if (gameOver == false && gameState == gameStates.GAME)
            {
                // At most one phase step per frame: with the first threshold of 10, score 10 moves
                // PHASE1 to PHASE2 and score 20 moves PHASE2 to PHASE3; in later phases the
                // threshold still rises by 10 without changing the phase.
                if (score >= scoreToNextPhase)
                {
                    if (gamePhase == gamePhases.PHASE1) gamePhase = gamePhases.PHASE2;
                    else
                        if (gamePhase == gamePhases.PHASE2) gamePhase = gamePhases.PHASE3;
                    scoreToNextPhase += 10;
                }

                //scrolling background
                fencePos += 50 * timeElapsed;
                // Fence tiles are 337 pixels apart, so wrapping at 337 makes the jump back to 0
                // invisible; the grass uses 320-pixel tiles and wraps at 319.
                if (fencePos >= 337) fencePos = 0;

                grassPos += 20 * timeElapsed;
                if (grassPos >= 319) grassPos = 0;

                // Fresh states for held movement keys and the gamepad; these are level checks, not
                // edge checks.
                KeyboardState keyboardState = Keyboard.GetState();
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

                //check for player1 explosion
                if (Player1.Exploding == true)
                {
                    // An exploding player can neither move nor be hit; the explosion advances one
                    // frame per explosionTime and ends the game after the 18th.
                    if (gameTimer > Player1.ExplosionTimer)
                    {
                        Player1.ExplodeProgress++;
                        if (Player1.ExplodeProgress == 18)
                        {
                            Player1.Active = false;
                            Player1.Exploding = false;
                            gameOver = true;
                        }

                        Player1.ExplosionTimer = gameTimer + explosionTime;
                    }
                }
                else
                {
                    //check player position
                    if (keyboardState.IsKeyDown(Keys.Left) || gamePadState.DPad.Left == ButtonState.Pressed)
                        Player1.Position.X -= 3;
                    if (keyboardState.IsKeyDown(Keys.Right) || gamePadState.DPad.Right == ButtonState.Pressed)
                        Player1.Position.X += 3;
                    if (keyboardState.IsKeyDown(Keys.Up) || gamePadState.DPad.Up == ButtonState.Pressed)
                        Player1.Position.Y -= 3;
                    if (keyboardState.IsKeyDown(Keys.Down) || gamePadState.DPad.Down == ButtonState.Pressed)
                        Player1.Position.Y += 3;

                    // Movement is 3 pixels per frame, not scaled by time; the clamp keeps the
                    // player's center inside 0..800 by 0..600.
                    Player1.Position = Vector2.Clamp(Player1.Position, new Vector2(0, 0), new Vector2(800, 600));

                    //check for collisions of the player versus enemy bullet
                    i = CheckPlayerWithBulletCollision();
                    // Only one bullet counts per frame, and its slot is freed whether or not the
                    // hit was fatal; with Strength 3 from ResetGame, the third hit starts the
                    // explosion.
                    if (i != NO_COLLISION)
                    {
                        Player1.Strength--;
                        if (Player1.Strength == 0)
                        {
                            soundEffect.Play();
                            Player1.Exploding = true;
                            Player1.ExplodeProgress = 0;
                            Player1.ExplosionTimer = gameTimer + explosionTime;
                        }
                        //remove the bullet
                        EnemyBullets[i].Active = false;
                    }
                }

                //spawn of enemy bees
                spawnTimer += timeElapsed;
                // Each time more than 0.6 s has built up, a roll of 0..3 is made and only a 1
                // spawns, so on average one enemy appears about every 2.4 s; between rolls i is
                // forced to 0.
                if (spawnTimer > 0.6)
                {
                    spawnTimer = 0;
                    i = RandomNumber(0, 3);
                }
                else
                {
                    i = 0;
                }
                // Nothing spawns in END_PHASE, that is, until the spider is destroyed.
                if (i == 1 && gamePhase != gamePhases.END_PHASE)
                {
                    // Look for an inactive enemy bee and spawn
                    for (int x = 0; x < maxBees; x++)
                    {
                        // Takes the first free slot; the break below makes a roll spawn at most
                        // one enemy.
                        if (EnemyBees[x].Active == false)
                        {
                            //spawn the enemy bee at some randowm position
                            EnemyBees[x].Active = true;
                            // Enemies start just past the right edge at 850, at a random height
                            // from 0 to 500.
                            EnemyBees[x].Position.X = 850;
                            EnemyBees[x].Position.Y = RandomNumber(0, 500);

                            EnemyBees[x].Angle = 0;
                            
                            //select the enemy bee type
                            if (gamePhase == gamePhases.PHASE1)
                            {
                                // Phase 1 spawns red bees that die in one hit.
                                EnemyBees[x].Spider = false;
                                EnemyBees[x].Texture = Content.Load<Texture2D>("bees/BeeRed1");
                                EnemyBees[x].Strength = 1;
                                // TextureData and Origin are rebuilt on each spawn since the slot
                                // may last have held another enemy type.
                                EnemyBees[x].TextureData = new Color[EnemyBees[x].Texture.Width * EnemyBees[x].Texture.Height];
                                EnemyBees[x].Texture.GetData(EnemyBees[x].TextureData);
                                EnemyBees[x].Origin = new Vector2(EnemyBees[x].Texture.Width / 2, EnemyBees[x].Texture.Height / 2);
                                EnemyBees[x].GunTexture = Content.Load<Texture2D>("guns/gun1Left");
                            }
                            if (gamePhase == gamePhases.PHASE2)
                            {
                                EnemyBees[x].Spider = false;
                                EnemyBees[x].Texture = Content.Load<Texture2D>("bees/BeeGreen1");
                                // Phase 2 bees need two hits.
                                EnemyBees[x].Strength = 2;
                                EnemyBees[x].TextureData = new Color[EnemyBees[x].Texture.Width * EnemyBees[x].Texture.Height];
                                EnemyBees[x].Texture.GetData(EnemyBees[x].TextureData);
                                EnemyBees[x].Origin = new Vector2(EnemyBees[x].Texture.Width / 2, EnemyBees[x].Texture.Height / 2);
                                EnemyBees[x].GunTexture = Content.Load<Texture2D>("guns/gun1Left");
                            }
                            if (gamePhase == gamePhases.PHASE3)
                            {
                                // The spider needs 50 hits and starts at (900, 200); switching to
                                // END_PHASE at once keeps a second spider from spawning while this
                                // one lives.
                                EnemyBees[x].Spider = true;
                                EnemyBees[x].Texture = Content.Load<Texture2D>("bees/Spider");
                                EnemyBees[x].Strength = 50;
                                EnemyBees[x].TextureData = new Color[EnemyBees[x].Texture.Width * EnemyBees[x].Texture.Height];
                                EnemyBees[x].Texture.GetData(EnemyBees[x].TextureData);
                                EnemyBees[x].Origin = new Vector2(EnemyBees[x].Texture.Width / 2, EnemyBees[x].Texture.Height / 2);
                                EnemyBees[x].GunTexture = Content.Load<Texture2D>("guns/gun1Left");

                                EnemyBees[x].Position.X = 900;
                                EnemyBees[x].Position.Y = 200;

                                gamePhase = gamePhases.END_PHASE;
                            }
                            break;
                        }
                    }
                }

                // Player could shoot
                // Look for an inactive bullet and spawn
                if (IsKeyPressed(Keys.F) || gamePadState.Buttons.A ==  ButtonState.Pressed)
                {
                    // F fires once per key press through IsKeyPressed, while gamepad A is checked
                    // as held and so fires on every frame it is down; each shot takes the first
                    // free slot, 28 pixels right of and 5 below the player's position.
                    for (int x = 0; x < maxBullets; x++)
                    {
                        if (Player1Bullets[x].Active == false)
                        {
                            Player1Bullets[x].Active = true;
                            Player1Bullets[x].Position.X = Player1.Position.X + 28;
                            Player1Bullets[x].Position.Y = Player1.Position.Y + 5;
                            break;
                        }
                    }
                }

                //check for bee explosions
                for (int x = 0; x < maxBees; x++)
                {
                    if (EnemyBees[x].Active == true)
                    {
                        // Live enemies move, check for hits and may shoot; exploding ones only
                        // advance their animation.
                        if (EnemyBees[x].Exploding == false)
                        {
                            //move the enemy bee
                            if (EnemyBees[x].Spider == false)
                            {
                                // Bees fly left 3 pixels per frame and free their slot once past x
                                // = -50, fully off screen.
                                EnemyBees[x].Position.X -= 3;
                                if (EnemyBees[x].Position.X < -50) EnemyBees[x].Active = false;
                                EnemyBees[x].Position.Y -= 0;
                                EnemyBees[x].Angle = 0;
                            }
                            else
                            {
                                // The spider drifts left 2 pixels per frame until it reaches x
                                // 500, then holds there while turning 5 degrees per frame.
                                if (EnemyBees[x].Position.X > 500) EnemyBees[x].Position.X -= 2;

                                EnemyBees[x].Position.Y -= 0;
                                EnemyBees[x].Angle += 5;
                            }
                            //check for collisions of the enemy bee versus player bullet
                            i = CheckEnemyBeeWithBulletCollision(x);
                            // CheckEnemyBeeWithBulletCollision returns the index of the first
                            // player bullet touching this enemy, so at most one bullet hits each
                            // enemy per frame.
                            if (i != NO_COLLISION)
                            {
                                EnemyBees[x].Strength--;
                                if (EnemyBees[x].Strength == 0)
                                {
                                    // Score rises by one per kill whatever the enemy type, the
                                    // spider included.
                                    score++;

                                    soundEffect.Play();
                                    EnemyBees[x].Exploding = true;
                                    EnemyBees[x].ExplodeProgress = 0;
                                    EnemyBees[x].ExplosionTimer = gameTimer + explosionTime;
                                    // Killing the spider restarts the wave cycle with red bees.
                                    if (EnemyBees[x].Spider == true) gamePhase = gamePhases.PHASE1;
                                }
                                //Remove the Bullet
                                Player1Bullets[i].Active = false;
                            }
                            else
                            {   
                                //check for spawn of enemy bullet
                                int bulletSpawnProb = 100;
                                // Each frame a bee that was not hit shoots with chance 1 in 101,
                                // since RandomNumber(0, 100) has 101 outcomes; the spider shoots
                                // with chance 1 in 21.
                                if (EnemyBees[x].Spider == true) bulletSpawnProb = 20;

                                if (RandomNumber(0, bulletSpawnProb) == 1)
                                {
                                    //spawn an enemy bullet
                                    for (int y = 0; y < maxBullets; y++)
                                    {
                                        if (EnemyBullets[y].Active == false)
                                        {
                                            // Enemy bullets appear 28 pixels left of and 5 below
                                            // the shooter and are aimed at where the player is at
                                            // that moment.
                                            EnemyBullets[y].Active = true;
                                            EnemyBullets[y].Position.X = EnemyBees[x].Position.X - 28;
                                            EnemyBullets[y].Position.Y = EnemyBees[x].Position.Y + 5;
                                            //calculate angle towards player
                                            double radians = Math.Atan2(EnemyBullets[y].Position.Y - Player1.Position.Y, EnemyBullets[y].Position.X - Player1.Position.X);
                                            // Atan2 of bullet minus player gives the direction
                                            // from the player to the bullet, and adding 180
                                            // degrees turns it toward the player. Example: bullet
                                            // at (800, 205) and player at (50, 205) give 0
                                            // degrees, so Angle is 180 and the bullet moves
                                            // straight left.
                                            double degrees = MathHelper.ToDegrees((float)radians);
                                            EnemyBullets[y].Angle = 180 + Convert.ToInt32(degrees);

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            /*bee is exploding*/
                            if (gameTimer > EnemyBees[x].ExplosionTimer)
                            {
                                // Same 18-frame timing as the player's explosion; the slot is
                                // freed only when the animation completes, so an exploding enemy
                                // still holds its slot.
                                EnemyBees[x].ExplodeProgress++;
                                if (EnemyBees[x].ExplodeProgress == 18)
                                {
                                    EnemyBees[x].Active = false;
                                    EnemyBees[x].Exploding = false;
                                }
                                EnemyBees[x].ExplosionTimer = gameTimer + explosionTime;
                            }
                        }
                    }
                }

                //update player's bullets
                foreach (Bullet Bullet in Player1Bullets)
                {
                    if (Bullet.Active == true)
                    {
                        // Player bullets move 10 pixels per frame to the right and are freed past
                        // x 810.
                        Bullet.Position.X += 10;
                        if (Bullet.Position.X > 810)
                            Bullet.Active = false;
                    }
                }

                //update enemy bullets
                foreach (Bullet Bullet in EnemyBullets)
                {
                    if (Bullet.Active == true)
                    {
                        // Steps BulletSpeed pixels along Angle; at 180 degrees cos is -1 and sin
                        // is 0, so only X drops, by BulletSpeed.
                        Bullet.Position.X += (float)(BulletSpeed * Math.Cos(MathHelper.ToRadians(Bullet.Angle)));
                        Bullet.Position.Y += (float)(BulletSpeed * Math.Sin(MathHelper.ToRadians(Bullet.Angle)));

                        // Bullets that leave the play area by more than 10 pixels left, right or
                        // above, or go below y 600, free their slot.
                        if (Bullet.Position.X < -10 || Bullet.Position.X > 810 ||
                            Bullet.Position.Y < -10 || Bullet.Position.Y > 600)
                            Bullet.Active = false;
                    }
                }
            }

            // Must stay the last keyboard step in Update: IsKeyPressed on the next frame compares
            // against this value, and saving it earlier would hide this frame's presses.
            prevKeyboardState = currentKeyboardState;

            base.Update(gameTime);
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // At most one branch matches since gameState holds one value; each screen method
            // clears the device and begins and ends its own sprite batch.
            if (gameState == gameStates.TITLESCREEN)
            {
                DrawTitleScreen();
            }
            if (gameState == gameStates.HIGHSCORES)
            {
                DrawHighScoresScreen();
            }
            if (gameState == gameStates.CREDITS)
            {
                DrawCreditsScreen();
            }
            if (gameState == gameStates.GAME)
            {
                // Everything is drawn in call order within one batch, so later draws cover earlier
                // ones: text, grass rows, player, enemies, bullets, and the fence last on top.
                GraphicsDevice.Clear(Color.CornflowerBlue);

                spriteBatch.Begin();
                
                //score
                spriteBatch.DrawString(font1, "Score: " + score.ToString(), new Vector2(10, 600), Color.White);
                if (gameOver)
                {
                    spriteBatch.DrawString(font1, "Game Over (press Q)", new Vector2(300, 600), Color.Red);
                }

                // Four 320-pixel grass tiles per row, shifted left by grassPos; as grassPos stays
                // below 319 they start at or left of x 0 and reach past the right edge. Rows are
                // at y 120 and 360.
                spriteBatch.Draw(Grass, new Vector2((int)(0 - grassPos), 120), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(320 - grassPos), 120), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(640 - grassPos), 120), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(960 - grassPos), 120), Color.White);

                spriteBatch.Draw(Grass, new Vector2((int)(0 - grassPos), 360), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(320 - grassPos), 360), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(640 - grassPos), 360), Color.White);
                spriteBatch.Draw(Grass, new Vector2((int)(960 - grassPos), 360), Color.White);

                //draw the player
                if (Player1.Active == true)
                {
                    if (Player1.Exploding)
                    {
                        // The explosion sheet holds 18 frames of 35 by 50 pixels in three rows of
                        // six. Example: progress 8 is in the second row (y 50) at column 2, giving
                        // source rectangle (70, 50, 35, 50); the offset of (18, 25) roughly
                        // centers the frame on the position.
                        if (Player1.ExplodeProgress < 6)
                            spriteBatch.Draw(Explosion, new Vector2(Player1.Position.X - 18, Player1.Position.Y - 25), new Rectangle(Player1.ExplodeProgress * 35, 0, 35, 50), Color.White);
                        else
                            if (Player1.ExplodeProgress < 12)
                                spriteBatch.Draw(Explosion, new Vector2(Player1.Position.X - 18, Player1.Position.Y - 25), new Rectangle((Player1.ExplodeProgress - 6) * 35, 50, 35, 50), Color.White);
                            else
                                spriteBatch.Draw(Explosion, new Vector2(Player1.Position.X - 18, Player1.Position.Y - 25), new Rectangle((Player1.ExplodeProgress - 12) * 35, 100, 35, 50), Color.White);

                    }
                    else
                    {
                        // Drawn around the texture center at 0.67 scale with the bee's angle, the
                        // same origin, scale and rotation the collision transform uses.
                        spriteBatch.Draw(Player1.Texture, Player1.Position, null, Color.White, MathHelper.ToRadians(Player1.Angle), Player1.Origin, 0.67f, SpriteEffects.None, 0f);
                        // The gun is drawn unrotated at a fixed offset from the player's position.
                        spriteBatch.Draw(Player1.GunTexture, new Vector2(Player1.Position.X - 3, Player1.Position.Y + 8), Color.White);
                    }
                }

                //draw the enemy bees
                foreach (Bee bee in EnemyBees)
                {
                    if (bee.Active == true)
                    {
                        if (bee.Exploding)
                        {
                            // Same frame selection as the player's explosion above.
                            if (bee.ExplodeProgress < 6)
                                spriteBatch.Draw(Explosion, new Vector2(bee.Position.X - 18, bee.Position.Y - 25), new Rectangle(bee.ExplodeProgress * 35, 0, 35, 50), Color.White);
                            else
                                if (bee.ExplodeProgress < 12)
                                    spriteBatch.Draw(Explosion, new Vector2(bee.Position.X - 18, bee.Position.Y - 25), new Rectangle((bee.ExplodeProgress - 6) * 35, 50, 35, 50), Color.White);
                                else
                                    spriteBatch.Draw(Explosion, new Vector2(bee.Position.X - 18, bee.Position.Y - 25), new Rectangle((bee.ExplodeProgress - 12) * 35, 100, 35, 50), Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bee.Texture, bee.Position, null, Color.White, MathHelper.ToRadians(bee.Angle), bee.Origin, 0.67f, SpriteEffects.None, 0f);
                            // Spiders have no gun sprite.
                            if (bee.Spider == false)
                                spriteBatch.Draw(bee.GunTexture, new Vector2(bee.Position.X - 23, bee.Position.Y + 5), Color.White);
                        }
                    }
                }

                //draw the player bullets
                foreach (Bullet Bullet in Player1Bullets)
                {
                    if (Bullet.Active == true)
                    {
                        // Bullets are drawn with Position as their top-left corner.
                        spriteBatch.Draw(BulletTexture, Bullet.Position, Color.White);
                    }
                }

                //draw the enemy bullets
                foreach (Bullet Bullet in EnemyBullets)
                {
                    if (Bullet.Active == true)
                    {
                        spriteBatch.Draw(Bullet1EnemyTexture, Bullet.Position, Color.White);
                    }
                }

                //draw the fence
                spriteBatch.Draw(Fence, new Vector2((int)(-27 - fencePos), 300), Color.White);
                // Fence tiles 337 pixels apart, the first starting 27 pixels left of the screen,
                // drawn last so sprites pass behind them.
                spriteBatch.Draw(Fence, new Vector2((int)(310 - fencePos), 300), Color.White);
                spriteBatch.Draw(Fence, new Vector2((int)(647 - fencePos), 300), Color.White);
                spriteBatch.Draw(Fence, new Vector2((int)(984 - fencePos), 300), Color.White);
                spriteBatch.End();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Title screen: logo, two menu images and a group of bees at fixed spots, every bee at
        /// 0.67 scale with no rotation.
        /// </summary>
        private void DrawTitleScreen()
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            spriteBatch.Draw(TitleScreenTitle, new Rectangle(230, 20, TitleScreenTitle.Width, TitleScreenTitle.Height), Color.White);
            spriteBatch.Draw(TitleScreenMenu1, new Rectangle(260, 360, TitleScreenMenu1.Width, TitleScreenMenu1.Height), Color.White);
            spriteBatch.Draw(TitleScreenMenu2, new Rectangle(260, 445, TitleScreenMenu2.Width, TitleScreenMenu2.Height), Color.White);
            // beeFlap flips on every Update, so this bee swaps wing textures every frame.
            if (beeFlap)
            {
                spriteBatch.Draw(TitleBee1a, new Vector2(230 , 220), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(TitleBee1b, new Vector2(230 , 220), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            }
            spriteBatch.Draw(TitleBee2, new Vector2(450, 250), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee2, new Vector2(600, 220), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee2, new Vector2(740, 240), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee2, new Vector2(550, 210), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee2, new Vector2(540, 280), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);

            spriteBatch.Draw(TitleBee3, new Vector2(460, 190), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee3, new Vector2(650, 210), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);
            spriteBatch.Draw(TitleBee3, new Vector2(590, 270), null, Color.White, MathHelper.ToRadians(0), new Vector2(0, 0), 0.67f, SpriteEffects.None, 0f);

            spriteBatch.DrawString(font1, "(c) 2011: J. Sample", new Vector2(650, 550), Color.Red);
            spriteBatch.DrawString(font1, "www.gamestudio.example", new Vector2(650, 565), Color.Red);
            // The version shown is read from the running assembly's metadata.
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            spriteBatch.DrawString(font1, "Version: " + version, new Vector2(650, 580), Color.Red);
            spriteBatch.End();
        }
        /// <summary>
        /// Lists the table from row 0 down, 20 pixels apart, with the row whose name is being typed
        /// in red.
        /// </summary>
        private void DrawHighScoresScreen()
        {
            GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();
            spriteBatch.DrawString(font2, "High Scores", new Vector2(300, 200), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);

            for (int i = 0; i < maxHighScores; i++)
            {
                if (HighScorePos == i) spriteBatch.DrawString(font2, HighScores[i].name + " - " + HighScores[i].score.ToString(), new Vector2(300, 260 + (i * 20)), Color.Red, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
                else spriteBatch.DrawString(font2, HighScores[i].name + " - " + HighScores[i].score.ToString(), new Vector2(300, 260 + (i * 20)), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
            }

            spriteBatch.DrawString(font1, "Press Q to return to title screen", new Vector2(300, 500), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Static credits text; Q returns to the title through Update.
        /// </summary>
        private void DrawCreditsScreen()
        {
            GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();

            spriteBatch.DrawString(font2, "Credits:", new Vector2(300, 200), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font2, "Programming: Jan Sample", new Vector2(300, 250), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font2, "Music: Kevin MacLeod", new Vector2(300, 290), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font2, "Song title: Montego", new Vector2(300, 310), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font2, "Grass: www.backgroundsarchive.com", new Vector2(300, 350), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);

            spriteBatch.DrawString(font1, "Press Q to return to title screen", new Vector2(300, 500), Color.Black, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so max + 1 makes both bounds reachable:
        /// RandomNumber(0, 3) yields 0, 1, 2 or 3.
        /// </summary>
        int RandomNumber(int min, int max)
        {
            return random.Next(min, max + 1);
        }
        /// <summary>
        /// True only on the first frame a key is down; while it is held, prevKeyboardState also has
        /// it down and the result is false.
        /// </summary>
        private bool IsKeyPressed(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key) &&
            prevKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// Restores the start of a run: zero score, the first phase with its threshold at 10, the
        /// player at (50, 200) with 3 hits left, and every enemy and bullet slot free.
        /// </summary>
        void ResetGame()
        {
            score = 0;
            scoreToNextPhase = 10;
            gameOver = false;
            gamePhase = gamePhases.PHASE1;

            fencePos = 0;
            grassPos = 0;

            //reset the player
            Player1.Active = true;
            // Clearing Exploding lets a player who died in the last game move and be hit again.
            Player1.Exploding = false;
            Player1.Position.X = 50;
            Player1.Position.Y = 200;

            for (int i = 0; i < maxBees; i++)
            {
                EnemyBees[i].Active = false;
                EnemyBees[i].Exploding = false;
                EnemyBees[i].ExplodeProgress = 0;
            }
            for (int i = 0; i < maxBullets; i++)
            {
                Player1Bullets[i].Active = false;
            }
            for (int i = 0; i < maxBullets; i++)
            {
                EnemyBullets[i].Active = false;
            }

            // The player survives two hits; the third starts the explosion.
            Player1.Strength = 3;
        }

        /// <summary>
        /// Applies one frame of typing to the name at row ListPos. Enter ends editing and removes
        /// the highlight, Backspace drops the last character, and Space, A to Z and 0 to 9 append
        /// while the name is shorter than 20 characters. Letters are added as their upper-case key
        /// names and digit keys as their number; other keys are ignored.
        /// </summary>
        private void EnterName(int ListPos)
        {
            // Shifting the previous state first means only keys that went down since the last call
            // count, so a held key adds one character.
            oldNameKeyboardState = currentNameKeyboardState;
            currentNameKeyboardState = Keyboard.GetState();

            Keys[] keys = currentNameKeyboardState.GetPressedKeys();
            foreach (Keys key in keys)
            {
                //we are looking for newly pressed ones
                if (oldNameKeyboardState.IsKeyUp(key))
                {
                    if (key == Keys.Enter)
                    {
                        NameEditing = false;
                        HighScorePos = -1;
                    }
                    else
                        if (key == Keys.Back)
                        {
                            // Backspace on an empty name does nothing.
                            if (HighScores[ListPos].name.Length > 0)
                                HighScores[ListPos].name = HighScores[ListPos].name.Remove(HighScores[ListPos].name.Length - 1, 1);
                        }
                        else
                            if (key == Keys.Space)
                            {
                                if (HighScores[ListPos].name.Length < 20)
                                    HighScores[ListPos].name = HighScores[ListPos].name.Insert(HighScores[ListPos].name.Length, " ");
                            }
                            else
                                if (HighScores[ListPos].name.Length < 20 && ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9)))
                                {
                                    // Keys.D0 through Keys.D9 are consecutive, so subtracting D0
                                    // gives the digit; for example D7 - D0 is 7, appending "7".
                                    if (key >= Keys.D0 && key <= Keys.D9)
                                        HighScores[ListPos].name = HighScores[ListPos].name + (key - Keys.D0).ToString();
                                    else
                                        HighScores[ListPos].name = HighScores[ListPos].name + key.ToString();

                                }
                }
            }
        }
        /// <summary>
        /// Returns the index of the first active player bullet whose opaque pixels overlap enemy
        /// beeID, or NO_COLLISION, and stores the enemy's transform and bounding rectangle on the
        /// bee.
        /// </summary>
        public int CheckEnemyBeeWithBulletCollision(int beeID)
        {
            // The bee transform matches how Draw renders it: shift the center to the origin, scale
            // by 0.67, rotate by Angle, then move to Position.
            int colliderID = NO_COLLISION;

            //Calculate transform for this enemy bee
            EnemyBees[beeID].Transform = Matrix.CreateTranslation(new Vector3(-EnemyBees[beeID].Origin, 0f)) *
                Matrix.CreateScale(0.67f) * 
                Matrix.CreateRotationZ(MathHelper.ToRadians(EnemyBees[beeID].Angle)) * 
                Matrix.CreateTranslation(new Vector3(EnemyBees[beeID].Position.X, EnemyBees[beeID].Position.Y, 0f));

            // Calculate the bounding rectangle of this bee in world space
            EnemyBees[beeID].Rectangle= CalculateBoundingRectangle(new Rectangle(0, 0, EnemyBees[beeID].Texture.Width, EnemyBees[beeID].Texture.Height), EnemyBees[beeID].Transform);
            // For each bullet the rectangle test runs first and the costly pixel test only when
            // the rectangles overlap; inactive bullets are skipped.
            for (int bulletID = 0; bulletID < maxBullets; bulletID++)
            {
                // Calculate transform for this player bullet
                Matrix bulletTransform = Matrix.CreateTranslation(new Vector3(-BulletOrigin, 0f)) *
                    Matrix.CreateRotationZ(MathHelper.ToRadians(0)) *
                    Matrix.CreateTranslation(new Vector3(Player1Bullets[bulletID].Position, 0f));

                Rectangle bulletRectangle = CalculateBoundingRectangle(new Rectangle(0, 0, BulletTexture.Width, BulletTexture.Height), bulletTransform);

                if (Player1Bullets[bulletID].Active == true)
                {
                    if (EnemyBees[beeID].Rectangle.Intersects(bulletRectangle))
                    {
                        if (IntersectPixels(EnemyBees[beeID].Transform, EnemyBees[beeID].Texture.Width, EnemyBees[beeID].Texture.Height, EnemyBees[beeID].TextureData,
                                            bulletTransform, BulletTexture.Width, BulletTexture.Height, BulletTextureData))
                        {
                            colliderID = bulletID;
                        }
                    }
                }
                // Setting bulletID to maxBullets ends the loop after the first hit, so the lowest
                // index wins.
                if (colliderID >= 0) bulletID = maxBullets;
            }
            return colliderID;
        }

        /// <summary>
        /// Same scheme as CheckEnemyBeeWithBulletCollision, but tests Player1 against the enemy
        /// bullet pool; Update frees the returned bullet and lowers the player's Strength.
        /// </summary>
        public int CheckPlayerWithBulletCollision()
        {
            int colliderID = NO_COLLISION;

            //Calculate transform for this player ship
            Player1.Transform = Matrix.CreateTranslation(new Vector3(-Player1.Origin, 0f)) *
                Matrix.CreateScale(0.67f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(Player1.Angle)) *
                Matrix.CreateTranslation(new Vector3(Player1.Position.X, Player1.Position.Y, 0f));

            // Calculate the bounding rectangle of this bee in world space
            Player1.Rectangle = CalculateBoundingRectangle(new Rectangle(0, 0, Player1.Texture.Width, Player1.Texture.Height), Player1.Transform);
            for (int bulletID = 0; bulletID < maxBullets; bulletID++)
            {
                // Calculate transform for this enemy bullet
                Matrix bulletTransform = Matrix.CreateTranslation(new Vector3(-Bullet1EnemyOrigin, 0f)) *
                    Matrix.CreateRotationZ(MathHelper.ToRadians(0)) *
                    Matrix.CreateTranslation(new Vector3(EnemyBullets[bulletID].Position, 0f));

                Rectangle bulletRectangle = CalculateBoundingRectangle(new Rectangle(0, 0, Bullet1EnemyTexture.Width, Bullet1EnemyTexture.Height), bulletTransform);

                if (EnemyBullets[bulletID].Active == true)
                {
                    if (Player1.Rectangle.Intersects(bulletRectangle))
                    {
                        if (IntersectPixels(Player1.Transform, Player1.Texture.Width, Player1.Texture.Height, Player1.TextureData,
                                            bulletTransform, Bullet1EnemyTexture.Width, Bullet1EnemyTexture.Height, Bullet1EnemyTextureData))
                        {
                            colliderID = bulletID;
                        }
                    }
                }
                if (colliderID >= 0) bulletID = maxBullets;
            }
            return colliderID;
        }

        /// <summary>
        /// Returns the axis-aligned rectangle enclosing rectangle after transform, by transforming
        /// its four corners and taking their min and max. Example: a 60 by 40 texture with origin
        /// (30, 20), scale 0.67 and no rotation at (400, 300) has corners from (379.9, 286.6) to
        /// (420.1, 313.4), giving (379, 286, 40, 26) as the int casts truncate.
        /// </summary>
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle,
                                                    Matrix transform)
        {
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            // Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                        Vector2.Min(leftBottom, rightBottom));
            // Min and max over all four corners are needed because under rotation any corner can
            // be the extreme one.
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                        Vector2.Max(leftBottom, rightBottom));

            // Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y,
                                (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        /// <summary>
        /// Returns true as soon as a pixel of A and the pixel of B it lands on both have nonzero
        /// alpha, and false when no such pair exists. Each data array must be row-major with width
        /// times height entries, and transformB must be invertible since A is mapped into B's space
        /// through its inverse. A is walked pixel by pixel by adding fixed step vectors instead of
        /// transforming every pixel.
        /// </summary>
        public static bool IntersectPixels(Matrix transformA, int widthA, int heightA, Color[] dataA,
                                            Matrix transformB, int widthB, int heightB, Color[] dataB)
        {
            // Calculate a matrix which transforms from A's local space into
            // world space and then into B's local space
            Matrix transformAToB = transformA * Matrix.Invert(transformB);

            // When a point moves in A's local space, it moves in B's local space with a
            // fixed direction and distance proportional to the movement in A.
            // This algorithm steps through A one pixel at a time along A's X and Y axes
            // Calculate the analogous steps in B:
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, transformAToB);
            // stepX and stepY are how far B's coordinates move per pixel of A; with a bee scaled
            // by 0.67 and an unscaled bullet, each step is 0.67 of a bullet pixel.
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);

            // Calculate the top left corner of A in B's local space
            // This variable will be reused to keep track of the start of each row
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transformAToB);

            // For each row of pixels in A
            for (int yA = 0; yA < heightA; yA++)
            {
                // Start at the beginning of the row
                Vector2 posInB = yPosInB;

                // For each pixel in this row
                for (int xA = 0; xA < widthA; xA++)
                {
                    // Round to the nearest pixel
                    int xB = (int)System.Math.Round(posInB.X);
                    // Rounds to the nearest B pixel; positions that round outside B are skipped.
                    int yB = (int)System.Math.Round(posInB.Y);

                    // If the pixel lies within the bounds of B
                    if (0 <= xB && xB < widthB &&
                        0 <= yB && yB < heightB)
                    {
                        // Get the colors of the overlapping pixels
                        Color colorA = dataA[xA + yA * widthA];
                        // Both arrays are indexed row-major as x plus y times width.
                        Color colorB = dataB[xB + yB * widthB];

                        // If both pixels are not completely transparent,
                        if (colorA.A != 0 && colorB.A != 0)
                        {
                            // then an intersection has been found
                            return true;
                        }
                    }

                    // Move to the next pixel in the row
                    posInB += stepX;
                }

                // Move to the next row
                yPosInB += stepY;
            }

            // No intersection found
            return false;
        }
    }
}

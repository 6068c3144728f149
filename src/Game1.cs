using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.IO;
using System.Xml;

using System.Threading;
using System.Xml.Serialization;

using ProjectIsagoras.Source;
using ProjectIsagoras.Source.Mayas;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.Boss;
using ProjectIsagoras.Source.AtaquesEspeciales;

using System.Globalization;


namespace ProjectIsagoras
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        float elapsed;

        bool finishedLoading = false;
        bool check_changes = false;

        float _FPS;
        float _TotalTime;
        float _DisplayFPS;

        float _MIN_FPS = 9999f;
        
        public Game1()
        {
            cGameParams.graphics = new GraphicsDeviceManager(this);
            
            cGameParams.content = new ContentManager(Services);
            // All config XML floats are parsed with the Spanish culture, so decimals use a comma.
            cGameParams.floatParser = new CultureInfo("es-ES");
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Game Manager
            
            cGameParams.gameManager = new cGameManager();
            cGameParams.fuentes = new cFonts();
            cGameParams.fuentes.load();

            cGameParams.button_A = cGameParams.content.Load<Texture2D>("Content/textures/xboxControllerButtonA");
            cGameParams.button_B = cGameParams.content.Load<Texture2D>("Content/textures/xboxControllerButtonB");
            cGameParams.button_X = cGameParams.content.Load<Texture2D>("Content/textures/xboxControllerButtonX");

            // GamerServices must be running before the Guide and profile checks in Update.
            GamerServicesDispatcher.Initialize(Services);
            
            
            
            base.Initialize();
        }


        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Cargamos configuracion de pantalla
            System.IO.Stream stream = System.IO.File.OpenRead("Content/GameElements/config.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);

            XmlNodeList nodes;
            nodes = xmlDoc.GetElementsByTagName("screen");
            // With several screen elements the last one wins.
            foreach (XmlElement nodeActual in nodes)
            {
                cGameParams.width = int.Parse(nodeActual.GetAttribute("width"));
                cGameParams.height = int.Parse(nodeActual.GetAttribute("height"));

                cGameParams.graphics.PreferredBackBufferWidth = cGameParams.width;
                cGameParams.graphics.PreferredBackBufferHeight = cGameParams.height;
                cGameParams.graphics.IsFullScreen = ("yes" == nodeActual.GetAttribute("fullscreen"));
            }
            stream.Close();
            stream.Dispose();

            //Es aqui para intentar que solo sobrecargue la primera vez
            cGameParams.graphics.ApplyChanges();

            cGameParams.bloom.LoadContent();

            cGameParams.menu.load();

            // Cargamos niveles en otro hilo de ejecucion
            Thread loadContent = new Thread(new ThreadStart(() =>
            {
                cGameParams.gameManager.loadXML();

                cGameParams.camera.activateMenuMode();

                finishedLoading = true;
                cGameParams.gameManager.finishedLoading= finishedLoading;
            }));

            loadContent.Start();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            if (unloadAllContent)
            {
                cGameParams.content.Unload();  
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // While the guide is visible we only update the GamerServices dispatcher
            // Este codigo sirve para solventar el problema de la guide
            if (Guide.IsVisible)
            {
                // While the Guide is open only the dispatcher runs and the game is frozen. After
                // the Guide closes, trial status and profiles are checked again.
                GamerServicesDispatcher.Update();
                check_changes = true;
                return;
            }
            if (check_changes)
            {
                // If the game left trial mode during a demo, the menu is rebuilt and play returns
                // to the main menu.
                if (!Guide.IsTrialMode && cGameParams.menu.isDemo)
                {
                    cGameParams.menu.reset(Guide.IsTrialMode);
                    cGameParams.estado_menu.setEstado(MenuState.MAIN);
                    cGameParams.estado_juego.setEstado(GameState.MENU);
                }

                cGameParams.gameManager.check_profiles();
                check_changes = false;
            }

            

            // Frame time in seconds from whole ms and whole seconds, e.g. 1 s 16 ms gives 1.016;
            // sub-millisecond parts are dropped.
            elapsed = (gameTime.ElapsedGameTime.Milliseconds + gameTime.ElapsedGameTime.Seconds * 1000) / 1000.0f;
            
            cGameParams.gameManager.update(elapsed);

            

            // Compruebo si tengo que salir del juego
             if (cGameParams.estado_juego.estado_actual == GameState.EXIT)
             {
                 this.Exit();
             }

             GamerServicesDispatcher.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            cGameParams.graphics.GraphicsDevice.Clear(Color.White);

            cGameParams.gameManager.render((gameTime.ElapsedGameTime.Milliseconds + gameTime.ElapsedGameTime.Seconds * 1000) / 1000.0f);

            // FPS counts use real time, so frames are counted once per real second and the lowest
            // count is kept in _MIN_FPS.
            float elapsed = (float)gameTime.ElapsedRealTime.TotalSeconds;

            _TotalTime += elapsed;

            if (_TotalTime >= 1.0f){

                if (_FPS < _MIN_FPS) { _MIN_FPS = _FPS; }

                _DisplayFPS = _FPS;

                _FPS = 0;

                _TotalTime = 0;

            }

                _FPS++;

            base.Draw(gameTime);
        }
    }
}

/*
 * Runs the game's per-frame update and render by dispatching on two nested state machines:
 * cGameParams.estado_juego for the top level (intro, menu, loading, playing, exit) and, while
 * playing, cGameParams.estado_partida (normal, kame, bullet time, cinematic, game over, end of
 * level, gamepad disconnected). The constructor builds the shared subsystems and stores them in
 * static cGameParams fields, which every other method reads through. loadXML must run before any
 * level loads or the loading screen is drawn, because it fills the levels array and the loading
 * texture. newGame and nextLevel switch to LOADING; update_LOADING then starts loadLevel's
 * background thread each frame until levelLoaded turns true, and waits for A. Each frame, update
 * advances the active state and render draws it, always resetting depth and blend states first.
 */
#region using statements

using System;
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
using ProjectIsagoras.Source.Boss;
using ProjectIsagoras.Source.Player;
using ProjectIsagoras.Source.Terreno;
using ProjectIsagoras.Source.Escuadrones;

using ProjectIsagoras.Source.Cinematicas;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.ParticleSystem.Gestores;
using ProjectIsagoras.Source.ENI;
using ProjectIsagoras.Source.AtaquesEspeciales;
using ProjectIsagoras.Source.Armas;
using ProjectIsagoras.Source.Efectos.Bloom;
using ProjectIsagoras.Source.Data;

#endregion

namespace ProjectIsagoras
{
    /// <summary>
    /// Keeps per-level data, timers and input latches; the game objects themselves live in static
    /// cGameParams fields that this class creates and then reads.
    /// </summary>
    class cGameManager
    {
        /// <summary>
        /// One entry per level element in game.xml, indexed by cGameParams.iLevel (0-based), while
        /// each cLevel.num is 1-based and is what the level loaders receive.
        /// </summary>
        private cLevel[] levels;
        /// <summary>
        /// The same object is also published as cGameParams.gui by the constructor.
        /// </summary>
        private cGUI gui;

        /// <summary>
        /// Only update_INTRO reads it: the intro does not advance until this is true and introTime
        /// has run out. Nothing in this class sets it to true.
        /// </summary>
        public bool finishedLoading = false;
        /// <summary>
        /// Number of dots after "Loading", cycling 0, 1, 2, 3, 0. render_INIT and render_LOADING
        /// share it, along with tiempo_de_cambio.
        /// </summary>
        int puntos_loading = 0;
        
        /// <summary>
        /// Length of bullet time in real seconds, read from the tiempo attribute of the bullet
        /// element in game.xml.
        /// </summary>
        float bulletTime = 0f;
        /// <summary>
        /// Real time accumulated in bullet time. It is reset when bullet time ends and in
        /// nextLevel.
        /// </summary>
        float currentTime = 0f;
        /// <summary>
        /// Time spent in END_LEVEL. It is reset on the loader thread when a level starts loading,
        /// so the five-second delay applies to each level.
        /// </summary>
        float endingTime = 0f;
        /// <summary>
        /// Countdown until the next dot change in the loading text. It is decremented in the render
        /// methods, not in update.
        /// </summary>
        float tiempo_de_cambio = 0.150f;
        /// <summary>
        /// Counts down in update_INTRO. Once it goes below zero, render_INIT fades in the loading
        /// text using -introTime as the time past zero.
        /// </summary>
        float introTime = 2.0f;
        /// <summary>
        /// Countdown shown as GAME OVER before returning to the menu. It is set back to 5 when it
        /// expires, ready for the next game over.
        /// </summary>
        float dieTime = 5f;
        Texture2D logo;
        Texture2D loading;
        public int scoreTotal = 0;
        /// <summary>
        /// Latch shared by every Escape check: pressing sets it, and the action fires on the later
        /// frame when the key is seen up.
        /// </summary>
        bool  escapePressed = false;
        /// <summary>
        /// Threshold distance between the two players, read from game.xml, below which
        /// check_players' partner check_fusion powers up both players' shots.
        /// </summary>
        float distancia_de_fusion;
        /// <summary>
        /// Set true at the end of the loader thread and cleared by newGame and nextLevel.
        /// update_LOADING and render_LOADING read it on the main thread.
        /// </summary>
        bool levelLoaded = false;
        /// <summary>
        /// Guards loadLevel so only one loader thread starts while a load is in progress.
        /// </summary>
        bool isLoading = false;

       
        /// <summary>
        /// Press latches for joining with Start. p1_start_pressed is also reused by update_LOADING
        /// as the latch for the A button.
        /// </summary>
        bool p1_start_pressed, p2_start_pressed;
        /// <summary>The pad on which each player's Start was pressed, the one its release is awaited on.</summary>
        PlayerIndex p1_start_pad, p2_start_pad;

        #region Constructor
        /// <summary>
        /// Must run after cGameParams.graphics and cGameParams.content are assigned, since it
        /// creates the SpriteBatch from the graphics device and loads the logo texture through
        /// content.
        /// </summary>
        public cGameManager()
        {

            // Starts at the first level. loadXML can override this with the optional currentLevel
            // element.
            cGameParams.iLevel = 0;

            cGameParams.light = new cLight();
            cGameParams.bloom = new BloomComponent();
            cGameParams.particleManager = new cParticleManager();
            cGameParams.camera = new cCamera();
            cGameParams.escenario = new cScrolling();
            
            cGameParams.player1 = new cPlayer(1, PlayerIndex.One);
            cGameParams.player2 = new cPlayer(2, PlayerIndex.Two);

            gui = new cGUI();
            cGameParams.gui = gui;

            cGameParams.disparos = new cProyectiles();
            cGameParams.squadrons = new cSquadronManager();
            cGameParams.difficultData = new cRepositoriDifficultData();
            cGameParams.colorArma = new cColorArma();
            cGameParams.Sounds = new cSoundManager();

            cGameParams.sb = new SpriteBatch(cGameParams.graphics.GraphicsDevice);
            cGameParams.mManager = new cMeshManager();

            cGameParams.Conversaciones = new cConversations();
            cGameParams.cinematicasManager = new cCinematicasManager();
            // The menu receives the trial flag at construction; nextLevel separately checks
            // Guide.IsTrialMode on each call.
            cGameParams.menu = new cMenu(Guide.IsTrialMode);

            // Loaded here rather than in loadXML because render_INIT draws the logo during the
            // intro, before loadXML has necessarily run.
            logo = cGameParams.content.Load<Texture2D>("Content/textures/logo");

            // The game starts in INTRO/menu flow, so the camera starts in menu mode; update_INTRO
            // sets it again before advancing.
            cGameParams.camera.activateMenuMode();
            cGameParams.curveManager = new cCurveManager();

            cDebugForms.InitializeGraphics(cGameParams.graphics.GraphicsDevice,50);
            cGameParams.bossManager = new cBossManager();

            cGameParams.explosionManager = new cExplosionManager();
            cGameParams.chispasImpactoManager = new cChispaManager();
                        
            cGameParams.eniManager = new cENIManager();

            cGameParams.estado_juego = new cEstado();
            cGameParams.estado_menu = new cEstadoMenu();
            cGameParams.estado_partida = new cEstadoPlaying();

            cGameParams.kame = new cKame();
            cGameParams.storage = new cStorageManager();

        }
        #endregion

        #region loading Xml data
        /// <summary>
        /// Reads the global settings from game.xml: per-level music, light and loading-screen text;
        /// the bullet-time length; the fusion distance; an optional start level; then enemy lives,
        /// weapon colours and difficulty data. After that it has the subsystems load their own
        /// data. The first game element is required, and each level needs song, light and loading
        /// children. bullet, distanciaDeFusion, enemigos, colores and dificultad are required as
        /// well. A missing required element yields a null element, and the first member access on
        /// it throws.
        /// </summary>
        public void loadXML()
        {
            Stream s;
            s =  File.OpenRead("Content/GameElements/game.xml");

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while parsing.
            doc.XmlResolver = null;
            doc.Load(s);

            XmlNodeList nodes = doc.GetElementsByTagName("game");

            XmlNodeList levelsNode;

            // GetElementsByTagName matches descendants at any depth, so every level element under
            // game counts, in document order.
            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("level");

            // Level numbers start at 1 while the array starts at 0. For three level elements this
            // gives levels[0..2] with num 1, 2 and 3.
            int i = 1;
            levels = new cLevel[levelsNode.Count];
            foreach (XmlElement levelNodeElement in levelsNode)
            {
                cLevel level = new cLevel();
                level.num = i;

                level.musicLevel = new cMusicLevel();
                XmlElement songElement = (XmlElement)levelNodeElement.GetElementsByTagName("song")[0];
                // inicio is optional and is only assigned when present; cuerpo and final are read
                // without a check.
                if (songElement.HasAttribute("inicio"))
                {
                    level.musicLevel.inicio = songElement.GetAttribute("inicio");
                }

                level.musicLevel.cuerpo = songElement.GetAttribute("cuerpo");
                level.musicLevel.final = songElement.GetAttribute("final");
               
               
                level.light = new cLight();
                XmlElement lightElement = (XmlElement)levelNodeElement.GetElementsByTagName("light")[0];
                level.light.loadXML(lightElement);

                XmlElement loadingElement = (XmlElement)(levelNodeElement.GetElementsByTagName("loading")[0]);
                level.loading_title = loadingElement.GetAttribute("title");
                // InnerText joins all text inside the loading element. render_LOADING draws it as
                // the level description.
                level.loding_text = loadingElement.InnerText;

                levels[i - 1] = level;
                i++;
            }
            // levelsNode is reused below for each unrelated single-element lookup; only the first
            // match of each tag is read.
            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("bullet");
            bulletTime = float.Parse( ((XmlElement)levelsNode[0]).GetAttribute("tiempo"), cGameParams.floatParser);

            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("distanciaDeFusion");
            distancia_de_fusion = float.Parse(((XmlElement)levelsNode[0]).GetAttribute("value"), cGameParams.floatParser);

            // Optional element: when present, its id becomes the starting level index, which is
            // 0-based because it indexes levels directly.
            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("currentLevel");
            if (levelsNode.Count > 0)
            {
                cGameParams.iLevel = int.Parse(((XmlElement)levelsNode[0]).GetAttribute("id"));
            }
            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("enemigos");
            cGameParams.squadrons.loadLifes((XmlElement)levelsNode[0]);
            
            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("colores");
            cGameParams.colorArma.loadXML((XmlElement)levelsNode[0]);

            levelsNode = ((XmlElement)nodes[0]).GetElementsByTagName("dificultad");
            cGameParams.difficultData.loadXML((XmlElement)levelsNode[0]);

            // These subsystems load their own files only after the game-wide XML values above are
            // in place.
            cGameParams.curveManager.load();
            cGameParams.particleManager.load();

            cGameParams.disparos.initialize();

            cGameParams.kame.loadXML();
            cGameParams.Sounds.load();
            gui.load();
            // Background for render_LOADING, which needs this method to have run first.
            loading = cGameParams.content.Load<Texture2D>("Content/textures/gui/LoadingLevel");
            s.Close();
            s.Dispose();
        }
        #endregion
        #region new game/level/ load level
        /// <summary>
        /// Resets both players and the GUI, then goes to LOADING. update_LOADING starts the loader
        /// because levelLoaded is false. It does not touch iLevel, so the level loaded is whatever
        /// index iLevel currently holds: 0 from the constructor or after finishing the game, or the
        /// currentLevel value from game.xml.
        /// </summary>
        public void newGame()
        {
            scoreTotal = 0;
            cGameParams.player1.reset();
            cGameParams.player2.reset();

            // Only player 1 starts active; a second pad joins later through check_players.
            cGameParams.player2.player_state = PlayerState.INACTIVO;
          
            gui.reset();
            levelLoaded = false;
            
            // In demo mode the stored top level is not read.
            if (!cGameParams.menu.isDemo)
            {
                cGameParams.storage.load_top_level();
            }
            
            cGameParams.estado_juego.setEstado(GameState.LOADING);
        }
        /// <summary>
        /// Advances after a level ends. In trial mode it goes straight to the EXIT menu. In
        /// level-test mode it returns to the main menu after increasing iLevel. Otherwise, past
        /// index 4 the game is complete: the top level and both scores are saved, iLevel returns to
        /// 0, and credits are shown. Any other index saves progress and reloads through LOADING.
        /// levels must therefore hold at least five entries, since indices up to 4 are loaded.
        /// </summary>
        public void nextLevel()
        {
            currentTime = 0f;            
            if (!Guide.IsTrialMode)
            {
                cGameParams.iLevel++;
                // Test mode still increases iLevel, so the next game started from the menu loads
                // the following level.
                if (cGameParams.estado_juego.modo_prueba_niveles)
                {
                    cGameParams.estado_menu.pausa = false;
                    cGameParams.estado_juego.setEstado(GameState.MENU);
                    cGameParams.estado_menu.setEstado(MenuState.MAIN);
                }
                else
                    if (cGameParams.iLevel > 4)
                    {
                        //Hemos completado el juego :D
                        if ((cGameParams.iLevel - 1)> cGameParams.TOP_LEVEL)
                        {
                            cGameParams.storage.save_top_level(cGameParams.iLevel-1);
                        }

                        cGameParams.storage.save_score(cGameParams.player1.name, cGameParams.player1.Puntos);
                        cGameParams.storage.save_score(cGameParams.player2.name, cGameParams.player2.Puntos);

                        cGameParams.iLevel = 0;
                        cGameParams.estado_menu.pausa = false;
                        cGameParams.estado_juego.setEstado(GameState.MENU);
                        cGameParams.estado_menu.setEstado(MenuState.CREDITOS);
                        
                    }
                    else
                    {
                        // iLevel - 1 is the index of the level just finished. For example,
                        // finishing index 1 makes iLevel 2; with TOP_LEVEL at 0, 1 > 0 saves 1.
                        if ((cGameParams.iLevel - 1) > cGameParams.TOP_LEVEL)
                        {
                            cGameParams.storage.save_top_level(cGameParams.iLevel - 1);
                        }
                        // Clearing levelLoaded makes the next update_LOADING start a loader thread
                        // for the new iLevel.
                        levelLoaded = false;
                        cGameParams.estado_juego.setEstado(GameState.LOADING);
                        //Cambiamos de nivel.
                        //Guardamos estado actual del jugador.
                        cGameParams.storage.save_score(cGameParams.player1.name, cGameParams.player1.Puntos);
                        cGameParams.storage.save_score(cGameParams.player2.name, cGameParams.player2.Puntos);

                        cGameParams.player1.reset_to_level();//Puntos  + vidas
                        cGameParams.player2.reset_to_level();//Puntos  + vidas
                    }
            }
            else
            {
                cGameParams.estado_menu.pausa = false;
                cGameParams.estado_juego.setEstado(GameState.MENU);
                cGameParams.estado_menu.setEstado(MenuState.EXIT);
               
            }
        }
        /// <summary>
        /// Starts a background thread that loads everything for levels[iLevel] while update and
        /// render keep running, so render_LOADING can animate. update_LOADING calls this every
        /// frame until levelLoaded is true; the two flags let at most one thread start per load.
        /// The thread passes the level's 1-based num to each loader, reopens game.xml for the
        /// player settings, clears leftover shots and effects, and only then sets levelLoaded.
        /// </summary>
        public void loadLevel()
        {
            if (!isLoading && !levelLoaded)
            {
                isLoading = true;
                Thread loaderThread = new Thread(new ThreadStart(
                () =>
                {
                    endingTime = 0f;
                    // The level's light, built in loadXML, replaces the shared light object.
                    cGameParams.light = levels[cGameParams.iLevel].light;
                    cGameParams.mManager.loadMeshes(levels[cGameParams.iLevel].num);

                    cGameParams.squadrons.loadXML(levels[cGameParams.iLevel].num);

                    cGameParams.Conversaciones.loadXML(levels[cGameParams.iLevel].num);
                    cGameParams.escenario.loadXML(levels[cGameParams.iLevel].num);
                    cGameParams.cinematicasManager.loadXML(levels[cGameParams.iLevel].num);
                    cGameParams.eniManager.loadXML(levels[cGameParams.iLevel].num);

                    cGameParams.camera.loadXml(levels[cGameParams.iLevel].num);
                    // Camera settings come from the level file just loaded, so both resets must
                    // follow loadXml.
                    cGameParams.camera.resetSweet();
                    cGameParams.camera.resetCamera();
                    cGameParams.Sounds.setMusic(levels[cGameParams.iLevel].musicLevel);
                    cGameParams.bossManager.loadXML(levels[cGameParams.iLevel].num);

                    Stream s;
                    // game.xml is parsed again here only to read the player1 and player2 elements,
                    // which loadXML does not use.
                    s = File.OpenRead("Content/GameElements/game.xml");

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(s);
                    s.Close();

                    XmlNodeList nodes;

                    nodes = doc.GetElementsByTagName("player1");
                    cGameParams.player1.load((XmlElement)nodes[0]);

                    nodes = doc.GetElementsByTagName("player2");
                    cGameParams.player2.load((XmlElement)nodes[0]);

                    // Shots, explosions, sparks and particles from the previous level are cleared
                    // so none carry over.
                    cGameParams.disparos.reset();
                    cGameParams.explosionManager.reset();
                    cGameParams.chispasImpactoManager.reset();
                    cGameParams.particleManager.reset();
                    
                    // Set only after every load and reset above, so the continue prompt never
                    // appears while the level is still partly loaded.
                    levelLoaded = true;
                    isLoading = false;

                }));
                loaderThread.Start();
            }
        }
       
        #endregion


        #region update game state

        /// <summary>
        /// Applies only when both players are active. Under distancia_de_fusion, both get a strong
        /// shot whose factor falls linearly from 0.8 at zero distance to 0 at the threshold.
        /// Otherwise both get a weak shot with 0. With distancia_de_fusion 100 and players 25
        /// apart, the factor is (100 - 25) / 100 = 0.75, scaled to 0.6. If either player is
        /// inactive, neither setter runs and the last values stay.
        /// </summary>
        private void check_fusion()
        {
            if( cGameParams.player1.player_state!= PlayerState.INACTIVO &&
                cGameParams.player2.player_state!= PlayerState.INACTIVO)
            {                
                //no puede ser inactivo /muerto
                float distancia;
                Vector3.Distance(ref cGameParams.player1.posicion, ref cGameParams.player2.posicion, out distancia);
                if (distancia < distancia_de_fusion)
                {
                    float factor = ( distancia_de_fusion - distancia ) / distancia_de_fusion;
                    factor = factor* 0.80f;
                    cGameParams.player1.setDisparoFuerte(factor);
                    cGameParams.player2.setDisparoFuerte(factor);
                }
                else
                {
                    cGameParams.player1.setDisparoDebil(0);
                    cGameParams.player2.setDisparoDebil(0);
                }
            }
        }

        /// <summary>
        /// Checks if a gamepad has pressed the button start.
        /// </summary>
        private void check_players(float elapsed)
        {
            PlayerIndex c;

            // Player 2 is checked before player 1. Neither branch changes player_state: joining
            // only assigns the pad and puts that player's GUI box into CONTROL_MODE.
            if (cGameParams.player2.player_state == PlayerState.INACTIVO)
            {
                // All four pads are scanned, skipping the pad already owned by the other player. A
                // player joins on the release of Start, not the press, on the pad that pressed it.
                // The loop breaks as soon as a pad is pressed, so the release is seen on a later
                // frame.
                for (c = PlayerIndex.One; c <= PlayerIndex.Four; c++)
                {
                    if (GamePad.GetState(c).Buttons.Start == ButtonState.Pressed && c != cGameParams.player1.player_index)
                    {
                       
                        this.p2_start_pressed = true;
                        this.p2_start_pad = c;
                        break;
                    }
                    if (GamePad.GetState(c).Buttons.Start == ButtonState.Released &&
                        c == this.p2_start_pad && this.p2_start_pressed == true)
                    {
                        
                        this.p2_start_pressed = false;
                        cGameParams.player2.player_index = c;
                        gui.setState(2, GUI_BOX_STATE.CONTROL_MODE);
                    }
                }
            }
            else
            {
                // An active player is updated here instead of in the callers, and its press latch
                // is cleared so a stale press cannot reassign its pad later.
                cGameParams.player2.update(elapsed);
                this.p2_start_pressed = false;
            }

            // Mirror of the player 2 scan, excluding player 2's pad instead.
            if (cGameParams.player1.player_state == PlayerState.INACTIVO)
            {
                for (c = PlayerIndex.One; c <= PlayerIndex.Four; c++)
                {
                    if (GamePad.GetState(c).Buttons.Start == ButtonState.Pressed &&
                        c != cGameParams.player2.player_index)
                    {
                        this.p1_start_pressed = true;
                        this.p1_start_pad = c;
                        break;
                    }
                    if (GamePad.GetState(c).Buttons.Start == ButtonState.Released &&
                        c == this.p1_start_pad && this.p1_start_pressed == true)
                    {
                        this.p1_start_pressed = false;
                        cGameParams.player1.player_index = c;
                        gui.setState(1, GUI_BOX_STATE.CONTROL_MODE);
                    }
                }

            }
            else
            {
                cGameParams.player1.update(elapsed);
                this.p1_start_pressed = false;
            }

        }

        #region update updateNormal
        /// <summary>
        /// One frame of ordinary play at full speed. Players are updated through check_players
        /// after squadrons and boss and before fusion and shots. The effects, ENI and GUI are
        /// updated afterwards.
        /// </summary>
        private void update_NORMAL(float elapsed)
        {
            cGameParams.Conversaciones.update(elapsed);
            cGameParams.cinematicasManager.update(elapsed);
            cGameParams.escenario.updateScroll(elapsed);
            cGameParams.squadrons.update(elapsed);

            cGameParams.bossManager.update(elapsed);
            check_players(elapsed);
            check_fusion();

            cGameParams.disparos.update(elapsed);
            cGameParams.camera.update(elapsed);

            cGameParams.explosionManager.update(elapsed);
            cGameParams.chispasImpactoManager.update(elapsed);
            cGameParams.particleManager.update(elapsed);
            cGameParams.eniManager.update(elapsed);
            gui.update(elapsed);

            // Escape acts on release. The key-down check sets the latch, and a later frame that
            // sees the key up sends the game to the paused main menu.
            KeyboardState currentKeyboardState = Keyboard.GetState();

            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                escapePressed = true;
            }
            if (Keyboard.GetState().IsKeyUp(Keys.Escape) && escapePressed==true)
            {
                escapePressed = false;
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_juego.setEstado(GameState.MENU);                
                cGameParams.estado_menu.setEstado(MenuState.MAIN);
                // The menu is told the game is paused; newGame is the path that discards it.
                cGameParams.estado_menu.pausa = true;
            }
        }
        #endregion
        #region update cinematics

        /// <summary>
        /// During a cinematic only the cinematic, scroll, particles and explosions advance;
        /// players, enemies, shots and the GUI stay frozen.
        /// </summary>
        private void update_CINEMATIC(float elapsed)
        {
            cGameParams.cinematicasManager.update(elapsed);

            cGameParams.escenario.updateScroll(elapsed);
            
            cGameParams.particleManager.update(elapsed);
           
            cGameParams.explosionManager.update(elapsed);


            KeyboardState currentKeyboardState = Keyboard.GetState();

            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                escapePressed = true;
            }
            // Unlike the other play states, Escape here leaves estado_menu.pausa as it is.
            if (Keyboard.GetState().IsKeyUp(Keys.Escape) && escapePressed == true)
            {
                escapePressed = false;
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_juego.setEstado(GameState.MENU);
                cGameParams.estado_menu.setEstado(MenuState.MAIN);
            }

        }

        #endregion
        #region update bullet
        /// <summary>
        /// Bullet time: the world runs at a quarter of real time while the players' own shots,
        /// their input and the GUI, conversations and cinematics keep full speed. With elapsed
        /// 0.016, the slowed parts get 0.004. currentTime counts real time, so the state lasts
        /// bulletTime real seconds before estado_partida.next() is called.
        /// </summary>
        private void update_BULLET(float elapsed)
        {
            currentTime += elapsed;
            float newelapsed = elapsed / 4;

            cGameParams.Conversaciones.update(elapsed);

            cGameParams.cinematicasManager.update(elapsed);

            // Player shots use real time and enemy shots use slowed time, so only the enemies'
            // projectiles crawl.
            cGameParams.disparos.update_player_disapros(elapsed);
            cGameParams.disparos.update_enemies_disparos(newelapsed);

            cGameParams.escenario.updateScroll(newelapsed);
            cGameParams.squadrons.update(newelapsed);

            cGameParams.bossManager.update(newelapsed);
            // Player input and movement get the real elapsed time, so players keep full speed.
            check_players(elapsed);
            check_fusion();
            
            cGameParams.camera.update(newelapsed);

            cGameParams.explosionManager.update(newelapsed);
            cGameParams.chispasImpactoManager.update(newelapsed);
            cGameParams.particleManager.update(newelapsed);
            cGameParams.eniManager.update(newelapsed);
            gui.update(elapsed);

            KeyboardState currentKeyboardState = Keyboard.GetState();

            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                escapePressed = true;
            }
            if (Keyboard.GetState().IsKeyUp(Keys.Escape) && escapePressed == true)
            {
                escapePressed = false;
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_juego.setEstado(GameState.MENU);
                cGameParams.estado_menu.setEstado(MenuState.MAIN);
                cGameParams.estado_menu.pausa = true;
            }
            // Compared against real time, so bulletTime is independent of the quarter-speed
            // factor. Escape to the menu does not reset currentTime.
            if (currentTime >= bulletTime)
            {
                currentTime = 0f;
                cGameParams.estado_partida.next();
            }
        }
        #endregion
        #region update endLevel

        /// <summary>
        /// Keeps the world running at full speed after a level is won and moves on only when the
        /// closing cinematic reports End and more than 5 seconds have passed since the level
        /// loaded. If End becomes true at 3 seconds, nextLevel waits until endingTime exceeds 5.
        /// Players are updated directly rather than through check_players, so no one can join here.
        /// </summary>
        private void update_END_LEVEL(float elapsed)
        {
            endingTime += elapsed;

            bool end_delay_passed = endingTime > 5f;

            cGameParams.Conversaciones.update(elapsed);

            if (end_delay_passed)
            {
                // The closing cinematic does not advance during the first 5 seconds, so its End
                // flag cannot turn true before the delay.
                cGameParams.cinematicasManager.update(elapsed); 
            }
      
            cGameParams.escenario.updateScroll(elapsed);
            if (cGameParams.player2.player_state != PlayerState.INACTIVO)
            {
                cGameParams.player2.update(elapsed);
            }
            if (cGameParams.player1.player_state != PlayerState.INACTIVO)
            {
                cGameParams.player1.update(elapsed);
            }

          
            check_fusion();
            cGameParams.squadrons.update(elapsed);
            cGameParams.disparos.update(elapsed);
            cGameParams.bossManager.update(elapsed);


            cGameParams.camera.update(elapsed);

            cGameParams.explosionManager.update(elapsed);
            cGameParams.chispasImpactoManager.update(elapsed);
            cGameParams.particleManager.update(elapsed);
            cGameParams.eniManager.update(elapsed);
            
            if (cGameParams.cinematicasManager.End == true)
            {
                if (end_delay_passed == true)
                {
                    // Runs on every frame where both conditions hold, until nextLevel leaves this
                    // state.
                    nextLevel();
                }
            }
        }
        #endregion
        #region update gameover
        /// <summary>
        /// The world keeps moving with no player updates or input, and after dieTime seconds the
        /// game returns to the unpaused main menu. With 60 updates a second of about 0.0167 each,
        /// that takes about 300 frames.
        /// </summary>
        private void update_GAME_OVER(float elapsed)
        {

            cGameParams.escenario.updateScroll(elapsed);
            
            cGameParams.squadrons.update(elapsed);
            cGameParams.disparos.update(elapsed);

            cGameParams.bossManager.update(elapsed);
            cGameParams.camera.update(elapsed);

            cGameParams.explosionManager.update(elapsed);
            cGameParams.chispasImpactoManager.update(elapsed);
            cGameParams.particleManager.update(elapsed);
            cGameParams.eniManager.update(elapsed);

            dieTime -= elapsed;
            if (dieTime <= 0f)
            {
                dieTime = 5f;
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_menu.pausa = false;
                cGameParams.estado_menu.setEstado(MenuState.MAIN);
                cGameParams.estado_juego.setEstado(GameState.MENU);
            }

        }
        #endregion
        #region update gamepad disconnected
        /// <summary>
        /// Waits until the pad of every active player reports connected, then calls
        /// estado_partida.next(). If both players are inactive, the last branch checks player 2's
        /// pad.
        /// </summary>
        private void update_GAMEPAD_DISCONNECTED(float elapsed)
        {
            if (cGameParams.player1.player_state != PlayerState.INACTIVO &&
                cGameParams.player2.player_state != PlayerState.INACTIVO)
            {
                GamePadState state1 = GamePad.GetState(cGameParams.player1.player_index);
                if (state1.IsConnected)
                {
                    GamePadState state2 = GamePad.GetState(cGameParams.player2.player_index);
                    if (state2.IsConnected)
                    {
                        cGameParams.estado_partida.next();
                    }
                }
            }
            else
            {
                if (cGameParams.player1.player_state != PlayerState.INACTIVO)
                {
                    GamePadState state1 = GamePad.GetState(cGameParams.player1.player_index);
                    if (state1.IsConnected)
                    {
                        cGameParams.estado_partida.next();
                    }

                }
                else
                {
                    GamePadState state2 = GamePad.GetState(cGameParams.player2.player_index);
                    if (state2.IsConnected)
                    {
                        cGameParams.estado_partida.next();
                    }
                }
            }
        
        }
        #endregion
        #region update kame
        /// <summary>
        /// Like update_NORMAL, but the special attack is updated with the position of the player
        /// whose num_player matches; any value other than 1 means player 2. The position is passed
        /// by ref so the attack follows that player. When the attack reports it has finished, play
        /// advances to the next state, the attack is reset, and its owner is set back to NORMAL.
        /// </summary>
        private void update_KAME(float elapsed)
        {

            cGameParams.Conversaciones.update(elapsed);
            cGameParams.cinematicasManager.update(elapsed);

            cGameParams.escenario.updateScroll(elapsed);
            cGameParams.squadrons.update(elapsed);

            cGameParams.bossManager.update(elapsed);
            check_players(elapsed);
            check_fusion();


            bool terminado = false;
            if (cGameParams.kame.num_player == 1)
            {
                terminado = cGameParams.kame.update(ref cGameParams.player1.posicion, elapsed);
            }
            else
            {
                terminado = cGameParams.kame.update(ref cGameParams.player2.posicion, elapsed);
            }
            cGameParams.disparos.update(elapsed);
            cGameParams.camera.update(elapsed);

            cGameParams.explosionManager.update(elapsed);
            cGameParams.chispasImpactoManager.update(elapsed);
            cGameParams.particleManager.update(elapsed);
            cGameParams.eniManager.update(elapsed);


            gui.update(elapsed);

            KeyboardState currentKeyboardState = Keyboard.GetState();

            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                escapePressed = true;
            }
            if (Keyboard.GetState().IsKeyUp(Keys.Escape) && escapePressed == true)
            {
                escapePressed = false;
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_juego.setEstado(GameState.MENU);
                cGameParams.estado_menu.setEstado(MenuState.MAIN);
                cGameParams.estado_menu.pausa = true;
            }
            if (terminado == true)
            {
                cGameParams.estado_partida.next();
                cGameParams.kame.reset();

                if (cGameParams.kame.num_player == 1)
                {
                    cGameParams.player1.setPlayerState(PlayerState.NORMAL);
                }
                else
                {
                    cGameParams.player2.setPlayerState(PlayerState.NORMAL);
                }
               
            }
        }
        #endregion
        #region update intro
        /// <summary>
        /// The intro waits for at least 2 seconds and for finishedLoading. Both must hold before
        /// estado_juego.next() moves on.
        /// </summary>
        private void update_INTRO(float elapsed)
        {
            introTime -= elapsed;
            if (introTime < 0f && finishedLoading == true)
            {
                cGameParams.camera.activateMenuMode();
                cGameParams.estado_juego.next();
            }
        }
        #endregion
        #region update loading
        /// <summary>
        /// While the level loads, loadLevel is called every frame, relying on its guards, and the A
        /// latch is held clear. Once loaded, a press and later release of A on player 1's pad calls
        /// estado_juego.next(). Because the latch is cleared during loading, A held down while
        /// loading must be released and pressed again.
        /// </summary>
        private void update_LOADING(float elapsed)
        {
            cGameParams.menu.update_stars(elapsed);
            if (levelLoaded == false)
            {
                this.p1_start_pressed = false;
                loadLevel();
            }
            else
            {
                GamePadState state = GamePad.GetState(cGameParams.player1.player_index);
                if (state.Buttons.A == ButtonState.Pressed)
                {
                    this.p1_start_pressed = true;
                }
                if (GamePad.GetState(cGameParams.player1.player_index).Buttons.A == ButtonState.Released && this.p1_start_pressed == true)
                {
                    this.p1_start_pressed = false;
                    cGameParams.estado_juego.next();
                }
            }
        }
        #endregion
        #region update menu
        private void update_MENU(float elapsed)
        {
            cGameParams.menu.update(elapsed);
            
        }
        #endregion
        #region update playing
        private void update_PLAYING(float elapsed)
        {            
            switch (cGameParams.estado_partida.estado_actual)
            {
                case PlayState.NORMAL:
                    {
                        update_NORMAL(elapsed);
                    }break;
                case PlayState.KAME:
                    {
                        update_KAME(elapsed);
                    }break;
                case PlayState.BULLET:
                    {
                        update_BULLET(elapsed);
                    }break;
                case PlayState.CINEMATIC:
                    {
                        update_CINEMATIC(elapsed);
                    }break;
                case PlayState.GAME_OVER:
                    {
                        update_GAME_OVER(elapsed);
                    }break;
                case PlayState.END_LEVEL:
                    {
                        update_END_LEVEL(elapsed);
                    }break;
                case PlayState.GAMEPAD_DISCONNECTED:
                    {
                        update_GAMEPAD_DISCONNECTED(elapsed);
                    }break;
            }        
        }
        #endregion
        #region update exit
        private void update_EXIT(float elapsed)
        {
           
        }
        #endregion
        
        /// <summary>
        /// Entry point called once per frame. Sound is updated after the state update in every
        /// state, including the menu.
        /// </summary>
        public void update(float elapsed)
        {
            switch (cGameParams.estado_juego.estado_actual)
            {
                case GameState.PLAYING:
                    {
                        update_PLAYING(elapsed);
                    }break;
                case GameState.MENU:
                    {
                        update_MENU(elapsed);
                    }break;
                case GameState.LOADING:
                    {
                        update_LOADING(elapsed);
                    }break;
                case GameState.INTRO:
                    {
                        update_INTRO(elapsed);
                    }break;
                case GameState.EXIT:
                    {
                        update_EXIT(elapsed);
                    }break;
            }
            cGameParams.Sounds.update();
        }
        #endregion

        #region Render game state

        /// <summary>
        /// Split out so every play state that shows the HUD draws it the same way.
        /// </summary>
        private void renderGUI(float elapsed)
        {
            gui.render(elapsed);
        }
        /// <summary>
        /// Draws the scene, players, enemies, shots and particles, then runs bloom over them. The
        /// GUI and conversations are drawn after bloom.Draw so they do not pass through the bloom
        /// effect.
        /// </summary>
        private void render_NORMAL(float elapsed)
        {
            cGameParams.escenario.render(elapsed);

            cGameParams.player1.render();
            cGameParams.player2.render();

            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();
            cGameParams.disparos.render();

            cGameParams.particleManager.render();


            cGameParams.bloom.Draw(elapsed);
            
            renderGUI(elapsed);
            cGameParams.Conversaciones.render(elapsed);

            

            
        }

        /// <summary>
        /// Same as render_NORMAL, plus the special attack drawn at its owner's position, picked the
        /// same way as in update_KAME.
        /// </summary>
        private void render_KAME(float elapsed)
        {
            
            cGameParams.escenario.render(elapsed);

            cGameParams.player1.render();
            cGameParams.player2.render();
           
            if (cGameParams.kame.num_player == 1)
            {
                cGameParams.kame.render(ref cGameParams.player1.posicion );
            }
            else
            {
                cGameParams.kame.render(ref cGameParams.player2.posicion );
            }
            
            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();
            

            cGameParams.disparos.render();

            cGameParams.particleManager.render();

            cGameParams.bloom.Draw(elapsed);
            
            renderGUI(elapsed);
            cGameParams.Conversaciones.render(elapsed);
           
        }

        /// <summary>
        /// Called before each frame's render so the 3D draws start with depth testing on and alpha
        /// blending and alpha testing off, whatever the previous SpriteBatch or bloom pass left
        /// set.
        /// </summary>
        void reset_render_state()
        {

            cGameParams.graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            cGameParams.graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            cGameParams.graphics.GraphicsDevice.RenderState.AlphaTestEnable = false;
        }
        /// <summary>
        /// Cinematics show only the scenery, the cinematic itself and particles; there is no bloom
        /// and no GUI.
        /// </summary>
        private void render_CINEMATIC(float elapsed)
        {
            
            cGameParams.escenario.render(elapsed);
            cGameParams.cinematicasManager.render(elapsed);

            cGameParams.particleManager.render();     
        }

        /// <summary>
        /// The banner is drawn after bloom with its own SpriteBatch pass, so it is not bloomed. The
        /// GUI is not drawn in this state.
        /// </summary>
        private void render_END_LEVEL(float elapsed)
        {
            cGameParams.escenario.render(elapsed);

            cGameParams.player1.render();
            cGameParams.player2.render();

            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();
            
            cGameParams.disparos.render();

            cGameParams.particleManager.render();

            cGameParams.bloom.Draw(elapsed);

            cGameParams.Conversaciones.render(elapsed);
            
           
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            cGameParams.sb.DrawString(cGameParams.fuentes.fuente, "END OF LEVEL", new Vector2(128, cGameParams.height - 148), Color.Red);
            cGameParams.sb.End();
           
            
        }
        /// <summary>
        /// The players are not drawn. The text is centred by subtracting half its measured size
        /// from half the screen size. With width 1280 and a text width of 600, X = 640 - 300 = 340.
        /// </summary>
        private void render_GAME_OVER(float elapsed)
        {
            cGameParams.escenario.render(elapsed);
            
            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();

            cGameParams.disparos.render();
            
            cGameParams.particleManager.render();

            cGameParams.bloom.Draw(elapsed);
            

            String txt = "GAME OVER";
            SpriteFont font = cGameParams.fuentes.crass140;
            Vector2 pos = Vector2.Zero;
            pos.X = cGameParams.width / 2 - font.MeasureString(txt).X / 2;
            pos.Y = cGameParams.height / 2 - font.MeasureString(txt).Y / 2;

            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);
            cGameParams.sb.DrawString(font, txt, pos, Color.Red);
            cGameParams.sb.End();


        }

        /// <summary>
        /// The scenery gets a quarter of elapsed, matching the quarter-speed scroll in
        /// update_BULLET.
        /// </summary>
        private void render_BULLET(float elapsed)
        {
            cGameParams.escenario.render(elapsed/4.0f);

            cGameParams.player1.render();
            cGameParams.player2.render();
            
            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();
            
            cGameParams.disparos.render();

            cGameParams.particleManager.render();

            cGameParams.bloom.Draw(elapsed);

            renderGUI(elapsed);
            cGameParams.Conversaciones.render(elapsed);
        }

        /// <summary>
        /// Passing 0 to the scenery keeps any time-driven part of its rendering still while the
        /// game waits for the pad.
        /// </summary>
        private void render_GAMEPAD_DISCONNECTED(float elapsed)
        {
            cGameParams.escenario.render(0f);

            cGameParams.player1.render();
            cGameParams.player2.render();

            cGameParams.squadrons.render();
            cGameParams.bossManager.render();
            cGameParams.eniManager.render();

            cGameParams.disparos.render();

            cGameParams.particleManager.render();

            cGameParams.bloom.Draw(elapsed);

            renderGUI(elapsed);
            cGameParams.Conversaciones.render(elapsed);

            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            cGameParams.sb.DrawString(cGameParams.fuentes.fuente, "Reconnect your Xbox controller", new Vector2(128, cGameParams.height - 148), Color.Red);
            cGameParams.sb.End();

        }
        /// <summary>
        /// Draws the logo centred from its half size. After introTime drops below zero, it adds a
        /// "Loading" line whose dots cycle every 0.15 s. Its alpha is -introTime / 2, so it starts
        /// at 0 and reaches 1 two seconds after the countdown ends.
        /// </summary>
        private void render_INIT(float elapsed)
        {
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);
            int x = cGameParams.width / 2;
            int y = cGameParams.height / 2;
            int w = logo.Width / 2;
            int h = logo.Height / 2;

            cGameParams.sb.Draw(logo, new Vector2(x - w, y - h), Color.White);

            cGameParams.sb.End();

            cGameParams.bloom.Draw(elapsed);

            if (introTime < 0)
            {
                

                String t = "Loading";
                int j=0;
                // Appends puntos_loading dots, giving "Loading" through "Loading...".
                while(j < puntos_loading)
                {
                    t += ".";
                    j++;
                }
                // The dot timer advances here, in render, so the dot rate follows the elapsed
                // value passed to render.
                tiempo_de_cambio -= elapsed;
                if (tiempo_de_cambio < 0)
                {
                    tiempo_de_cambio = 0.150f;
                    puntos_loading++;
                    if (puntos_loading > 3)
                    {
                        puntos_loading = 0;
                    }
                }

                 cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);

                // The width of the longest form is measured, so the text's left edge stays put
                // while the dots change.
                Vector2 size = cGameParams.fuentes.crass30.MeasureString("Loading...");

                // height / 3 * 2 uses integer division first; for a height of 720, Y is 240 * 2 =
                // 480.
                cGameParams.sb.DrawString(cGameParams.fuentes.crass30, t, new Vector2((cGameParams.width / 2) - size.X / 2, cGameParams.height / 3 * 2), 
                                            new Color(0f, 0f, 0f, -introTime / 2f)); 
                                             

                 cGameParams.sb.End();

            }
        }

        private void render_MENU(float elapsed)
        {
            cGameParams.menu.render(elapsed);
        }
        /// <summary>
        /// Draws the level's loading screen from the levels entry for iLevel, then either the
        /// A-to-continue prompt or animated dots, depending on levelLoaded. It reads levels on the
        /// main thread while the loader thread may still be running.
        /// </summary>
        private void render_LOADING(float elapsed)
        {
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);
            cGameParams.sb.Draw(loading, Vector2.Zero, Color.White);
            cGameParams.sb.End();

            cGameParams.menu.render_stars(elapsed);

            cGameParams.bloom.Draw(elapsed);
           
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);

            
            cGameParams.sb.DrawString(cGameParams.fuentes.pescaMin, levels[cGameParams.iLevel].loding_text, new Vector2(520, 220), Color.Black);
            // iLevel is 0-based, so index 0 is shown as "Level 1".
            cGameParams.sb.DrawString(cGameParams.fuentes.crass72, "Level " + (cGameParams.iLevel + 1), new Vector2(550, 23), Color.White);
            

            // Each word of the title goes on its own line, 130 pixels apart. A three-word title is
            // drawn at Y = 250, 380 and 510.
            String[] txt = levels[cGameParams.iLevel].loading_title.Split(' ');
            
            for (int x = 0; x < txt.Length; x++)
            {
                cGameParams.sb.DrawString(cGameParams.fuentes.crass72, txt[x], new Vector2(65, 250 + x * 130), Color.Black);
            }

            if (levelLoaded == true)
            {
                // Drawn in the same spot as the loading dots, so the prompt replaces them once
                // loading finishes.
                cGameParams.sb.Draw(cGameParams.button_A, new Vector2(1000, 580), Color.White);
                cGameParams.sb.DrawString(cGameParams.fuentes.crass30, "continue", new Vector2(1065, 575), Color.Black);
            
            }
            else
            {
                String t = "loading";
                int j = 0;
                while (j < puntos_loading)
                {
                    t += ".";
                    j++;
                }
               
                tiempo_de_cambio -= elapsed;
                if (tiempo_de_cambio < 0)
                {
                    tiempo_de_cambio = 0.150f;
                    puntos_loading++;
                    if (puntos_loading > 3)
                    {
                        puntos_loading = 0;
                    }
                }
                cGameParams.sb.DrawString(cGameParams.fuentes.crass30, t, new Vector2(1065, 575), Color.Black);  
            }
            cGameParams.sb.End();

        }
        private void render_EXIT(float elapsed)
        {
            cGameParams.bloom.Draw(elapsed);           
        }

        /// <summary>
        /// Rebuilds the projection each frame from the current screen size: a 45-degree field of
        /// view, and near and far planes at 10 and 1000000. The float casts keep the aspect ratio
        /// from being truncated; 1280 / 720 gives about 1.78 rather than 1.
        /// </summary>
        void render_PLAYING(float elapsed)
        {
           

             cGameParams.projection = Matrix.CreatePerspectiveFieldOfView( MathHelper.ToRadians(45.0f),
                                                                            (float)cGameParams.width / (float)cGameParams.height,
                                                                            10f,1000000f);

            switch (cGameParams.estado_partida.estado_actual)
            {
                case PlayState.NORMAL:
                    {
                       render_NORMAL(elapsed);
                    }break;
                case PlayState.CINEMATIC:
                    {
                        render_CINEMATIC(elapsed);
                    }break;
                case PlayState.BULLET:
                    {
                        render_BULLET(elapsed);
                    }break;
                case PlayState.KAME:
                    {
                        render_KAME(elapsed);
                    }break;
                case PlayState.GAME_OVER:
                    {
                        render_GAME_OVER(elapsed);
                    } break;
                case PlayState.END_LEVEL:
                    {
                        render_END_LEVEL(elapsed);
                    }break;
               case PlayState.GAMEPAD_DISCONNECTED:
                    {
                        render_GAMEPAD_DISCONNECTED(elapsed);
                    }break;
            }        
        }

        /// <summary>
        /// Entry point called once per frame. The render state reset comes first so every state
        /// starts from the same device settings.
        /// </summary>
        public void render(float elapsed)
        {
            reset_render_state();

            switch(cGameParams.estado_juego.estado_actual)
            {
                case GameState.PLAYING:
                    {
                        render_PLAYING(elapsed);
                    }break;
                case GameState.MENU:
                    {
                        render_MENU(elapsed);
                    } break;
                case GameState.LOADING:
                    {
                        render_LOADING(elapsed);
                    } break;
                case GameState.INTRO:
                    {
                        render_INIT(elapsed);
                    } break;
                case GameState.EXIT:
                    {
                        render_EXIT(elapsed);
                    } break;
            }
        }
        #endregion

        /// <summary>
        /// Sets each player's name to the gamertag signed in on that player's pad, or to "Player 1"
        /// / "Player 2" when no one is signed in there. nextLevel saves scores under these names,
        /// so this should run after pads are assigned to the players.
        /// </summary>
        public void check_profiles()
        {
            
            if (Gamer.SignedInGamers[cGameParams.player1.player_index] != null)
            {
              cGameParams.player1.name = Gamer.SignedInGamers[cGameParams.player1.player_index].Gamertag;
            }
            else
            {
                cGameParams.player1.name = "Player 1";
            }

            if (Gamer.SignedInGamers[cGameParams.player2.player_index] != null)
            {
                cGameParams.player2.name = Gamer.SignedInGamers[cGameParams.player2.player_index].Gamertag;
            }
            else
            {
                cGameParams.player2.name = "Player 2";
            }
        }
    }
}

/*
 * Runs the main menu screen: it builds a column of menu entries, reads player one's gamepad to
 * move a highlight and pick an entry, and draws the entries with a sliding underline. The entry
 * list is built in init, with an extra purchase entry when isDemo is true. The continue entry is
 * enabled only while the game is paused. Confirming with A starts a delay of half a second, during
 * which input is ignored and the flash effect plays; after it, action switches the game or menu
 * state by the chosen entry's id. B goes straight back to the paused game. load must run before
 * render, because the underline texture is loaded only there.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.Menus;


namespace ProjectIsagoras.Source.Menus
{
    class cMenuMain : cMenuAbstract
    
    {
        /// <summary>
        /// Ids are matched in action, not by array index, so the two layouts in init can order
        /// entries differently.
        /// </summary>
        public enum MenuElementIdentifier
        {
            CONTINUE = 0,
            NEW_GAME,
            BUY,
            CREDITS,
            SCORE,
            EXIT,
            SELECT_LEVEL
        }

        private struct cMenuElement
        {
            public String name;
            public Vector2 posicion;
            public bool activo;
            public MenuElementIdentifier id;
        }

        /// <summary>
        /// Index of the highlighted entry. It starts at 1 because entry 0 (continue) is disabled
        /// unless the game is paused.
        /// </summary>
        private int iElemento = 1;

        private cMenuElement[] elementos;

        //efecto de zoom
        private float rotation = 0.5f;
        /// <summary>
        /// rotation and scale are not read anywhere in this class.
        /// </summary>
        private float scale = 2.0f;

        //variables de estado
        const float time_to_change = 0.15f;
        /// <summary>
        /// time_to_change is the stick hold time per step; _timeToNext is the delay between
        /// confirming an entry and running action.
        /// </summary>
        const float _timeToNext = 0.5f;

        //colores
        private Color color_normal;
        private Color color_inactivo;
        private Color color_seleccionado;


        //variables para controlar longitud de pulsacion
        private bool upPresed = false;
        /// <summary>
        /// D-pad and A flags make each press act once, on release. While A is held no D-pad press
        /// is recorded, and while a D-pad press is pending A is not recorded.
        /// </summary>
        private bool downPresed = false;
        private bool cursorPresed = false;
        private bool accion_seleccionada = false;

        //variables para controlar longitud de pulsacion del botón B
        private bool upPresedB = false;
        /// <summary>
        /// Only cursorPresedB is ever set; the two B direction flags stay false, so the B check
        /// depends on them only nominally.
        /// </summary>
        private bool downPresedB = false;
        private bool cursorPresedB = false;

        //variables para controlar el desplazamiento en el eje Y
        private float _up = 0f;
        /// <summary>
        /// Seconds the stick has been held up or down since the last step; timeToNext counts down
        /// the confirm delay.
        /// </summary>
        private float _down = 0f;
        private float timeToNext;




        //efecto seleccion
        private Texture2D raya;




        //posiciones del efecto
        private Vector2 posRaya;
        /// <summary>
        /// posRaya is the drawn underline position; posRayaD is the target it eases toward in
        /// update.
        /// </summary>
        private Vector2 posRayaD;

        /// <summary>
        /// Ensures the storage warning box is requested at most once per menu instance.
        /// </summary>
        private bool aviso_storage = false;

        /// <summary>
        /// Sets colours and the confirm delay, then builds the entries through init.
        /// </summary>
        public cMenuMain(bool isDemo, String fondo)
            : base(fondo)
        {


            color_normal = new Color(50, 50, 50);
            color_seleccionado = Color.Black;
            color_inactivo = new Color(200, 200, 200);
            timeToNext = _timeToNext;


            init(isDemo);
        }

        /// <summary>
        /// Lays entries out at x = 550, starting at y = 270 and 50 pixels apart. The demo layout
        /// gives 7 entries ending at y = 570; the full one gives 6 ending at y = 520. The highlight
        /// is reset to entry 1.
        /// </summary>
        public override void init(bool isDemo)
        {
            float _x = 550;
            float _y = 270;
            float _offset = 50;
            iElemento = 1;


            if (isDemo)
            {
                elementos = new cMenuElement[7];
                for (int i = 0; i < elementos.Length; i++)
                {
                    elementos[i].posicion = Vector2.Zero;
                    elementos[i].activo = true;
                }

                // Continue starts disabled; update re-enables it each frame from the pause flag.
                elementos[0].activo = false;

                elementos[0].name = "continue";
                elementos[0].posicion.X = _x; elementos[0].posicion.Y = _y; elementos[0].id = MenuElementIdentifier.CONTINUE;
                _y += _offset;

                elementos[1].name = "new game";
                elementos[1].posicion.X = _x; elementos[1].posicion.Y = _y; elementos[1].id = MenuElementIdentifier.NEW_GAME;
                _y += _offset;

                elementos[2].name = "buy game";
                elementos[2].posicion.X = _x; elementos[2].posicion.Y = _y; elementos[2].id = MenuElementIdentifier.BUY;
                _y += _offset;

                elementos[3].name = "training";
                elementos[3].posicion.X = _x; elementos[3].posicion.Y = _y; elementos[3].id = MenuElementIdentifier.SELECT_LEVEL;
                _y += _offset;

                elementos[4].name = "score";
                elementos[4].posicion.X = _x; elementos[4].posicion.Y = _y; elementos[4].id = MenuElementIdentifier.SCORE;
                _y += _offset;

                elementos[5].name = "credits";
                elementos[5].posicion.X = _x; elementos[5].posicion.Y = _y; elementos[5].id = MenuElementIdentifier.CREDITS;
                _y += _offset;

                elementos[6].name = "exit";
                elementos[6].posicion.X = _x; elementos[6].posicion.Y = _y; elementos[6].id = MenuElementIdentifier.EXIT;
            }
            else
            {
                elementos = new cMenuElement[6];
                for (int i = 0; i < elementos.Length; i++)
                {
                    elementos[i].posicion = Vector2.Zero;
                    elementos[i].activo = true;
                }

                elementos[0].activo = false;

                elementos[0].name = "continue";
                elementos[0].posicion.X = _x; elementos[0].posicion.Y = _y; elementos[0].id = MenuElementIdentifier.CONTINUE;
                _y += _offset;

                elementos[1].name = "new game";
                elementos[1].posicion.X = _x; elementos[1].posicion.Y = _y; elementos[1].id = MenuElementIdentifier.NEW_GAME;
                _y += _offset;

                elementos[2].name = "training";
                elementos[2].posicion.X = _x; elementos[2].posicion.Y = _y; elementos[2].id = MenuElementIdentifier.SELECT_LEVEL;
                _y += _offset;

                elementos[3].name = "score";
                elementos[3].posicion.X = _x; elementos[3].posicion.Y = _y; elementos[3].id = MenuElementIdentifier.SCORE;
                _y += _offset;

                elementos[4].name = "credits";
                elementos[4].posicion.X = _x; elementos[4].posicion.Y = _y; elementos[4].id = MenuElementIdentifier.CREDITS;
                _y += _offset;

                elementos[5].name = "exit";
                elementos[5].posicion.X = _x; elementos[5].posicion.Y = _y; elementos[5].id = MenuElementIdentifier.EXIT;



            }

            // Puts the underline on entry 1 at once, without the 35-pixel drop added in update, so
            // it eases down on the first frames.
            posRaya = posRayaD = elementos[1].posicion;

        }

        public override void render(float elapsed)
        {





            SpriteBatch sb = cGameParams.sb;
            SpriteFont font = cGameParams.fuentes.crass30;
            Color color;


            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);




            // The underline is drawn before the text so the labels sit on top of it.
            sb.Draw(raya, posRaya, Color.White);
            for (int i = 0; i < elementos.Length; i++)
            {
                // A disabled entry is drawn in the inactive colour even when it is the highlighted
                // one.
                if (!elementos[i].activo) color = color_inactivo;
                else if (i == iElemento) color = color_seleccionado;
                else color = color_normal;
                sb.DrawString(font, elementos[i].name, elementos[i].posicion, color);
            }

            sb.End();
        }

        public override void update(float elapsed)
        {

            // Refreshed every frame, so continue follows the pause state while the menu is open.
            elementos[0].activo = cGameParams.estado_menu.pausa;

            // After a confirmation, input is ignored until the delay runs out. action then clears
            // the flag and restores the delay for the next selection.
            if (accion_seleccionada)
            {
                timeToNext -= elapsed;

                if (timeToNext < 0)
                {
                    action();
                }
                return;
            }

            // A held stick steps once each time its held time exceeds 0.15 s: about 3 steps in a
            // 0.5 s hold. Moving up is refused when the entry above is disabled, which keeps the
            // highlight off continue when not paused.
            if (GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Left.Y > 0.3f || GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Right.Y > 0.3f)
            {
                _up += elapsed;

                // _up is reset only after a step, so a short tilt's time carries over to the next
                // tilt.
                if (_up > time_to_change)
                {
                    if (iElemento > 0)
                    {
                        if (elementos[iElemento - 1].activo)
                        {
                            iElemento--;
                        }
                    }
                    _up = 0f;
                }
            }

            // Records the press and acts on release below, so one tap moves exactly one entry.
            if (GamePad.GetState(cGameParams.player1.player_index).DPad.Up == ButtonState.Pressed && !cursorPresed)
            {
                upPresed = true;
            }

            if (GamePad.GetState(cGameParams.player1.player_index).DPad.Up == ButtonState.Released && upPresed)
            {
                upPresed = false;
                if (iElemento > 0)
                {
                    if (elementos[iElemento - 1].activo)
                    {
                        iElemento--;
                    }
                }
            }

            // Downward moves need no enabled check, since only entry 0 can be disabled and it is
            // never below another entry.
            if (GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Left.Y < -0.3f || GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Right.Y < -0.3f)
            {
                _down += elapsed;
                if (_down > time_to_change)
                {
                    if (iElemento < elementos.Length - 1)
                    {
                        iElemento++;
                    }
                    _down = 0f;
                }
            }

            if (GamePad.GetState(cGameParams.player1.player_index).DPad.Down == ButtonState.Pressed && !cursorPresed)
            {
                downPresed = true;
            }

            if (GamePad.GetState(cGameParams.player1.player_index).DPad.Down == ButtonState.Released && downPresed)
            {
                downPresed = false;
                if (iElemento < elementos.Length - 1)
                {
                    iElemento++;
                }
            }

            // A acts on release, and only if the highlighted entry is enabled; it then starts the
            // timed confirmation instead of calling action directly.
            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.A) && !downPresed && !upPresed)
            {
                cursorPresed = true;
            }
            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.A) && cursorPresed)
            {
                cursorPresed = false;
                if (elementos[iElemento].activo)
                {
                    accion_seleccionada = true;
                    // The flash and sound are triggered at confirmation time, before the delay.
                    cGameParams.bloom.setEfectoFlash(0.5f, cMenuAbstract.strength_flash);
                    cGameParams.Sounds.PlaySound("selecion_menu");
                }
            }

            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.B) && !(downPresedB || upPresedB))
            {
                cursorPresedB = true;
            }
            // B acts on release, and only while continue is enabled, that is, while the game is
            // paused.
            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.B) && cursorPresedB)
            {
                cursorPresedB = false;
                if (elementos[0].activo)
                {
                    action_back();
                }
            }

            // Runs every frame that is not in the confirm delay; the aviso_storage flag keeps it
            // from showing again.
            check_aviso_container();


            // Target is 35 pixels below the highlighted label. Each update moves the underline 10%
            // of the remaining gap; from y 320 to a target of 405 the first step is 8.5 pixels.
            posRayaD = elementos[iElemento].posicion;
            posRayaD.Y += 35;
            posRaya.X = MathHelper.Lerp(posRaya.X, posRayaD.X, 0.1f);
            posRaya.Y = MathHelper.Lerp(posRaya.Y, posRayaD.Y, 0.1f);
        }

        #region avisos de compra/trial

        /// <summary>
        /// Completion callback for the message box started in check_aviso_container.
        /// </summary>
        private void confirmwarning(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);
        }

        /// <summary>
        /// Requests a warning box when storage cannot save or load and no guide overlay is already
        /// showing. If the guide is visible, the check simply repeats on a later frame.
        /// </summary>
        private void check_aviso_container()
        {

            if (!aviso_storage)
            {
                if (!cGameParams.storage.CanSaveOrLoadGame() && !Guide.IsVisible)
                {
                    PlayerIndex player_index = cGameParams.player1.player_index;
                    String title = "Signed profile required";
                    String text = "Guest users and not-signed players cannot save/load data.";
                    String[] buttons = { "Ok" };
                    Guide.BeginShowMessageBox(player_index, title, text, buttons, 0, MessageBoxIcon.Warning, confirmwarning, null);
                    aviso_storage = true;
                }

            }
        }


        #endregion

        /// <summary>
        /// Resets the confirmation state first, so it must be called after the delay or from
        /// action_back. It then acts on the highlighted entry's id.
        /// </summary>
        protected override void action()
        {
            timeToNext = _timeToNext;
            accion_seleccionada = false;
            switch (elementos[iElemento].id)
            {
                case MenuElementIdentifier.BUY:
                    {
                        // With no signed-in gamer, a sign-in overlay is shown. The marketplace
                        // opens only in trial mode with purchase privileges; otherwise nothing
                        // happens.
                        var gamer = Gamer.SignedInGamers[cGameParams.player1.player_index];
                        if (gamer == null)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                        else if (Guide.IsTrialMode && gamer.Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(cGameParams.player1.player_index);
                        }
                    }
                    break;
                case MenuElementIdentifier.CONTINUE:
                    cGameParams.camera.activate();
                    cGameParams.estado_juego.setEstado(GameState.PLAYING);

                    break;
                case MenuElementIdentifier.CREDITS:
                    cGameParams.estado_menu.setEstado(MenuState.CREDITOS);
                    break;
                case MenuElementIdentifier.EXIT:
                    // In trial mode exit goes to a menu state rather than ending the game
                    // directly.
                    if (Guide.IsTrialMode)
                    {
                        cGameParams.estado_menu.setEstado(MenuState.EXIT);
                    }
                    else
                    {
                        cGameParams.estado_juego.setEstado(GameState.EXIT);
                    }
                    break;
                case MenuElementIdentifier.NEW_GAME:
                    // New game clears the level-test flag and restarts at level 0 before
                    // difficulty selection.
                    cGameParams.estado_juego.modo_prueba_niveles = false;
                    cGameParams.iLevel = 0;
                    cGameParams.estado_menu.setEstado(MenuState.SELECCION_DIFICULTAD);
                    break;
                case MenuElementIdentifier.SELECT_LEVEL:
                    cGameParams.estado_menu.setEstado(MenuState.SELECCION_NIVEL);
                    break;
                case MenuElementIdentifier.SCORE:
                    cGameParams.estado_menu.setEstado(MenuState.SCORE);
                    break;
            }
            // After continue runs, the highlight moves to entry 1, because entry 0 becomes
            // disabled again once the game is no longer paused.
            if (iElemento == 0) { iElemento++; }
        }

        /// <summary>
        /// Must run before render, since raya is assigned only here; the background is loaded by
        /// the base class helper.
        /// </summary>
        public override void load()
        {
            raya = cGameParams.content.Load<Texture2D>("Content/textures/gui/raya");


            load_fondo();
        }

        /// <summary>
        /// Selects continue and runs action immediately, with no delay. action clears the flag set
        /// here and then moves the highlight back to entry 1.
        /// </summary>
        protected override void action_back()
        {
            iElemento = 0;
            accion_seleccionada = true;
            action();

        }
    }
}

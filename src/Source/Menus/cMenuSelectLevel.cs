/*
 * Shows five fixed level entries; those above the unlocked top level are greyed out and cannot be
 * selected. After each reset, the first update only loads the top level (from storage unless the
 * menu is in demo mode). Later updates poll the gamepad. The sticks step the selection with a
 * repeat delay. Releasing A locks the choice and starts a short countdown, after which action
 * sends the game to difficulty selection. Releasing B returns to the main menu. A highlight bar
 * eases toward the selected entry every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
    class cMenuSelectLevel : cMenuAbstract
    {
        private struct cMenuElement
        {
            public string name;
            public string title;
            public Vector2 posicion;
        }

        /// <summary>
        /// Delay between confirming a level and leaving the menu.
        /// </summary>
        private const float _timeToNext = 0.5f;
        /// <summary>
        /// How long a stick must be held for each one-entry step.
        /// </summary>
        private const float time_to_change = 0.15f;

        private bool key_presed;
        private float currentTime;
        private int length_to_show;
        private int iSelected;
        private bool controlAsignado;
        private bool cursorPresed;
        private bool upPresedB;
        private bool downPresedB;
        private bool cursorPresedB;
        /// <summary>
        /// Hold time built up for the up and down directions; it is cleared only after a step, so a
        /// partial hold carries over.
        /// </summary>
        private float _arriba;
        private float _abajo;
        private float timeToNext;

        private Texture2D raya;
        private Vector2 posRaya;
        private Vector2 posRayaD;

        private cMenuElement[] options;
        /// <summary>
        /// Starts true so the first update loads the unlocked level instead of reading input.
        /// </summary>
        private bool cargando = true;
        private string info_message = "beating the levels \nin story mode \nwill unlock them";

        public cMenuSelectLevel(string fondo)
            : base(fondo)
        {
            options = new cMenuElement[5];
            // The bar starts on the first entry, at the same spot init gives option 0.
            posRayaD = posRaya = new Vector2(540, 270);
            init(true);
        }

        /// <summary>
        /// iSelected is left untouched here, so the highlighted level stays the same between
        /// visits.
        /// </summary>
        private void reset()
        {
            controlAsignado = false;
            currentTime = 0;
            length_to_show = 0;
            timeToNext = _timeToNext;
            cargando = true;
        }

        private void setOption(int i, string name, string title, float x, float y)
        {
            options[i] = new cMenuElement();
            options[i].name = name;
            options[i].title = title;
            options[i].posicion = new Vector2(x, y);
        }

        /// <summary>
        /// Entries are 50 pixels apart, at y = 270, 320, 370, 420 and 470; isDemo is not used here.
        /// </summary>
        public override void init(bool isDemo)
        {
            reset();

            float x = 540;
            float y = 270;
            float separacion = 50;

            setOption(0, "level 1", "Mother Earth", x, y);
            setOption(1, "level 2", "Save Mars", x, options[0].posicion.Y + separacion);
            setOption(2, "level 3", "Separatist Area", x, options[1].posicion.Y + separacion);
            setOption(3, "level 4", "Reunion and Confrontation", x, options[2].posicion.Y + separacion);
            setOption(4, "level 5", "Hope", x, options[3].posicion.Y + separacion);
        }

        public override void update(float elapsed)
        {
            if (cargando)
            {
                // Cleared before loading. If nothing raises it, every entry draws grey, the
                // selection cannot move down, and a confirmed choice never leads anywhere.
                cGameParams.TOP_LEVEL = -1;
                if (!cGameParams.menu.isDemo)
                {
                    cGameParams.storage.load_top_level();
                }
                cargando = false;
            }
            else
            {
                GamePadState pad = GamePad.GetState(cGameParams.player1.player_index);

                if (!controlAsignado)
                {
                    //arriba
                    if (pad.ThumbSticks.Left.Y > 0.3f || pad.ThumbSticks.Right.Y > 0.3f)
                    {
                        // Each step needs the stick held longer than 0.15 s; at 60 frames per
                        // second that takes 10 frames.
                        _arriba += elapsed;
                        if (_arriba > time_to_change)
                        {
                            if (iSelected > 0)
                                iSelected--;
                            _arriba = 0;
                        }
                    }

                    //abajo
                    if (pad.ThumbSticks.Left.Y < -0.3f || pad.ThumbSticks.Right.Y < -0.3f)
                    {
                        _abajo += elapsed;
                        if (_abajo > time_to_change)
                        {
                            // The selection can only reach unlocked levels: with TOP_LEVEL = 2, it
                            // stops at index 2, which is level 3.
                            if (iSelected + 1 < options.Length && iSelected + 1 <= cGameParams.TOP_LEVEL)
                                iSelected++;
                            _abajo = 0;
                        }
                    }
                }
                else
                {
                    // While locked, stick input is ignored; action fires only once the countdown
                    // goes below zero and the selection is unlocked.
                    timeToNext -= elapsed;
                    if (timeToNext < 0 && iSelected <= cGameParams.TOP_LEVEL)
                    {
                        action();
                    }
                }

                // A takes effect on release, so one held press confirms only once.
                if (pad.IsButtonDown(Buttons.A))
                {
                    cursorPresed = true;
                }
                if (pad.IsButtonUp(Buttons.A) && cursorPresed)
                {
                    cursorPresed = false;
                    controlAsignado = true;
                    cGameParams.bloom.setEfectoFlash(0.5f, strength_flash);
                    cGameParams.Sounds.PlaySound("selecion_menu");
                }

                // B is also handled on release.
                if (pad.IsButtonDown(Buttons.B) && !downPresedB && !upPresedB)
                {
                    cursorPresedB = true;
                }
                if (pad.IsButtonUp(Buttons.B) && cursorPresedB)
                {
                    cursorPresedB = false;
                    action_back();
                }
            }

            // The target sits 33 pixels below the entry. Each frame closes 10% of the gap, so a
            // 50-pixel gap shrinks to 45; the easing speed depends on the frame rate.
            posRayaD = options[iSelected].posicion + new Vector2(0, 33);
            posRaya.X = MathHelper.Lerp(posRaya.X, posRayaD.X, 0.1f);
            posRaya.Y = MathHelper.Lerp(posRaya.Y, posRayaD.Y, 0.1f);
        }

        public override void render(float elapsed)
        {
            currentTime += elapsed;

            SpriteBatch sb = cGameParams.sb;
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            sb.Draw(raya, posRaya, Color.White);

            for (int i = 0; i < options.Length; i++)
            {
                // Locked levels show only their number label in grey; unlocked ones add the title
                // in black.
                if (i > cGameParams.TOP_LEVEL)
                {
                    cGameParams.sb.DrawString(cGameParams.fuentes.crass30, options[i].name, options[i].posicion, Color.Gray);
                }
                else
                {
                    cGameParams.sb.DrawString(cGameParams.fuentes.crass30, options[i].name + " " + options[i].title, options[i].posicion, Color.Black);
                }
            }

            cGameParams.sb.Draw(cGameParams.button_A, new Vector2(1000, 520), Color.White);
            cGameParams.sb.DrawString(cGameParams.fuentes.crass30, "play", new Vector2(1065, 515), Color.Black);

            cGameParams.sb.Draw(cGameParams.button_B, new Vector2(1000, 580), Color.White);
            cGameParams.sb.DrawString(cGameParams.fuentes.crass30, "back", new Vector2(1065, 575), Color.Black);

            cGameParams.sb.DrawString(cGameParams.fuentes.crass30, info_message, new Vector2(75, 200), Color.Gray);

            sb.End();
        }

        /// <summary>
        /// Marks the run as level-select play and saves the chosen index as the level before
        /// switching to difficulty selection.
        /// </summary>
        protected override void action()
        {
            cGameParams.estado_juego.modo_prueba_niveles = true;
            cGameParams.iLevel = iSelected;
            cGameParams.estado_menu.setEstado(MenuState.SELECCION_DIFICULTAD);
            reset();
        }

        protected override void action_back()
        {
            cGameParams.Sounds.PlaySound("back_menu");
            reset();
            cGameParams.estado_menu.setEstado(MenuState.MAIN);
        }

        /// <summary>
        /// Loads the highlight bar texture and the menu background.
        /// </summary>
        public override void load()
        {
            raya = cGameParams.content.Load<Texture2D>("Content/textures/gui/raya");
            load_fondo();
        }
    }
}

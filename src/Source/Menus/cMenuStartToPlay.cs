/*
 * Shows a "press start" prompt until a gamepad presses Start, then binds that pad to player one
 * and loads that pad's storage. It then counts down two seconds while the prompt fades, and
 * finally resets the menus and switches to the main menu. update writes the shared player, storage
 * and bloom state once, and render reads playerIndexAsignado and timeToNext to fade the text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
    class cMenuStartToPlay : cMenuAbstract
    {
        /// <summary>
        /// Set once a pad presses Start; from then on update only runs the countdown and stops
        /// polling input.
        /// </summary>
        private bool playerIndexAsignado;
        private float timeToNext = 2; //2 segundos para ir al menú principal

        public cMenuStartToPlay(String fondo)
            : base(fondo)
        {
        }

        public override void init(bool isDemo)
        {

        }

        public override void update(float elapsed)
        {
            if (!playerIndexAsignado)
            {
                // Pads are checked in order One to Four, and the break stops at the first with
                // Start held, so if two pads press in the same frame the lower index wins.
                for (PlayerIndex player_index = PlayerIndex.One; player_index <= PlayerIndex.Four; player_index++)
                {
                    GamePadState startButton = GamePad.GetState(player_index);

                    if (startButton.Buttons.Start == ButtonState.Pressed)
                    {
                        //Asignamos el player1
                        cGameParams.player1.player_index = player_index;

                        // SignedInGamers is indexed by the chosen pad; when nobody is signed in on
                        // that pad, the fixed name is used.
                        if (Gamer.SignedInGamers[cGameParams.player1.player_index] != null)
                        {
                            cGameParams.player1.name = Gamer.SignedInGamers[cGameParams.player1.player_index].Gamertag.ToString();
                        }
                        else
                        {
                            cGameParams.player1.name = "Player 1";
                        }
                        playerIndexAsignado = true;

                        // Storage is initialised for the chosen pad before load_top_level reads
                        // from it.
                        cGameParams.storage.initialization(player_index);
                        cGameParams.storage.load_top_level();

                        // The flash lasts timeToNext seconds, the same span as the countdown
                        // before the menu changes.
                        cGameParams.bloom.setEfectoFlash(timeToNext,strength_flash);
                        cGameParams.Sounds.PlaySound("selecion_menu");
                        break;

                    }
                }
            }
            else
            {
                timeToNext -= elapsed;
                // action runs only once the countdown drops below zero; at 60 updates a second
                // with elapsed 1/60, that takes about 120 updates.
                if (timeToNext < 0)
                {
                    action();
                }
            }

        }

        public override void render(float elapsed)
        {
            SpriteBatch sb = cGameParams.sb;
            String text = "press start";
            SpriteFont font = cGameParams.fuentes.crass30;
            Color color = Color.White;

            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            if (playerIndexAsignado)
            {
                // Alpha follows the remaining countdown: 2 s gives 255 and 1 s gives 127, so the
                // prompt fades out over the two seconds.
                color.A = (byte)((timeToNext/2) * 255);
            }
            sb.DrawString(font,
                text,
                new Vector2(_center_x - font.MeasureString(text).X / 2f,
                560),
                color);

            sb.End();
        }

        protected override void action()
        {
            // Every menu is re-initialised for trial or full mode before the state switches, so
            // the main menu starts from its init state.
            cGameParams.menu.reset(Guide.IsTrialMode);
            cGameParams.estado_menu.setEstado(MenuState.MAIN);
        }

        protected override void action_back()
        {

        }

        public override void load()
        {
            load_fondo();
        }

    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
    /// <summary>
    /// Score ranking: the ten best scores saved in storage, name and score, best first. B returns
    /// to the main menu.
    /// </summary>
    class cMenuScore : cMenuAbstract
    {
        /// <summary>
        /// Vertical gap in pixels between two entries of the ranking.
        /// </summary>
        private const float separacion = 35;

        private bool cursorPresedB;
        /// <summary>
        /// setEstado does not call init when this screen is entered, so the ranking is read again
        /// on the first update or render after each entry.
        /// </summary>
        private bool cargando = true;

        private string[] names;
        private int[] scores;

        public cMenuScore(string fondo)
            : base(fondo)
        {
            init(true);
        }

        public override void init(bool isDemo)
        {
            cursorPresedB = false;
            cargando = true;
        }

        private void cargar_ranking()
        {
            cGameParams.storage.get_score(out names, out scores);
            cargando = false;
        }

        public override void update(float elapsed)
        {
            if (cargando)
            {
                cargar_ranking();
            }

            // Back fires on the release of B, so one press cannot trigger it twice.
            GamePadState pad = GamePad.GetState(cGameParams.player1.player_index);
            if (pad.IsButtonDown(Buttons.B))
            {
                cursorPresedB = true;
            }
            if (pad.IsButtonUp(Buttons.B) && cursorPresedB)
            {
                cursorPresedB = false;
                action_back();
            }
        }

        public override void render(float elapsed)
        {
            // The screen may be drawn before its first update after being entered.
            if (cargando)
            {
                cargar_ranking();
            }

            SpriteBatch sb = cGameParams.sb;
            SpriteFont font = cGameParams.fuentes.crass30;

            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // One line per entry, e.g. "1. Red Falcon 10000", from y = 200 down.
            for (int i = 0; i < names.Length; i++)
            {
                sb.DrawString(font, (i + 1) + ". " + names[i] + " " + scores[i],
                    new Vector2(540, 200 + separacion * i), Color.Black);
            }

            sb.Draw(cGameParams.button_B, new Vector2(1000, 580), Color.White);
            sb.DrawString(font, "back", new Vector2(1065, 575), Color.Black);

            sb.End();
        }

        protected override void action()
        {

        }

        /// <summary>
        /// The ranking is marked to be read again, so the next visit shows any new score.
        /// </summary>
        protected override void action_back()
        {
            cGameParams.Sounds.PlaySound("back_menu");
            cGameParams.estado_menu.setEstado(MenuState.MAIN);
            cargando = true;
        }

        public override void load()
        {
            load_fondo();
        }
    }
}

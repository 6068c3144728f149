/*
 * Shows a credits screen that cycles through six pages of text. It switches page every timePagina
 * seconds and wraps back to the first. Each page is revealed line by line: rows already shown are
 * drawn opaque and the next one fades in over timeAparecerFila seconds. update handles page timing
 * and the B button, which plays a sound and returns to the main menu. render picks the page from
 * estado, and the fade advances inside drawing. reset returns to the first page with no rows
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
    class cMenuCreditos : cMenuAbstract
    {

        /// <summary>
        /// Each value is also the index of its page in textos, and update steps through pages by
        /// casting consecutive integers 0 to 5.
        /// </summary>
        enum EstadoCreditos { PRINCIPAL=0, AGRADECIMIENTOS_PROGRAMACION=1, AGRADECIMIENTOS_ARTE=2,
            AGRADECIMIENTOS_MUSICA = 3, AGRADECIMIENTOS_SONIDO = 4, THANKS_4_PLAYING=5 
        }

        /// <summary>
        /// Seconds a page stays on screen, and seconds each row takes to fade in.
        /// </summary>
        const float timePagina = 10;
        const float timeAparecerFila = 0.35f;
        bool key_presed;
        List<String>[] textos;

        bool upPresedB;
        bool downPresedB;
        /// <summary>
        /// Set while B is held and cleared on release, when action_back runs, so each press
        /// triggers one back action on release.
        /// </summary>
        bool cursorPresedB;

        /// <summary>
        /// Number of rows of the current page drawn fully opaque; it is also the index of the row
        /// currently fading in.
        /// </summary>
        int filas_actuales; //que fila toca saliran todas a partir de ella?
        /// <summary>
        /// Becomes true once every row is shown, which stops the fade timer for that page.
        /// </summary>
        bool fin_efecto;
        EstadoCreditos estado;
        /// <summary>
        /// currentElapsed is time on the current page and currentElapsedLinea is fade progress of
        /// the next row; reset zeroes both.
        /// </summary>
        float currentElapsed;
        float currentElapsedLinea;


        public cMenuCreditos(string fondo)
            : base(fondo)
        {
            // One slot per EstadoCreditos value, filled by init.
            textos = new List<string>[6];
            init(true);
        }

        /// <summary>
        /// Clears the view state and rebuilds all six page lists. Each entry takes one 20-pixel
        /// row, so "\n" entries act as blank rows, and an entry with an embedded line break still
        /// advances only one row.
        /// </summary>
        public override void init(bool isDemo)
        {
            reset();
            List<String> principal = new List<string>();
            principal.Add("Project Lead, Game Designer & Programming");
            principal.Add("    Pere Vidal Roca");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("Art");
            principal.Add("    Jordi Puig i Serra");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("Music");
            principal.Add("    Luis Moreno");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("Music & Sounds");
            principal.Add("    David Reyes Lago");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("\n");
            principal.Add("Example Studio - Isagoras Team");
            principal.Add("www.studio.example");

            List<String> agradecimientos1 = new List<String>();
            agradecimientos1.Add("Pere Vidal Roca");
            agradecimientos1.Add("\n");
            agradecimientos1.Add("\n");
            agradecimientos1.Add("Thanks to");
            agradecimientos1.Add("\n");
            agradecimientos1.Add("    Carlos Soto");
            agradecimientos1.Add("    Marc Ribas");
            agradecimientos1.Add("    Laura Navarro");
            agradecimientos1.Add("    Sergio Blanco");
            agradecimientos1.Add("    Oscar Molina");
            agradecimientos1.Add("    Albert Costa");
            agradecimientos1.Add("    Xna Community");
            agradecimientos1.Add("\n");
            agradecimientos1.Add("    and to my beloved Marta,\n    without her Isagoras wouldn't exist :-)");

            List<String> agradecimientos2 = new List<String>();
            agradecimientos2.Add("Jordi Puig i Serra - www.artist.example");
            agradecimientos2.Add("\n");
            agradecimientos2.Add("\n");
            agradecimientos2.Add("Thanks to");
            agradecimientos2.Add("\n");
            agradecimientos2.Add("Blender Community");
            agradecimientos2.Add("family and friends who financially helped me\n during this year");

            List<String> agradecimientos3 = new List<String>();
            agradecimientos3.Add("Luis Moreno");
            agradecimientos3.Add("\n");
            agradecimientos3.Add("\n");
            agradecimientos3.Add("Thanks to");
            agradecimientos3.Add("\n");
            agradecimientos3.Add("Pere Vidal");
            agradecimientos3.Add("David Reyes");
            agradecimientos3.Add("Eva Prats");
            agradecimientos3.Add("Hugo Duran");
            agradecimientos3.Add("Peter Walsh");

            List<String> agradecimientos4 = new List<String>();
            agradecimientos4.Add("David Reyes Lago");
            agradecimientos4.Add("\n");
            agradecimientos4.Add("\n");
            agradecimientos4.Add("Thanks to");
            agradecimientos4.Add("\n");
            agradecimientos4.Add("Kenji Mori");
            agradecimientos4.Add("Hiroshi Tanaka");
            agradecimientos4.Add("Yuki Sato");
            agradecimientos4.Add("\n");
            agradecimientos4.Add("and the rest of the team");

            List<String> thanksPlaying = new List<string>();
            thanksPlaying.Add("Thanks for playing Isagoras");
            thanksPlaying.Add("\n");
            thanksPlaying.Add("\n");
            thanksPlaying.Add("\n");
            thanksPlaying.Add("Example Studio - www.studio.example");
            thanksPlaying.Add("August 2010");

            // This assignment order fixes the page order, because render indexes textos by the
            // enum value.
            textos[0] = principal;
            textos[1] = agradecimientos1;
            textos[2] = agradecimientos2;
            textos[3] = agradecimientos3;
            textos[4] = agradecimientos4;
            textos[5] = thanksPlaying;
        }

        /// <summary>
        /// Returns to the first page and restarts the row reveal.
        /// </summary>
        private void reset()
        {
            currentElapsed = 0;
            currentElapsedLinea = 0;
            filas_actuales = 0;
            fin_efecto = false;
            estado = EstadoCreditos.PRINCIPAL;
        }

        public override void update(float elapsed)
        {
            //miramos teclas del jugador y calculamos que opcion quiere seleccionar
            //miramos el selector de joystick
            int estadoaux;
            // A B press only latches while neither the up nor the down flag is set.
            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.B) && !downPresedB && !upPresedB)
            {
                cursorPresedB = true;
            }
            // The back action fires on release of B, not on press.
            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.B) && cursorPresedB)
            {
                cursorPresedB = false;
                action_back();
            }

            // reset sets estado back to PRINCIPAL, so the current page is saved in estadoaux first
            // and then incremented. From THANKS_4_PLAYING (5) it wraps to 0. Because of reset, the
            // row reveal restarts on every new page.
            currentElapsed += elapsed;
            if (currentElapsed > timePagina)
            {
                estadoaux = (int)estado;
                reset();
                estadoaux++;
                if (estadoaux >= textos.Length) estadoaux = 0;
                estado = (EstadoCreditos)estadoaux;
            }
            

            
        }

        /// <summary>
        /// Rows sit at x 550, y 240 + 20*i; for example, row 3 is at y 300. The fading row uses
        /// alpha 255 * currentElapsedLinea / 0.35, so at 0.175 s it is about 127. It is drawn
        /// before the timer advances and the timer resets after passing 0.35, so alpha stays within
        /// a byte.
        /// </summary>
        private void draw_texto(ref List<String> t, float elapsed)
        {
            SpriteBatch sb = cGameParams.sb;
            SpriteFont fuente = cGameParams.fuentes.pescaMin;
            Color cColor = Color.Black;
            
            //////////////////////////////////////DRAW TEXTO
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            int i = 0;
            // After the loop, i equals filas_actuales, the index of the row to fade in.
            for (; i < filas_actuales; i++)
            {
                sb.DrawString(fuente, t[i], new Vector2(550, 240 + (20 * i)), cColor);
            }
            if (!fin_efecto)
            {
                // Once all rows are shown there is no next row, so none is drawn fading.
                if (i < t.Count)
                {
                    cColor.A = (byte)(255 * (currentElapsedLinea / timeAparecerFila));
                    sb.DrawString(fuente, t[i], new Vector2(550, 240 + (20 * i)), cColor);
                }
                currentElapsedLinea += elapsed;
                if (currentElapsedLinea > timeAparecerFila)
                {
                    currentElapsedLinea = 0;
                    // After the last row is shown, one more interval passes before fin_efecto is
                    // set. For example, a 6-row page shows all rows after 6 intervals (2.1 s) and
                    // stops the effect after 7 (2.45 s).
                    if (filas_actuales >= t.Count)
                    {
                        fin_efecto = true;
                    }
                    else
                        filas_actuales++;
                }
            }

            sb.End();

            // The control hint is drawn in a separate batch after the text.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            draw_controles(ref sb);

            sb.End();

        }

        /// <summary>
        /// Draws the B button icon and a "back" label at fixed screen coordinates.
        /// </summary>
        private void draw_controles(ref SpriteBatch sb)
        {
            sb.Draw(cGameParams.button_B, new Vector2(1005 - 5, 580), Color.White);
            sb.DrawString(cGameParams.fuentes.crass30, "back", new Vector2(1065, 575), Color.Black);
        }


        /// <summary>
        /// elapsed is passed down because the row fade advances while drawing, so reveal speed
        /// follows render calls, not update calls.
        /// </summary>
        public override void render(float elapsed)
        {
            switch (estado)
            {
                case EstadoCreditos.PRINCIPAL:
                    draw_texto(ref textos[0], elapsed);
                    break;
                case EstadoCreditos.AGRADECIMIENTOS_PROGRAMACION:
                    draw_texto(ref textos[1], elapsed);
                    break;
                case EstadoCreditos.AGRADECIMIENTOS_ARTE:
                    draw_texto(ref textos[2], elapsed);
                    break;
                case EstadoCreditos.AGRADECIMIENTOS_MUSICA:
                    draw_texto(ref textos[3], elapsed);
                    break;
                case EstadoCreditos.AGRADECIMIENTOS_SONIDO:
                    draw_texto(ref textos[4], elapsed);
                    break;
                case EstadoCreditos.THANKS_4_PLAYING:
                    draw_texto(ref textos[5], elapsed);
                    break;
            }
        }

        protected override void action()
        {
            
        }

        /// <summary>
        /// reset runs on leaving, so the next visit starts on the first page.
        /// </summary>
        protected override void action_back()
        {
            cGameParams.Sounds.PlaySound("back_menu");
            cGameParams.estado_menu.setEstado(MenuState.MAIN);
            reset();
        }

        /// <summary>
        /// Only the background is loaded; the page texts are built in init.
        /// </summary>
        public override void load()
        {
            load_fondo();
        }

    }
}

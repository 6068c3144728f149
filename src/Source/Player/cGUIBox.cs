using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Armas;

namespace ProjectIsagoras.Source.Player
{
    /// <summary>
    /// Clase que gestiona la interfaz del jugador.
    /// </summary>
    class cGUIBox
    {
        #region attributes

        /// <summary>
        /// Seconds a stick must be held past the 0.3 dead zone before the control mode flips; it is
        /// also the weight of the target width in the life bar smoothing.
        /// </summary>
        private const float time_to_change = 0.1f;

        /** Estados posibles*/
        GUI_BOX_STATE state;
        /** Referencia al jugador*/
        cPlayer ref_player;
        /** Número de un jugador*/
        int num_player;

        /** Textura del panel*/
        Microsoft.Xna.Framework.Graphics.Texture2D panel;
        /** Textura de press start*/
        Microsoft.Xna.Framework.Graphics.Texture2D start;
        /** Textura de select*/
        Microsoft.Xna.Framework.Graphics.Texture2D select;
        /** Textura del indicador de balas*/
        Microsoft.Xna.Framework.Graphics.Texture2D pelota;
        /** Textura de la barra del player*/
        Microsoft.Xna.Framework.Graphics.Texture2D life;

        /// <summary>
        /// Countdown timers for holding the stick right and left; each is refilled to
        /// time_to_change whenever the stick is released, so a flick shorter than that never
        /// counts.
        /// </summary>
        private float der_1 = 0.1f;
        private float izq_1 = 0.1f;

        /** Posición del press start*/
        private Vector2 pos_press_start = Vector2.Zero;
        /** Posición del texto del press start (en relación al sprite)*/
        private Vector2 pos_press_start_texto = Vector2.Zero;
        /** Posición de la barra de vida*/
        private Vector2 pos_barra_life = Vector2.Zero;
        /** Posición de las informaciones del personaje*/
        private Vector2 pos_info = Vector2.Zero;
        /** Posición del panel*/
        private Vector2 pos_panel = Vector2.Zero;
        /** Posición del nombre del player*/
        private Vector2 pos_name = Vector2.Zero;
        /** Posición alternativa del nombre del player*/
        private Vector2 pos_name_r = Vector2.Zero;
        /** Posición de los continues*/
        private Vector2 pos_continues = Vector2.Zero;
        /** Posición de los puntos*/
        private Vector2 pos_score = Vector2.Zero;
        /** Posición alternativa de los puntos*/
        private Vector2 pos_score_r = Vector2.Zero;

        /** Tamaño actual de la barra (ancho)*/
        private int width_barra_D;

        /** Area a pintar de la barra de vida del player*/
        private Rectangle life_barra;

        /** Tamaño horizontal de la barra*/
        int size_x_vida = 240;
        /** Tamaño vertical de la barra*/
        int size_y_vidas = 15;

        /** Máximo de vidas del jugador*/
        int max_vidas = 1;

        /** Extra de color de la barra*/
        Color color_barra;

        /// <summary>
        /// Frame time stored by update and render so the private handlers can read it without a
        /// parameter.
        /// </summary>
        float elapsed;

        #endregion attributes

        #region constructor
        /// <summary>
        /// Constructor de la interfaz del jugador (uso restringido para uno o dos)
        /// </summary>
        /// <param name="p">Objeto de referencia del jugador</param>
        /// <param name="num_p">Número del jugador</param>
        public cGUIBox(ref cPlayer p, int num_p)
        {
            ref_player = p;
            num_player = num_p;

            // Y values shared by both players; player 1 overrides the press start Y below, and
            // player 2 does too.
            pos_barra_life.Y = 41;
            pos_score.Y = pos_continues.Y = pos_name.Y = 65;
            pos_press_start.Y = 35;
            pos_press_start_texto.Y = 5;

            if (num_player == 1)
            {
                pos_press_start.X = 128;
                pos_press_start.Y = cGameParams.height - 88;

                pos_barra_life.X = 179;

                pos_name.X = 111;
                pos_continues.X = 229;
                pos_score.X = 316;

                pos_info.X = 128;
                pos_info.Y = cGameParams.height - 148;

                pos_panel = new Vector2(105, 35);

                // Player 1's bar is drawn unrotated, so its rectangle starts at the bar's top left
                // corner.
                life_barra = new Rectangle((int)(pos_barra_life.X), (int)(pos_barra_life.Y), size_x_vida, size_y_vidas);

                color_barra = new Color(152, 129, 169);
            }
            else if (num_player == 2)
            {
                pos_press_start.X = cGameParams.width - 256;
                pos_press_start.Y = cGameParams.height - 88;

                pos_barra_life.X = 855;
                pos_score.X = 1045;
                pos_continues.X = 957;
                pos_name.X = 1165;
                pos_info.X = cGameParams.width - 256;
                pos_info.Y = cGameParams.height - 148;

                pos_panel = new Vector2(857, 35);
                // Player 2's bar is drawn rotated by Pi around its origin, so the rectangle is
                // anchored at the bottom right corner and grows leftwards as it widens.
                life_barra = new Rectangle((int)(pos_barra_life.X + size_x_vida), (int)(pos_barra_life.Y + size_y_vidas), size_x_vida, size_y_vidas);

                color_barra = new Color(116, 141, 101);
            }
            // Start the target width at full so the first smoothing steps do not shrink the bar
            // before handle_normal computes a real value.
            width_barra_D = life_barra.Width;
        }
        #endregion constructor

        #region methods
        public void setState(GUI_BOX_STATE st)
        {
            state = st;
        }
        #endregion methods

        #region loads
        /// <summary>
        /// Método que carga el contenido de la interfaz del jugador
        /// </summary>
        public void load()
        {
            // Both press start textures are loaded for either player; start.Width is also used to
            // centre text in render_control.
            life = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/life_barra");
            start = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/PressStartStage1");
            select = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/PressStartStage2");
            if (num_player == 1)
            {
                panel = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/pastillesPlayer1");
                pelota = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/AtacEspecialPlayer1");
            }
            else
            {
                panel = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/pastillesPlayer2");
                pelota = cGameParams.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content/textures/gui/AtacEspecialPlayer2");
            }
            // The difficulty index must already be set before load, or the lookup uses whatever
            // index is current.
            cDifficultData d = cGameParams.difficultData.dif_datas[cGameParams.estado_partida.dificultad];
            max_vidas = d.vidas;
        }

        #endregion loads
        #region management
        /// <summary>
        /// Métod que gestiona el comportamiento de la interfaz del jugador
        /// </summary>
        private void handle_normal()
        {
            // Reread each frame so a difficulty change after load still scales the bar; a zero
            // vidas here would make the percentage infinite or NaN.
            max_vidas = cGameParams.difficultData.dif_datas[cGameParams.estado_partida.dificultad].vidas;
            float life_percentage = (float)(ref_player.vidas) / (float)(max_vidas);
            // Example: 3 of 5 lives gives 0.6 of 240, a target width of 144 pixels.
            width_barra_D = (int)(size_x_vida * life_percentage);

            // Eases towards the target: each frame keeps 90% of the current width and adds 10% of
            // the target, so a drop from 240 to 144 first lands at 230. A growing bar is rounded
            // up, so its last sub-pixel steps still reach the target.
            float width = life_barra.Width * 0.9f + width_barra_D * time_to_change;
            life_barra.Width = (int)((width_barra_D > life_barra.Width) ? System.Math.Ceiling(width) : width);
        }
        /// <summary>
        /// Método que gestiona el comportamiento del modo de control
        /// </summary>
        private void handle_control()
        {
            // Condición de salida
            if ( (num_player == 1 && cGameParams.player2.continues <= 0) ||
                      (num_player == 2 && cGameParams.player1.continues <= 0))
            {
                // Once the other player has no continues left, the selection panel is hidden
                // instead of waiting for input.
                this.setState(GUI_BOX_STATE.HIDE);
                return;
            }
            GamePadState state = GamePad.GetState(ref_player.player_index);
            // Right on either stick selects one hand control; the timer only fires after the stick
            // has been held for time_to_change seconds.
            if (state.ThumbSticks.Left.X > 0.3f ||
                state.ThumbSticks.Right.X > 0.3f)
            {
                der_1 -= elapsed;
                if (der_1 < 0)
                {
                    if (ref_player.tipo_control == TipoControl.TWO_HANDS)
                    {
                        ref_player.tipo_control = TipoControl.ONE_HAND;
                    }
                    // Refilled after firing so holding the stick keeps retriggering, which is
                    // harmless because the change only applies from TWO_HANDS.
                    der_1 = time_to_change;
                }
            }
            else
            {
                der_1 = time_to_change;
            }
            // Left on either stick selects two hands control, with the same hold timer as the
            // right side.
            if (state.ThumbSticks.Left.X < -0.3f ||
                state.ThumbSticks.Right.X < -0.3f)
            {
                izq_1 -= elapsed;
                if (izq_1 < 0)
                {
                    if (ref_player.tipo_control == TipoControl.ONE_HAND)
                    {
                        ref_player.tipo_control = TipoControl.TWO_HANDS;
                    }
                    izq_1 = time_to_change;
                }
            }
            else
            {
                izq_1 = time_to_change;
            }
            /** Si el jugador toca start y ya está activa -> Cambio del estado */
            if (state.Buttons.Start == ButtonState.Pressed || state.Buttons.A == ButtonState.Pressed)
            {
                /** Comprobamos si el otro jugador ya ha acabado */
                if (num_player == 1)
                {
                    // Tells this player whether the other one is already playing, which setPlayer
                    // receives as its argument.
                    ref_player.setPlayer(cGameParams.player2.youHaveCompany());
                }
                else
                {
                    ref_player.setPlayer(cGameParams.player1.youHaveCompany());
                }

                // Si es un usuario logeado, se usa su gamertag
                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[ref_player.player_index] != null)
                {
                    ref_player.name = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[ref_player.player_index].Gamertag;
                }
                else
                {
                    // Fallback name when no profile is signed in on this pad, e.g. "Player 2".
                    ref_player.name = "Player " + num_player;
                }

                this.setState(GUI_BOX_STATE.NORMAL);

            }
        }
        #endregion management
        #region press start
        /// <summary>
        /// Método que gestiona el comportamiento del modo pressStart
        /// </summary>
        private void handle_press_start()
        {
            // Condición de salida
            if ((num_player == 1 && cGameParams.player2.continues <= 0) ||
                      (num_player == 2 && cGameParams.player1.continues <= 0))
            {
                this.setState(GUI_BOX_STATE.HIDE);
                return;
            }
        }
        #endregion press start
        #region rendering
        /// <summary>
        /// Método que pinta la barra en modo normal
        /// </summary>
        private void render_normal()
        {
            Microsoft.Xna.Framework.Graphics.SpriteFont fuente = cGameParams.fuentes.crass12;
            Microsoft.Xna.Framework.Graphics.SpriteBatch sb = cGameParams.sb;

            // SaveState restores the device state after End so the 3D rendering that follows is
            // not affected by sprite drawing.
            sb.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, Microsoft.Xna.Framework.Graphics.SaveStateMode.SaveState);

            if (num_player == 1)
            {
                sb.Draw(life, life_barra, color_barra);
            }
            else
            {
                // Rotating by Pi around the top left origin draws the texture up and to the left
                // of the rectangle's position, which is why player 2's rectangle was offset by its
                // width and height.
                sb.Draw(life, life_barra, null, color_barra, MathHelper.Pi, Vector2.Zero, SpriteEffects.None, 1);
            }

            sb.Draw(panel, pos_panel, Microsoft.Xna.Framework.Graphics.Color.White);

            string name = ref_player.name;
            // Names wider than 100 pixels are cut to at most 11 characters plus "..."; the
            // shortened text is not measured again.
            if (fuente.MeasureString(ref_player.name).X > 100)
            {
                int n = (name.Length < 11) ? name.Length : 11;
                name = name.Substring(0, n);
                name += "...";
            }
            if (num_player == 2)
            {
                // Player 2's name is right aligned on pos_name by moving it left by its own width;
                // for player 1 the offset stays zero.
                pos_name_r.X = -fuente.MeasureString(name).X;
            }
            sb.DrawString(fuente, name, pos_name + pos_name_r, Color.White);
            sb.DrawString(fuente, "x" + ref_player.continues, pos_continues, Color.White);


            string puntos = "" + ref_player.Puntos;
            // The score is always right aligned on pos_score for both players.
            pos_score_r.X = -fuente.MeasureString(puntos).X;

            sb.DrawString(fuente, puntos, pos_score + pos_score_r, Microsoft.Xna.Framework.Graphics.Color.White);

            int n_pelotas = ref_player.UnidadesAtaquesEspeciales;
            if (num_player == 1)
            {
                // One icon per remaining special attack, 24 pixels apart, growing rightwards for
                // player 1.
                for (int i = 0; i < n_pelotas; i++)
                {
                    sb.Draw(pelota, new Vector2(339 + i * 24, 68), Color.White);
                }
            }
            else
            {
                for (int i = 0; i < n_pelotas; i++)
                {
                    // For player 2 the icons grow leftwards from 918 so they mirror player 1's
                    // row.
                    sb.Draw(pelota, new Vector2(918 - i * 24, 68), Color.White);
                }
            }

            sb.End();
        }
        /// <summary>
        /// Método que pinta el panel del modo control
        /// </summary>
        private void render_control()
        {
            Microsoft.Xna.Framework.Graphics.Color color_two_hands = Microsoft.Xna.Framework.Graphics.Color.White; 
            Microsoft.Xna.Framework.Graphics.Color color_one_hand = Microsoft.Xna.Framework.Graphics.Color.White;

            // The option not selected is dimmed to grey 150, leaving the selected one white.
            if (ref_player.tipo_control == TipoControl.ONE_HAND)
            {
                color_two_hands.R = color_two_hands.G = 150;
                color_two_hands.B = 150;
            }
            else
            {
                color_one_hand.R = color_one_hand.G = 150;
                color_one_hand.B = 150;
            }

            Microsoft.Xna.Framework.Graphics.SpriteFont fuente = cGameParams.fuentes.crass12;
            Microsoft.Xna.Framework.Graphics.SpriteBatch sb = cGameParams.sb;

            sb.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, Microsoft.Xna.Framework.Graphics.SaveStateMode.SaveState);

            pos_press_start_texto.Y = 0;
            sb.Draw(select, pos_panel, Microsoft.Xna.Framework.Graphics.Color.White);
            string txt = "two hands control";
            // Centres each label in one half of the panel, using the press start texture's width
            // as the panel width.
            pos_press_start_texto.X = start.Width / 4 - fuente.MeasureString(txt).X / 2;
            sb.DrawString(fuente, txt, pos_panel + pos_press_start_texto, color_two_hands);

            txt = "one hand control";
            pos_press_start_texto.X = 3 * start.Width / 4 - fuente.MeasureString(txt).X / 2;
            sb.DrawString(fuente, txt, pos_panel + pos_press_start_texto, color_one_hand);

            sb.End();
        }
        /// <summary>
        /// Método que pinta la animación de press start
        /// </summary>
        private void render_press_start()
        {
            Microsoft.Xna.Framework.Graphics.SpriteFont fuente = cGameParams.fuentes.crass12;
            Microsoft.Xna.Framework.Graphics.SpriteBatch sb = cGameParams.sb;
            string txt = "press START";
            // Centres the text horizontally on the press start texture.
            pos_press_start_texto.X = (start.Width - fuente.MeasureString(txt).X) / 2.0f;
            pos_press_start_texto.Y = 5;

            sb.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, Microsoft.Xna.Framework.Graphics.SaveStateMode.SaveState);

            sb.Draw(start, pos_panel, Microsoft.Xna.Framework.Graphics.Color.White);
            sb.DrawString(fuente, txt, pos_panel + pos_press_start_texto, Microsoft.Xna.Framework.Graphics.Color.White);

            sb.End();
        }
        #endregion rendering
        #region update & render
        /// <summary>
        /// Método para actualizar el GUI
        /// </summary>
        /// <param name="elapsed">Tiempo transcurido en el ciclo</param>
        public void update(float elapsed)
        {
            // Only NORMAL, CONTROL_MODE and PRESS_START do work; HIDE and any other state skip
            // update and render.
            this.elapsed = elapsed;
            switch (this.state)
            {
                case GUI_BOX_STATE.NORMAL:
                    this.handle_normal();
                    break;
                case GUI_BOX_STATE.CONTROL_MODE:
                    this.handle_control();
                    break;
                case GUI_BOX_STATE.PRESS_START:
                    this.handle_press_start();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Método para pintar el GUI
        /// </summary>
        /// <param name="elapsed">Tiempo transcurido en el ciclo</param>
        public void render(float elapsed)
        {
            this.elapsed = elapsed;
            switch (this.state)
            {
                case GUI_BOX_STATE.NORMAL:
                    this.render_normal();
                    break;
                case GUI_BOX_STATE.CONTROL_MODE:
                    this.render_control();
                    break;
                case GUI_BOX_STATE.PRESS_START:
                    this.render_press_start();
                    break;
                default:
                    break;
            }
        }
        #endregion update & render
        #region reset
        public void reset()
        {
            // Player 1 starts already playing, while player 2 waits on the press start panel.
            if (num_player == 1)
                state = GUI_BOX_STATE.NORMAL;
            else
                state = GUI_BOX_STATE.PRESS_START;

        }
        #endregion reset
    }
}

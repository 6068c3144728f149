/*
 * Draws the two players' on-screen boxes and, while the boss manager reports a boss appearing, a
 * pulsing "ENEMY ALERT" banner centred on the screen. load builds the boxes from the shared
 * player1 and player2. It must run before reset, update, setState or render, which all call into
 * the boxes.
 */
using System;
using ProjectIsagoras.Source.Player;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace ProjectIsagoras.Source.Player
{
    class cGUI
    {
        private const float time_to_change = 0.2f;
        /// <summary>
        /// Accumulates ten times the elapsed seconds and feeds the sine that pulses the banner
        /// colour.
        /// </summary>
        float currentElapsedBoss;
        float boss_scale;
        cGUIBox box1;
        cGUIBox box2;

        public cGUI()
        {
        }

        public void reset()
        {
            box1.reset();
            box2.reset();
        }

        public void update(float elapsed)
        {
            box1.update(elapsed);
            box2.update(elapsed);
        }

        /// <summary>
        /// Only 1 and 2 select a box; any other number is ignored.
        /// </summary>
        public void setState(int num_player, GUI_BOX_STATE st)
        {
            switch (num_player)
            {
                case 1: box1.setState(st);
                    break;
                case 2: box2.setState(st);
                    break;
                default:
                    break;
            }
        }

        private void render_boss_alarm(float elapsed)
        {
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);

            SpriteFont font = cGameParams.fuentes.crass140;
            SpriteBatch sb = cGameParams.sb;
            string texto = "ENEMY ALERT";
            Vector2 pos = Vector2.Zero;
            Color color = Color.Red;

            currentElapsedBoss += elapsed * 10;

            // Wrapping at 1000 keeps the sine argument bounded; at ten units per second this
            // happens after every 100 seconds of alert.
            if (currentElapsedBoss > 1000)
                currentElapsedBoss = 0f;

            boss_scale = 1;
            pos.X = cGameParams.width / 2 - font.MeasureString(texto).X / 2 * boss_scale;
            pos.Y = cGameParams.height / 2 - font.MeasureString(texto).Y / 2 * boss_scale;
            // Green swings between 0 and 165 with the absolute sine, so the red text pulses toward
            // orange (255,165,0) and back about three times a second.
            color.G = (byte)MathHelper.Lerp(0f, 165f, Math.Abs((float)Math.Sin(currentElapsedBoss)));
            sb.DrawString(font, texto, pos, color);

            cGameParams.sb.End();
        }

        public void render(float elapsed)
        {
            box1.render(elapsed);
            box2.render(elapsed);

            //Mostramos por pantalla el aviso de que está apareciendo un jefe
            if (cGameParams.bossManager.apareciendo)
            {
                render_boss_alarm(elapsed);
            }
        }

        public void load()
        {
            // The boxes take player1 and player2 by reference and are numbered 1 and 2 to match
            // setState.
            box1 = new cGUIBox(ref cGameParams.player1, 1);
            box2 = new cGUIBox(ref cGameParams.player2, 2);

            // reset runs after the boxes are built but before their content loads.
            reset();

            box1.load();
            box2.load();
        }


    }
}

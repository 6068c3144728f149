/*
 * One line of a conversation, with a speaker name, avatar and message. update counts the display
 * time down and reports expiry, while render types the message out at 40 characters per second on
 * a bottom panel whose layout depends on up. The two use separate clocks, so the typing advances
 * only on frames where render is called.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras
{   
    class cDialog
    {
        private Color colorTransp=new Color(255, 255, 255, 100);
        public float time;
        public string name;
        public string message;
        public Boolean up;
        public Texture2D avatar;

        private float currentTime;

        /// <summary>
        /// Returns true once the remaining time drops below zero; e.g. time 3 expires once the
        /// elapsed values sum to just over 3.
        /// </summary>
        public bool update(float elapsed)
        {           
            time = time - elapsed;
            return time<0;
        }

        public void render(float elapsed)
        {
            currentTime += elapsed;
            // At 40 characters per second, 20 characters show after 0.5 seconds, clamped to the
            // message length.
            int caracteres = (int)(currentTime * 40);
            if (caracteres > message.Length)
                caracteres = message.Length;
            // SaveState restores device state after End, so render states set by the 3D passes
            // survive.
            cGameParams.sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            // up puts the avatar on the right and the text on the left; otherwise the layout is
            // mirrored.
            if (up)
            {
                cGameParams.sb.Draw(cGameParams.Conversaciones.fondo2, new Vector2(0, cGameParams.height - 160),Color.White);
                cGameParams.sb.Draw(avatar, new Vector2(1066, cGameParams.height - 153),Color.White);

                cGameParams.sb.DrawString(cGameParams.fuentes.fuente, name, new Vector2(878, 580),Color.White);
                cGameParams.sb.DrawString(cGameParams.fuentes.pescaMin, message.Substring(0, caracteres), new Vector2(70, 565),Color.Black);
            }
            else
            {
                cGameParams.sb.Draw(cGameParams.Conversaciones.fondo1, new Vector2(0, cGameParams.height - 160), Color.White);
                cGameParams.sb.Draw(avatar, new Vector2(70, cGameParams.height - 153), Color.White);
                cGameParams.sb.DrawString(cGameParams.fuentes.fuente, name, new Vector2(245, 580), Color.White);
                cGameParams.sb.DrawString(cGameParams.fuentes.pescaMin, message.Substring(0, caracteres), new Vector2(455, 565), Color.Black);
            }
            cGameParams.sb.End();
        }

        public void loadXml(XmlElement dial)
        {
            name = dial.GetAttribute("name").ToString();
            string strAvatar = dial.GetAttribute("avatar").ToString();
            avatar= cGameParams.content.Load<Texture2D>("Content/textures/" + strAvatar);
            message = dial.InnerText;
            time = float.Parse(dial.GetAttribute("time"),cGameParams.floatParser);
            // A pos of 1 selects the up layout and any other integer selects the other one; a
            // non-integer throws.
            up=int.Parse(dial.GetAttribute("pos"))==1;
        }
    }
}

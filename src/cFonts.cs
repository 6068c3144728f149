/*
 * Holds the game's sprite fonts and loads them from Content/Fonts through the shared content
 * manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using ProjectIsagoras.Source;

namespace ProjectIsagoras
{
    class cFonts
    {
        public SpriteFont fuente;
        public SpriteFont fuente_grande;
        public SpriteFont pesca18;
        public SpriteFont pescaMin;
        public SpriteFont crass16;
        public SpriteFont crass30;
        public SpriteFont crass72;
        public SpriteFont crass140;
        public SpriteFont crass12;



        /// <summary>
        /// Every field stays null until this runs, and a missing asset makes Load throw
        /// ContentLoadException.
        /// </summary>
        public void load(){
            fuente = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass");
            fuente_grande = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass_big");
            pesca18 = cGameParams.content.Load<SpriteFont>("Content/Fonts/pesca18");
            pescaMin = cGameParams.content.Load<SpriteFont>("Content/Fonts/pescaMin");
            crass16 = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass16");
            crass30 = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass30");
            crass72 = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass72");
            crass140 = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass140");
            crass12 = cGameParams.content.Load<SpriteFont>("Content/Fonts/crass12");
        }

    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Menus
{
    /// <summary>
    /// Base of every menu screen: a full-screen background, drawn by cMenu before the stars and
    /// the bloom, and the screen's own update, render and button actions.
    /// </summary>
    abstract class cMenuAbstract
    {
        /// <summary>
        /// Peak bloom intensity of the flash when a menu option is confirmed.
        /// </summary>
        public const float strength_flash = 3f;

        /// <summary>
        /// Background drawn by render_fondo; a screen may swap it at runtime.
        /// </summary>
        protected Texture2D fondo;

        /// <summary>
        /// Horizontal centre of the screen, known once load_fondo has run.
        /// </summary>
        protected float _center_x;

        private string nombre_fondo;

        /// <summary>
        /// Only keeps the asset name: the screens are built before the content and the screen
        /// size are ready.
        /// </summary>
        protected cMenuAbstract(string fondo)
        {
            nombre_fondo = fondo;
        }

        protected void load_fondo()
        {
            fondo = cGameParams.content.Load<Texture2D>(nombre_fondo);
            _center_x = cGameParams.width / 2f;
        }

        public void render_fondo(float elapsed)
        {
            SpriteBatch sb = cGameParams.sb;
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            sb.Draw(fondo, new Rectangle(0, 0, cGameParams.width, cGameParams.height), Color.White);
            sb.End();
        }

        public abstract void init(bool isDemo);
        public abstract void update(float elapsed);
        public abstract void render(float elapsed);
        public abstract void load();

        /// <summary>
        /// What the screen does when its choice is confirmed.
        /// </summary>
        protected abstract void action();

        /// <summary>
        /// What the screen does on B, usually going back with the back_menu cue.
        /// </summary>
        protected abstract void action_back();
    }
}

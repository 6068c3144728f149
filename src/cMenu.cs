/*
 * Holds one screen object per menu state and runs whichever state cGameParams.estado_menu reports
 * as current. It draws the state's background, a field of drifting stars, the bloom pass and then
 * the screen itself. Stars rise from below the screen, sway sideways and respawn at the bottom
 * once they leave the top. load must run before update or render, because it fills the star list
 * and loads each screen's content; reset re-initialises the screens for demo or full mode.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Menus;

namespace ProjectIsagoras
{
    class cMenu
    {
        /// <summary>
        /// Number of stars created in load; update_stars and render_stars index the list up to this
        /// count, so it must match what load adds.
        /// </summary>
        const int N_ESTRELLAS = 100;

        /// <summary>
        /// Indexed by the integer value of MenuState; update, render and reset read these slots
        /// directly, so every state they are given needs a screen here.
        /// </summary>
        private cMenuAbstract[] menus;
        public bool isDemo;
        Texture2D star;

        private class TEstrella
        {
            public Vector2 pos;
            public float rot;
            private int vel;
            private int oscilacion;
            public float size;
            private float vida;

            public void reset()
            {
                pos.X = cGameParams.random.Next(0, cGameParams.width);
                // Every star respawns 150 pixels below the bottom edge, so at first all stars are
                // off-screen and rise into view.
                pos.Y = cGameParams.height +150;
                // Rotation is in radians between -1 and 1, and scale is between 0.25 and 0.5.
                rot = (float)cGameParams.random.NextDouble() * 2f - 1f;
                size = (float)cGameParams.random.NextDouble() * 0.25f + 0.25f;
                // Random.Next excludes its upper bound, so speed is 5 to 14 pixels per update and
                // sway is 2 to 7.
                vel = cGameParams.random.Next(5, 15);
                oscilacion = cGameParams.random.Next(2, 8);
                vida = 0;
            }

            private bool muerto()
            {
                // A star counts as gone once it is more than 150 pixels above the top edge.
                return pos.Y < -150 ? true : false;
            }

            public void update(float elapsed)
            {
                vida += elapsed;
                // The sideways sway follows the sine of the star's age, scaled by oscilacion,
                // while the vertical step is fixed per update and not scaled by elapsed.
                pos.X += (float)Math.Sin(vida) * oscilacion;
                // With height 720 and vel 10, a star goes from 870 to below -150 after 103 updates
                // and then resets.
                pos.Y -= vel;

                if (muerto())
                {
                    reset();
                }

            }
        }

        List<TEstrella> estrellas;

        public cMenu(bool isDemo)
        {
            this.isDemo = isDemo;

            menus = new cMenuAbstract[8];
            menus[(int)Source.Estados.MenuState.CREDITOS] = new cMenuCreditos("Content/textures/gui/Credits");
            menus[(int)Source.Estados.MenuState.EXIT] = new cMenuExit("Content/textures/gui/GoingToExit");
            menus[(int)Source.Estados.MenuState.MAIN] = new cMenuMain(isDemo, "Content/textures/gui/menuPrincipal");
            menus[(int)Source.Estados.MenuState.SCORE] = new cMenuScore("Content/textures/gui/ScoreRanking");
            menus[(int)Source.Estados.MenuState.SELECCION_CONTROL] = new cMenuSeleccionControl("Content/textures/gui/Controls2H");
            menus[(int)Source.Estados.MenuState.START_TO_PLAY] = new cMenuStartToPlay("Content/textures/gui/PressStart");
            menus[(int)Source.Estados.MenuState.SELECCION_DIFICULTAD] = new cMenuSeleccionDificultad("Content/textures/gui/EasyHard");
            menus[(int)Source.Estados.MenuState.SELECCION_NIVEL] = new cMenuSelectLevel("Content/textures/gui/Training");
            estrellas = new List<TEstrella>();
        }

        public void reset(bool isDemo)
        {
            for (int i = 0; i < menus.Length; i++)
            {
                menus[i].init(isDemo);
            }
            this.isDemo = isDemo;
        }

        public void reset(Source.Estados.MenuState state)
        {
            // Re-initialises one screen, taking the mode from Guide.IsTrialMode rather than the
            // stored isDemo.
            menus[(int)state].init(Guide.IsTrialMode);
        }

        public void update(float elapsed)
        {
            update_stars(elapsed);
            // Only the current state's screen gets time and input; the stars animate whatever the
            // state.
            menus[(int)cGameParams.estado_menu.estado_actual].update(elapsed);
        }

        public void render(float elapsed)
        {
            // Draw order is background, stars, bloom, then the screen's own content, so that
            // content is drawn after the bloom pass.
            menus[(int)cGameParams.estado_menu.estado_actual].render_fondo(elapsed);
            render_stars(elapsed);
            cGameParams.bloom.Draw(elapsed);
            menus[(int)cGameParams.estado_menu.estado_actual].render(elapsed);
        }

        public void update_stars(float elapsed)
        {
            for (int i = 0; i < cMenu.N_ESTRELLAS; i++)
            {
                estrellas[i].update(elapsed);
            }
        }

        public void render_stars(float elapsed)
        {
            SpriteBatch spriteBatch = cGameParams.sb;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            for (int i = 0; i < cMenu.N_ESTRELLAS; i++)
            {
                // Each star is drawn with a zero-RGB tint at alpha 64 of 255, its origin at the
                // texture's top-left corner, and its own rotation and scale.
                spriteBatch.Draw(star,
                    estrellas[i].pos,
                    null,
                    new Color(0, 0, 0, 64),
                    estrellas[i].rot,
                    Vector2.Zero,
                    estrellas[i].size,
                    SpriteEffects.None,
                    0);
            }
            spriteBatch.End();
        }

        public void load()
        {
            for (int i = 0; i < menus.Length; i++)
            {
                // Every screen loads its content before the stars are created.
                menus[i].load();
            }

            //Cargamos las estrellas
            star = cGameParams.content.Load<Texture2D>("Content/textures/estrella");

            for (int i = 0; i < cMenu.N_ESTRELLAS; i++)
            {
                // pos is set before reset overwrites it; each call to load appends N_ESTRELLAS
                // more stars, and the star list is empty until load runs.
                TEstrella estrella = new TEstrella();
                estrella.pos = Vector2.Zero;
                estrella.reset();
                estrellas.Add(estrella);
            }

        }
    }

}

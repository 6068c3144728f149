/*
 * Exit menu driven by player one's gamepad each frame. A leaves the game, X opens the marketplace
 * when in trial mode with purchase rights, and B returns to the main menu. Loading only brings in
 * the background named in the constructor.
 */
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ProjectIsagoras.Source.Menus
{
    class cMenuExit : cMenuAbstract
    {
        /// <summary>
        /// Set by X just before action, so action buys instead of exiting; action clears it again.
        /// </summary>
        private bool buy;
        private bool upPresedB, downPresedB, cursorPresedB;
        public cMenuExit(string fondo) : base(fondo) { }

        public override void init( bool isDemo )
        {
        }

        public override void update(float elapsed)
        {
            GamePadState currentState = GamePad.GetState(cGameParams.player1.player_index);
            // A and X act on every frame they are held, not on press or release.
            if (currentState.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A))
            {
                this.action();
            }

            GamePadState currentState2 = GamePad.GetState(cGameParams.player1.player_index);
            if (currentState2.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.X))
            {
                buy = true;
                this.action();
            }

            GamePadState currentState3 = GamePad.GetState(cGameParams.player1.player_index);
            // B acts on release: this records the press, and the next frame with B up runs
            // action_back once.
            if (currentState3.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.B) && !downPresedB && !upPresedB)
            {
                cursorPresedB = true;
            }

            if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Microsoft.Xna.Framework.Input.Buttons.B) && cursorPresedB)
            {
                cursorPresedB = false;
                this.action_back();
            }
            
        }

        public override void render(float elapsed)
        {
            SpriteBatch sb = cGameParams.sb;
        }

        protected override void action()
        {
            if (buy)
            {
                buy = false;
                // Only player one's profile is checked; without one, a sign-in pane for one player
                // is shown, with offline accounts allowed.
                SignedInGamer gamer = Gamer.SignedInGamers[cGameParams.player1.player_index];
                if (gamer != null)
                {
                    if (Guide.IsTrialMode && gamer.Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(cGameParams.player1.player_index);
                    }
                }
                else
                {
                    Guide.ShowSignIn(1, false);
                }
            }
            else{
                // Switching the game state to EXIT is how this menu ends the program.
                cGameParams.estado_juego.setEstado(GameState.EXIT);
            }
        }

        protected override void action_back()
        {
            cGameParams.Sounds.PlaySound("back_menu");
            cGameParams.estado_menu.setEstado(MenuState.MAIN);
        }

        public override void load()
        {
            this.load_fondo();
        }
    }
}

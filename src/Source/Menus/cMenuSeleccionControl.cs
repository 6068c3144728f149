/*
 * Menu page where player 1 chooses between two-hand and one-hand control with either thumbstick,
 * confirms with A or backs out with B. Confirming flashes the bloom and plays a sound, and after a
 * short countdown action() stores the choice and starts a new game. The chosen option swaps the
 * background texture and sets a target row for a highlight bar that eases toward it every frame.
 * Leaving by either action resets the countdown and the confirmed flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
	class cMenuSeleccionControl:cMenuAbstract
	{
		/// <summary>
		/// Seconds between confirming and running action(); timeToNext counts down from it and both
		/// action methods restore it.
		/// </summary>
		const float _timeToNext = 0.5f;
		/// <summary>
		/// Seconds a stick must stay past 0.3 before the option moves; _arriba and _abajo
		/// accumulate that held time separately for each direction.
		/// </summary>
		const float time_to_change = 0.15f;
		bool controlAsignado;
		float timeToNext;
		bool derechaPresed;
		bool izquierdaPresed;
		bool cursorPresed;
		bool backPressed;
		float _arriba;
		float _abajo;


		TipoControl opcion;
		private Texture2D tex_two;
		private Texture2D tex_one;
		private Texture2D raya;
		private Vector2 posRaya;
		private Vector2 posRayaD;



		public cMenuSeleccionControl(string fondo):base(fondo)
		{
			this.timeToNext = _timeToNext;
			posRayaD = posRaya = new Vector2(570, 333);
		}

		public override void init(bool isDemo)
		{
			this.opcion = TipoControl.TWO_HANDS;

		}

		public override void update(float elapsed)
		{
			// Once a choice is confirmed, stick input is ignored and only the countdown runs.
			if (!this.controlAsignado)
			{
				
				
				
				if (GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Left.Y>0.3f ||
					GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Right.Y>0.3f)
				{
					this._arriba += elapsed;
					// Example: at 60 fps (elapsed about 0.0167) the timer passes 0.15 on the ninth
					// frame and resets, so a held stick would step every nine frames; with two
					// options it just stays on the end one.
					if (this._arriba > time_to_change)
					{
						if (this.opcion == TipoControl.ONE_HAND)
						{
							
							this.opcion = TipoControl.TWO_HANDS;
						}

						this._arriba = 0;
					}
				}

				if (GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Left.Y < -0.3f ||
					GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Right.Y < -0.3f)
				{
					this._abajo += elapsed;
					if (this._abajo > time_to_change)
					{
						if (this.opcion == TipoControl.TWO_HANDS)
						{
							
							this.opcion = TipoControl.ONE_HAND;
						}

						this._abajo = 0;
					}
				}
			}

			else
			{
				this.timeToNext -= elapsed;
				// The countdown only runs after A has been released, so action() fires once, about
				// 0.5 s after the confirm flash.
				if (this.timeToNext < 0)
				{
					this.action();
				}
			}


			

			
			
			

			// Confirmation happens on release: the press sets cursorPresed, and the later release
			// in the next block confirms the choice.
			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.A) && !this.izquierdaPresed && !this.derechaPresed)
			{
				this.cursorPresed = true;
			}

			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.A) && this.cursorPresed)
			{
				this.cursorPresed = false;

				this.controlAsignado = true;
				
				cGameParams.bloom.setEfectoFlash(0.5f, strength_flash);
				cGameParams.Sounds.PlaySound("selecion_menu");




			}

			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.B) && !this.izquierdaPresed && !this.derechaPresed)
			{
				this.backPressed = true;
			}


			// Back also fires on release of B, and it works even while the confirm countdown is
			// running.
			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.B) && this.backPressed  )
			{
				this.backPressed = false;
				this.action_back();
			}
	

			// Runs every frame so the background and bar target always follow opcion, including
			// right after init resets it to two hands.
			switch (this.opcion)
			{
				case TipoControl.TWO_HANDS:
					this.posRayaD.Y = 283;
					this.fondo = tex_two;
					break;
				
				case TipoControl.ONE_HAND:
					this.posRayaD.Y = 350;
					this.fondo = tex_one;
					break;
			}

			// The bar moves 10% of the remaining distance per frame; from Y 333 toward 283 it goes
			// to 328, then 323.5, slowing as it nears the row.
			this.posRaya.X = MathHelper.Lerp(this.posRaya.X, this.posRayaD.X, 0.1f);
			this.posRaya.Y = MathHelper.Lerp(this.posRaya.Y, this.posRayaD.Y, 0.1f);

			
		}

		
		public override void render(float elapsed)
		{
			SpriteBatch sb = cGameParams.sb;
			sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
			Vector2 pos = Vector2.Zero;

			sb.Draw(raya, posRaya, Color.White);

			SpriteFont fuente = cGameParams.fuentes.crass30;
			pos.X = 570;
			pos.Y = 250;
			sb.DrawString(fuente, "two hands", pos, Color.Black);
			pos.X = 570;
			pos.Y = 310;
			sb.DrawString(fuente, "one hand", pos, Color.Black);

			sb.End();
		}

		protected override void action()
		{
			// Stores the control type and pauses the menu before starting the game, then resets
			// the countdown and flag so the page is fresh if shown again.
			cGameParams.player1.tipo_control = opcion;
			cGameParams.estado_menu.pausa = true;
			cGameParams.gameManager.newGame();
			this.timeToNext = _timeToNext;
			this.controlAsignado = false;
		
			
		}

		protected override void action_back()
		{
			cGameParams.Sounds.PlaySound("back_menu");
			cGameParams.estado_menu.setEstado(MenuState.SELECCION_DIFICULTAD);
			this.timeToNext = _timeToNext;
			this.controlAsignado = false;
		}


		public override void load()
		{
			this.load_fondo();
			// The background from load_fondo is kept as the two-hand image, because update
			// overwrites fondo whenever the option changes.
			this.tex_two = this.fondo;
			tex_one = cGameParams.content.Load<Texture2D>("Content/textures/gui/Controls1H");
			raya = cGameParams.content.Load<Texture2D>("Content/textures/gui/raya");
		}

	}
}

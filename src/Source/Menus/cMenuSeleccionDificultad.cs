/*
 * Menu page where player 1 picks a difficulty between NORMAL and HARD with either thumbstick,
 * confirms with A or returns to the main menu with B. A confirmed choice triggers a bloom flash
 * and a sound, and after a short countdown action() writes the difficulty into the game state and
 * moves to control selection. A highlight bar eases each frame toward the row set by setDiff. Both
 * exits reset the countdown and the confirmed flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Menus
{
	class cMenuSeleccionDificultad:cMenuAbstract
	{
		const float _timeToNext = 0.5f;
		/// <summary>
		/// Seconds a stick must stay past 0.3 before the option moves; _arriba and _abajo hold the
		/// time accumulated in each direction.
		/// </summary>
		const float time_to_change = 0.15f;
		bool dificultadAsignado;
		float timeToNext;
		bool derechaPresed;
		bool izquierdaPresed;
		bool cursorPresed;
		bool backPressed;
		
		float _arriba;
		float _abajo;


		DificultadType opcion;
		private Texture2D raya;
		private Vector2 posRaya;
		private Vector2 posRayaD;



		public cMenuSeleccionDificultad(string fondo):base(fondo)
		{
			this.timeToNext = _timeToNext;
			posRayaD = posRaya=new Vector2(570, 333);
		}

		public override void init(bool isDemo)
		{
			
			this.setDiff(DificultadType.NORMAL);

		}
		/// <summary>
		/// Keeps opcion and the bar's target row in step; any other DificultadType value changes
		/// only opcion and leaves the target row unchanged.
		/// </summary>
		void setDiff(DificultadType d)
		{

			opcion = d;

			switch (d)
			{
				case DificultadType.HARD:
					posRayaD.Y = 350;
					break;

				case DificultadType.NORMAL:
				
					posRayaD.Y = 283;
					break;
				
			}
				
			
		}

		public override void update(float elapsed)
		{
			// While nothing is confirmed the sticks move the choice; afterwards only the countdown
			// to action() runs.
			if (!this.dificultadAsignado)
			{
				
				
				if (GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Left.Y>0.3f ||
					GamePad.GetState(cGameParams.player1.player_index).ThumbSticks.Right.Y>0.3f)
				{
					this._arriba += elapsed;
					// Example: at 60 fps the accumulated time passes 0.15 on the ninth frame, so
					// holding up from HARD switches to NORMAL then and the timer restarts from
					// zero.
					if (this._arriba > time_to_change)
					{
						if (this.opcion == DificultadType.HARD)
						{
							
							this.setDiff(DificultadType.NORMAL);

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
						if (this.opcion == DificultadType.NORMAL)
						{
							
							this.setDiff(DificultadType.HARD);
						}
						this._abajo = 0;
					}
				}
			}

			else
			{
				this.timeToNext -= elapsed;
				if (this.timeToNext < 0)
				{
					this.action();
				}
			}


		
			// A is handled on release: the press sets cursorPresed and the following release
			// confirms.
			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.A) && !this.izquierdaPresed && !this.derechaPresed)
			{
				this.cursorPresed = true;
			}

			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.A) && this.cursorPresed)
			{
				this.cursorPresed = false;

				this.dificultadAsignado = true;
				
				cGameParams.bloom.setEfectoFlash(0.5f,strength_flash);
				cGameParams.Sounds.PlaySound("selecion_menu");




			}

			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonDown(Buttons.B) && !this.izquierdaPresed && !this.derechaPresed)
			{
				this.backPressed = true;
			}


			// Back is also taken on release of B and is honored even while the confirm countdown
			// is running.
			if (GamePad.GetState(cGameParams.player1.player_index).IsButtonUp(Buttons.B) && this.backPressed  )
			{
				this.backPressed = false;
				this.action_back();
			}


			// Moves the bar 10% of the way to its target each frame; from Y 333 toward 350 it goes
			// to 334.7, then 336.23.
			this.posRaya.X = MathHelper.Lerp(this.posRaya.X, this.posRayaD.X, 0.1f);
			this.posRaya.Y = MathHelper.Lerp(this.posRaya.Y, this.posRayaD.Y, 0.1f);
		
		
		}

		
		public override void render(float elapsed)
		{
			SpriteBatch sb = cGameParams.sb;
			sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
			Vector2 pos=Vector2.Zero;

			sb.Draw(raya, posRaya, Color.White);

			SpriteFont fuente = cGameParams.fuentes.crass30;
			pos.X = 570;
			pos.Y = 250;
			sb.DrawString(fuente, "easy", pos, Color.Black);
			pos.X = 570;
			pos.Y = 310;
			sb.DrawString(fuente, "hard", pos, Color.Black);

			sb.End();
		}

		protected override void action()
		{
			// Writes the choice into the game state, then switches the menu to control selection
			// and clears this page's countdown and flag for the next visit.
			cGameParams.estado_partida.dificultad = this.opcion;
			cGameParams.estado_menu.setEstado(MenuState.SELECCION_CONTROL);
			this.timeToNext = _timeToNext;
			this.dificultadAsignado = false;
			
		}

		protected override void action_back()
		{
			cGameParams.Sounds.PlaySound("back_menu");
			cGameParams.estado_menu.setEstado(MenuState.MAIN);
			this.timeToNext = _timeToNext;
			this.dificultadAsignado = false;
		}


		public override void load()
		{
			this.load_fondo();
			raya = cGameParams.content.Load<Texture2D>("Content/textures/gui/raya");
		}

	}
}

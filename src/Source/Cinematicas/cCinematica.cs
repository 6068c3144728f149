/*
 * Abstract base for a scripted cinematic step. Subclasses parse their XML node, initialize, and
 * are then updated and rendered each frame, with update returning a bool. loadXmlCinematic fills
 * the shared fields from the common attributes, and saltado lets subclasses poll for a skip input.
 */
using System.Xml;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ProjectIsagoras.Source.Cinematicas
{
	abstract class cCinematica
	{
		
		
		public float scroll_pos;
		public bool finNivel;
		public bool clear_enis;
		protected bool saltable;
		protected bool initialized;

		
		public abstract bool update(float elapsed);
		public abstract void render(float elapsed);
		
		public abstract void loadXML(XmlElement nodo);
		
		protected abstract void initialize();
		
		/// <summary>
		/// True while Space is down or button A is pressed on either player's pad; it reads the
		/// current state, so a held key keeps returning true.
		/// </summary>
		protected bool saltado()
		{
			return (Keyboard.GetState().IsKeyDown(Keys.Space) || GamePad.GetState(cGameParams.player1.player_index).Buttons.A == ButtonState.Pressed ||
				GamePad.GetState(cGameParams.player2.player_index).Buttons.A == ButtonState.Pressed);
		}

		/// <summary>
		/// Without a "pos" attribute finNivel becomes true and scroll_pos keeps its previous value;
		/// the two flags are true only for the exact text "yes".
		/// </summary>
		protected void loadXmlCinematic(XmlElement nodo)
		{
			if (nodo.HasAttribute("pos"))
			{
				this.scroll_pos = float.Parse(nodo.GetAttribute("pos"), cGameParams.floatParser);
				this.finNivel = false;
			}
			else
				this.finNivel = true;

			if (nodo.HasAttribute("saltable"))
				this.saltable = nodo.GetAttribute("saltable") == "yes";
			else
				this.saltable = false;
			
			if(nodo.HasAttribute("clearEnis"))
				this.clear_enis = nodo.GetAttribute("clearEnis") == "yes";
			else
				this.clear_enis = false;
		}




	}
}

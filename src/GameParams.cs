/*
 * Declares two player-chosen options: the difficulty level, NORMAL or HARD, and the control
 * scheme, two-handed or one-handed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.Player;

namespace ProjectIsagoras
{
    public enum DificultadType
    {
        NORMAL,
        HARD
    }

    public enum TipoControl
    {
        TWO_HANDS,
        ONE_HAND
    }
}

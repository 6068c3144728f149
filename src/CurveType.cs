/*
 * Holds shared integers as mutable public static fields; ZERO starts at 0, and the other three
 * also read 0 until some code assigns them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using ProjectIsagoras.Source.Player;

namespace ProjectIsagoras
{
    public static class CurveType
    {
        public static int ZERO = 0;

        public static int INVULNERABILIDAD_ISAGORAS;
        public static int IMPACTO_ENEMIGO;
        public static int SPEED_BOLA_DEFAULT;
    }
}

/*
 * Declares an internal enum, visible only inside this assembly, with three members: INICIO, CUERPO
 * and FINAL.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjectIsagoras
{
            enum MusicLevelState
        {
            INICIO,
            CUERPO,
            FINAL
        };
}

/*
 * Lists the seven situations during play, including cinematic, game over, end of level and a
 * disconnected gamepad; its using directives are scoped inside the namespace.
 */
namespace ProjectIsagoras.Source.Estados
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using ProjectIsagoras.Source.Player;
    using ProjectIsagoras.Source.Cinematicas;
    using ProjectIsagoras.Source.ParticleSystem;

    

    public enum PlayState
    {
        NORMAL,
        KAME,
        BULLET,
        CINEMATIC,
        GAME_OVER,
        END_LEVEL,
        GAMEPAD_DISCONNECTED
    }
}

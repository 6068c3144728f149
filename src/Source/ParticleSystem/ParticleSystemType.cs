/*
 * Declares the kinds of particle system; FIRE is the only member.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjectIsagoras.Source.ParticleSystem
{
    /// <summary>
    /// Tipos de ParticllaSistemas
    /// </summary>
    public enum ParticleSystemType
    {
        FIRE
    }
}

/*
 * Sets up a particle system that uses the texture "nube", with at most 1000 particles, each living
 * 6.25 seconds. Particles drift up to 50 units horizontally and 10 vertically, spin slowly, and
 * grow from 700–2048 to 2048.
 */
#region Using
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cNubePS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "nube";
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(6.25);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            settings.MinRotateSpeed = -0.25f;
            settings.MaxRotateSpeed = 0.25f;

            settings.MinStartSize = 700;
            settings.MaxStartSize = 2048;

            settings.MinEndSize = 2048;
            settings.MaxEndSize = 2048;

            settings.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with One blends additively: each particle brightens what lies behind it,
            // weighted by its alpha.
            settings.DestinationBlend = Blend.One;
        }
    }
    
}

/*
 * Sets up a short particle effect by overriding InitializeSettings, which fills the settings
 * object the base cParticleSystem passes in with texture, capacity, lifetime, start and end size
 * ranges, colour and blend state.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cChispaImpactoPS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "aureola";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(.3);

            settings.DurationRandomness = 0.5f;

            settings.MinStartSize = 25;
            settings.MaxStartSize = 27;

            settings.MinEndSize = 15;
            settings.MaxEndSize = 20;

            settings.MinColor = Color.Orange;

            // SourceAlpha with One adds each particle onto what is already drawn.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;

        }
    }
}

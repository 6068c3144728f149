/*
 * Configures spinning particles that start large and shrink to almost nothing over a base lifetime
 * of 0.75 seconds, coloured between red and orange, by filling the settings object the base class
 * passes to InitializeSettings.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cEnergyPS : cParticleSystem
    {

        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "nube";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(0.75);

            settings.DurationRandomness = 0.5f;

            // Limits of opposite sign, so particles can spin either way.
            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 60;
            settings.MaxStartSize = 70;

            settings.MinEndSize = 1;
            settings.MaxEndSize = 2;

            settings.MinColor = Color.Red;
            settings.MaxColor = Color.Orange;

            // Additive blending, so overlapping particles brighten rather than cover each other.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}

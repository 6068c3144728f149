/*
 * Settings for a laser particle system: up to 1500 alpha-blended particles living 0.1 s and
 * growing from 160–460 to 260–460 units, with rotation and color left at whatever
 * cParticleSettings starts with.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cLaserPS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "aureola";
            settings.MaxParticles = 1500;
            settings.Duration = System.TimeSpan.FromSeconds(.1);

            settings.MinStartSize = 160;
            settings.MaxStartSize = 460;

            settings.MinEndSize = 260;
            settings.MaxEndSize = 460;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }

    }
}

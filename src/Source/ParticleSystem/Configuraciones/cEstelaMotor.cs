/*
 * Settings for the engine-trail particle system: up to 300 particles living 0.15 s that spin
 * either way and grow from 360–580 to 660–1080 units, alpha-blended over the scene.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cEstelaMotor : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "aureola";
            settings.MaxParticles = 300;
            settings.Duration = System.TimeSpan.FromSeconds(.15);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 360;
            settings.MaxStartSize = 580;

            settings.MinEndSize = 660;
            settings.MaxEndSize = 1080;

            // Each particle's color is chosen between these two bounds.
            settings.MinColor = new Color(0.0f, 0.0f, 256.0f, 0.5f);
            settings.MaxColor = new Color(256.0f, 256.0f, 256.0f, 0.9f);

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}

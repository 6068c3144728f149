using System;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    /// <summary>
    /// Laser trail: glow left along the beam by cArmaLaser. It outlives the beam's core
    /// (cLaserPS) and keeps only a tenth of the beam's speed, so it lingers and widens as it
    /// fades.
    /// </summary>
    class cProyectilPS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "aureola";
            settings.MaxParticles = 1500;
            settings.Duration = TimeSpan.FromSeconds(.3);

            settings.DurationRandomness = 0.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinStartSize = 200;
            settings.MaxStartSize = 300;

            settings.MinEndSize = 500;
            settings.MaxEndSize = 700;

            // Only MinColor is set, so colours run from light blue to the white default.
            settings.MinColor = new Color(0.0f, 0.5f, 1.0f, 0.5f);

            // Additive, so the trail brightens the beam instead of covering it.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}

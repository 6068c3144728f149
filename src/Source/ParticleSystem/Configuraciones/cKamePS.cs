/*
 * Configures a short-lived, very large particle effect using the "aureola" texture. It allows up
 * to 1500 particles, each living 0.15 s, starting 560 to 980 in size and growing to 1060 to 1080
 * while spinning at -4 to 4.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cKamePS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "aureola";

            settings.MaxParticles = 1500;

            settings.Duration = TimeSpan.FromSeconds(0.15f);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 560;
            settings.MaxStartSize = 980;

            settings.MinEndSize = 1060;
            settings.MaxEndSize = 1080;

            settings.MinColor = new Color(0, 0, 256, 0.5f);
            settings.MaxColor = new Color(256, 256, 256, 0.9f);

            // SourceAlpha with destination One blends the particles additively, so they brighten
            // whatever lies beneath.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}

/*
 * Sets the look of a large fire explosion effect: up to 400 explosion-textured particles flying
 * out in every direction, spinning and growing, drawn with additive blending.
 */
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    class cFuegoBigExplosionPS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {

            settings.TextureName = "explosion";
            settings.MaxParticles = 400;
            settings.Duration = System.TimeSpan.FromSeconds(0.70f);
            // Adds random variation to the 0.7 second lifetime of each particle.
            settings.DurationRandomness = .5f;
            
            settings.MinHorizontalVelocity =  -880.0f;
            settings.MaxHorizontalVelocity = 880.0f;

            settings.MinVerticalVelocity = -860.0f;
            settings.MaxVerticalVelocity = 860.0f;

            settings.MinRotateSpeed = -2.0f;
            settings.MaxRotateSpeed = 2.0f;

            settings.MinStartSize = 1000f;
            settings.MaxStartSize = 1500f;

            // Particles grow from a start size of 1000 to 1500 up to 2048 over their life.
            settings.MinEndSize = 2048f;
            settings.MaxEndSize = 2048f;

            settings.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            // SourceAlpha with One adds each particle's colour onto what is already drawn, so
            // overlapping particles brighten.
            settings.DestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.One;

        }
    }
}

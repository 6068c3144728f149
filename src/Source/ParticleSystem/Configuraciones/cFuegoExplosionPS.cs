using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem.Configuraciones
{
    /// <summary>
    /// Additive fire burst for normal explosions: cFuegoBigExplosionPS at about half the size,
    /// speed and life.
    /// </summary>
    class cFuegoExplosionPS : cParticleSystem
    {
        protected override void InitializeSettings(cParticleSettings settings)
        {

            settings.TextureName = "explosion";
            settings.MaxParticles = 400;
            settings.Duration = System.TimeSpan.FromSeconds(0.5f);
            settings.DurationRandomness = .5f;

            // Symmetric ranges, as in the big explosion, so the fire spreads evenly.
            settings.MinHorizontalVelocity = -440.0f;
            settings.MaxHorizontalVelocity = 440.0f;

            settings.MinVerticalVelocity = -430.0f;
            settings.MaxVerticalVelocity = 430.0f;

            settings.MinRotateSpeed = -2.0f;
            settings.MaxRotateSpeed = 2.0f;

            settings.MinStartSize = 500f;
            settings.MaxStartSize = 750f;

            settings.MinEndSize = 1024f;
            settings.MaxEndSize = 1024f;

            // Colours keep the base default (white), so the texture shows as drawn.
            settings.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            settings.DestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.One;

        }
    }
}

/*
 * Sets up a dark smoke particle system with large puffs lasting about a second. Velocities are
 * symmetric on both axes, so smoke spreads evenly in every direction.
 */
using System;
using ProjectIsagoras.Source.Mayas;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ProjectIsagoras.Source.ParticleSystem
{
    #region cHumoExplosionPS class
    class cHumoExplosionPS : cParticleSystem
    {
        #region InitializeSettings method
        protected override void InitializeSettings(cParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 400;

            // Base lifetime; DurationRandomness below varies it per particle.
            settings.Duration = TimeSpan.FromSeconds(1.05f);

            settings.DurationRandomness = .9f;

            settings.EmitterVelocitySensitivity = 0.1f;

            // The horizontal and vertical ranges are both centred on zero, so no direction is
            // favoured.
            settings.MinHorizontalVelocity = -400;
            settings.MaxHorizontalVelocity = 400;

            settings.MinVerticalVelocity = -400;
            settings.MaxVerticalVelocity = 400;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Black;
            settings.MinStartSize = 250;
            settings.MaxStartSize = 350;

            // Each end-size bound is 500 above the matching start bound.
            settings.MinEndSize = 750;
            settings.MaxEndSize = 850;
        }
        #endregion


    }
    #endregion
}

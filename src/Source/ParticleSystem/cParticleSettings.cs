using System;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem
{
    /// <summary>
    /// Settings of one particle system, filled in by its InitializeSettings. Whatever a
    /// configuration leaves unset keeps the defaults given here.
    /// </summary>
    class cParticleSettings
    {
        /// <summary>
        /// Texture name under Content/textures/.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// Live particles the system can hold at once; any particle added beyond it is dropped.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// Longest life of a particle. DurationRandomness makes each particle age faster by a
        /// random factor from 1 to 1 + DurationRandomness, so some die sooner.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        /// <summary>
        /// Share of the velocity given to AddParticle that the particle keeps (0 ignores it).
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        // Random velocity added to each particle: horizontal in a random direction of the XZ
        // plane, vertical along Y.
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        // Radians per second, picked per particle between the two.
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        // Sizes in world units at birth and at the end of the life.
        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        // Each particle gets a colour between these two.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Alpha blending by default; additive configurations set DestinationBlend to One.
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}

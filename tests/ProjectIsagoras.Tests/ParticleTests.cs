using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.ParticleSystem;
using Xunit;

namespace ProjectIsagoras.Tests
{
    public class ParticleTests
    {
        /// <summary>The game's frame time (16 ms) and the order in which its play states update the two managers.</summary>
        static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.016f)
            {
                cGameParams.explosionManager.update(0.016f);
                cGameParams.particleManager.update(0.016f);
            }
        }

        [Fact]
        public void ExplosionsFillTheFireAndSmokeSystemsThatEmptyOnceTheirParticlesAge()
        {
            GameHarness.StartAtMainMenu();
            cParticleManager.ParticleSystems systems = cGameParams.particleManager.configuraciones;
            Vector3 posicion = new Vector3(0, 0, 1000);

            cGameParams.explosionManager.addExplosion(ref posicion);
            Run(0.25f);
            Assert.True(systems.fuegoExplosion.ParticleCount > 0);
            // Fire for at most 0.5 s, then three puffs of smoke that live at least 0.55 s.
            Run(0.35f);
            Assert.Equal(3, systems.humoExplosion.ParticleCount);
            Run(1.2f);
            Assert.Equal(0, systems.fuegoExplosion.ParticleCount);
            Assert.Equal(0, systems.humoExplosion.ParticleCount);

            // The finished explosion is reused for a big one, which burns in the big fire system.
            cGameParams.explosionManager.addBigExplosion(ref posicion);
            Run(0.25f);
            Assert.True(systems.fuegoBigExplosion.ParticleCount > 0);
            Assert.Equal(0, systems.fuegoExplosion.ParticleCount);
            Run(1.6f);
            Assert.Equal(0, systems.fuegoBigExplosion.ParticleCount);
            Assert.Equal(0, systems.humoExplosion.ParticleCount);
        }

        [Fact]
        public void AFullSystemDropsTheParticlesItCannotHold()
        {
            GameHarness.StartAtMainMenu();
            cParticleSystem humo = cGameParams.particleManager.configuraciones.humoExplosion;
            Vector3 posicion = Vector3.Zero;

            // 150 explosions end with 450 puffs of smoke, more than the system holds.
            for (int i = 0; i < 150; i++)
            {
                cGameParams.explosionManager.addExplosion(ref posicion);
            }
            Run(0.6f);
            Assert.Equal(humo.MaxParticles, humo.ParticleCount);
        }
    }
}

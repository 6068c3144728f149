/*
 * Drives one emitter built on the particle manager's nubes settings. Each update call, while a
 * point at the reference height above the camera target is visible, it emits at a random spot
 * inside the scene margins and sends the particles toward -Z. point_border measures how far a ray
 * travels to the first margin plane, which gives the spawn spread. Densidad changes the emission
 * rate.
 */
#region Using
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{
    class cNube
    {
        public Single alturaReferencia;

        cParticleEmitter emisor;

        public Int32 Densidad
        {
            set { emisor.ParticlesPerSecond = value; }
        }

        public cNube()
        {
            // Starts at 100 particles per second from the origin. update supplies the real
            // position each time.
            emisor = new cParticleEmitter(cGameParams.particleManager.configuraciones.nubes, 100, Vector3.Zero);
        }

        public void update(Single elapsed, Single speed_scenario, Single alturaEscenario)
        {
            // Reference height plus the scenario's current height.
            Single ref_alt = alturaReferencia + alturaEscenario;
            Vector3 position = new Vector3(cGameParams.camera.target.X, ref_alt, cGameParams.camera.target.Z);
            // Nothing is emitted while that point is off screen.
            if (cGameParams.camera.isVisible(ref position))
            {
                Ray hor = new Ray(position, Vector3.UnitX);
                // Half-width is the X reach to the first margin hit plus 100. Example: a reach of
                // 300 gives px in [-400, 400), and py stays within ±50 of the height.
                Single hwidth = this.point_border(ref hor).X + 100;

                Single px = (Single)(cGameParams.random.NextDouble() * 2 * hwidth) - hwidth;
                Single py = (Single)(cGameParams.random.NextDouble() * 100 - 50) + ref_alt;

                Ray ver = new Ray(new Vector3(0, ref_alt, 0), Vector3.UnitZ);
                // Depth runs along +Z from z = 0 to the margin plus 50, and pz falls in [0,
                // vwidth).
                Single vwidth = this.point_border(ref ver).Z + 50;

                Single pz = (Single)(cGameParams.random.NextDouble() * vwidth);

                // Particles move toward -Z at five times the scenario speed.
                emisor.update(elapsed, new Vector3(px, py, pz), new Vector3(0, 0, -speed_scenario*5));

            }
        }

        /// <summary>
        /// Tries TOP, RIGHT, BOTTOM, LEFT, UP, then DOWN, and takes the first plane the ray hits.
        /// It returns the offset from the ray's origin, not the hit point. If no plane is hit, the
        /// cast of the empty result throws.
        /// </summary>
        Vector3 point_border(ref Ray ray)
        {
            Vector3 ret = new Vector3();
            Plane p = cGameParams.camera.margenes_escena.TOP;
            Single? result = null;
            ray.Intersects(ref p, out result);
            if (!result.HasValue)
            {
                p = cGameParams.camera.margenes_escena.RIGHT;
                ray.Intersects(ref p, out result);
                if (!result.HasValue)
                {
                    p = cGameParams.camera.margenes_escena.BOTTOM;
                    ray.Intersects(ref p, out result);
                    if (!result.HasValue)
                    {
                        p = cGameParams.camera.margenes_escena.LEFT;
                        ray.Intersects(ref p, out result);
                        if (!result.HasValue)
                        {
                            p = cGameParams.camera.margenes_escena.UP;
                            ray.Intersects(ref p, out result);
                            if(!result.HasValue)
                            {
                                p = cGameParams.camera.margenes_escena.DOWN;
                                ray.Intersects(ref p, out result);
                            }
                        }
                    }
                }
            }
            ret = ray.Direction * ((Single)result);

            return ret;
        }
    }
}

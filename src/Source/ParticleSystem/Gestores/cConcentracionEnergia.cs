using System;
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.Mayas;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{

    /// <summary>
    /// Carga y satura partículas del objecto que corresponda dentro de una nube de partículas.
    /// </summary>
    class cConcentracionEnergia
    {
        /// <summary>
        /// Fires N sparks from one point in random directions each call.
        /// </summary>
        const float separacion = 0.4f; // separación entre direcciones de las chispas, por defecto.
        cParticleSystem chispa;



        Vector3 direction;
     
        System.Random random;

        public cConcentracionEnergia(cParticleSystem chispa)
        {
           
            this.chispa = chispa;
            random = cGameParams.random;



            direction = Vector3.Zero;

          


        }
        public void update(float elapsed, ref Vector3 pos, int N)
        {


            for (int i = 0; i < N; i++)
            {
                // Each component is in -1..1, so directions fill a cube, not a sphere, and the
                // speed varies up to about 1645 after scaling by 950.
                direction.X = (float)random.NextDouble() * 2 - 1;
                direction.Y = (float)random.NextDouble() * 2 - 1;
                direction.Z = (float)random.NextDouble() * 2 - 1;
                chispa.AddParticle(pos, direction * 950);
            }
           
        }


    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{
    /// <summary>
    /// One burst: fire puffs for a short random delay, then a final puff of smoke.
    /// </summary>
    class cExplosion
    {
        cParticleSystem smoke;
        cParticleSystem fire;

        Vector3 posicion;

        float timeTOExplode;//intervalo antes de explotar
        float freq;
        float currentFreq;

        public cExplosion(Vector3 posicion, cParticleSystem smoke, cParticleSystem fire)
        {
            this.smoke = smoke;
            this.fire = fire;
            this.posicion = posicion;

            // The delay is 0.1 to 0.5 s and the fire interval 0.02 to 0.04 s. For example, 0.3 s
            // at 0.03 s gives about ten fire particles.
            timeTOExplode = (float)cGameParams.random.NextDouble() * 0.4f + 0.1f;//retraso de la explosion + fuego que empieza alla antes que humo
            currentFreq = 0;
            freq = (float)cGameParams.random.NextDouble() * 0.02f + 0.02f;
        }

        /// <summary>
        /// Takes a new fire system but keeps the smoke system given to the constructor.
        /// </summary>
        public void reset(ref Vector3 posicion, ref cParticleSystem fire)
        {
            this.fire = fire;
            this.posicion.X = posicion.X;
            this.posicion.Y = posicion.Y;
            this.posicion.Z = posicion.Z;

            timeTOExplode = (float)cGameParams.random.NextDouble() * 0.4f + 0.1f;//retraso de la explosion + fuego que empieza alla antes que humo
            currentFreq = 0;//para que no salgan todas las particulas a la vez
            freq = (float)cGameParams.random.NextDouble() * 0.02f + 0.02f;
        }

        //cuando termina la rafaga elimina el estallido
        public bool update(float elapsed)
        {

            timeTOExplode -= elapsed;
            if (timeTOExplode > 0)
            {
                currentFreq += elapsed;
                if (currentFreq > freq)
                {
                    fire.AddParticle(posicion, Vector3.Zero);
                    // Resetting to zero drops the leftover time, so fire particles are never
                    // closer than freq apart.
                    currentFreq = 0;
                }
                return false;
            }
            else 
            {
                // Three smoke particles come out in one frame, then true tells the caller the
                // burst is over.
                smoke.AddParticle(posicion, Vector3.Zero);
                smoke.AddParticle(posicion, Vector3.Zero);
                smoke.AddParticle(posicion, Vector3.Zero);
                return true;
            }         
            
        }
    }
}

using System;
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.Mayas;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{
    /// <summary>
    /// Maneja la transmisión de chispas en diferentes direcciones desde el punto de impacto pasado por parámentro. También da dos valores aleatorios de separación una constante y otra creciente durante la vida útil de la chispa.
    /// </summary>
    class cChispaImpacto
    {
        const float separacion = 0.4f; // separación entre direcciones de las chispas, por defecto Z apunta de nuevo al jugador, Y hacia arriba o hacia abajo, según si el proyectil ha impactado por debajo o encima de la maya; i X hacia la derecha o izquierda, igual que Y.
        float tiempoChispas; // Tiempo que dura el emisor vivo
        Vector3 posicion;
         cParticleSystem chispa;
         


        Vector3[] directions;
        System.Random random;

        float currentFreq; // Mantiene la frecuencia "actual"
        float freq = 0.03f; // ciclo de control de frecuencia, cada freq segundos se añadiran 8 partículas

        public cChispaImpacto(Vector3 posicion, Vector3 direccionDeOrigen, cParticleSystem chispa)
        {
            this.posicion = posicion;
            this.chispa = chispa;
            random = cGameParams.random;


            // Between 0.1 and 0.2 seconds.
            tiempoChispas = (float)random.NextDouble() * 0.1f + 0.1f;// entre 0.1 i 0.2 segundos

            currentFreq = 0;

            directions = new Vector3[8];
            for (int i = 0; i < directions.Length; i++)
            {
                directions[i] = Vector3.Zero;

                // Two random terms of opposite sign give each component a spread of ±0.4 around
                // the reversed direction.
                directions[i].X = -direccionDeOrigen.X + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
                directions[i].Y = -direccionDeOrigen.Y + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
                directions[i].Z = -direccionDeOrigen.Z + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
            }
        }

        /// <summary>
        /// Permite reutilizar esta instancia i mantener los mismos valores aleatorios extra que la separación base no hay que recalcularlos durante la generació de partícuas (una cosa es el tiempo entre partículas y otra que es necesario esperar a que la del otro muera para libererarla y reiniciarla...)
        /// </summary>
        /// <param name="posicion"></param>
        /// <param name="direccionDeOrigen"></param>
        public void reset(Vector3 posicion, Vector3 direccionDeOrigen)
        {
            this.posicion = posicion;
            // Reset also draws a new burst interval of 0.01 to 0.04 s, while a new instance uses
            // 0.03 s.
            tiempoChispas = (float)random.NextDouble() * 0.1f + 0.1f;// entre 0.1 i 0.2 segundos
            
            currentFreq = 0;
            freq = (float)random.NextDouble() * 0.03f + 0.01f;

            for (int i = 0; i < directions.Length; i++)
            {
                directions[i] = Vector3.Zero;

                directions[i].X = -direccionDeOrigen.X + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
                directions[i].Y = -direccionDeOrigen.Y + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
                directions[i].Z = -direccionDeOrigen.Z + (float)random.NextDouble() * separacion + (float)random.NextDouble() * -separacion;
            }
        }

        /// <summary>
        /// Añade partículas al sistema
        /// </summary>
        /// <param name="elapsed"></param>
        /// <returns></returns>
        public bool update(float elapsed)
        {


            tiempoChispas -= elapsed;
            currentFreq += elapsed;

            // Interval is reset to zero, not reduced, so a long frame yields one burst of eight,
            // never several.
            if (currentFreq > freq)
            {
                for (int i = 0; i < directions.Length; i++)
                {
                    chispa.AddParticle(posicion, directions[i] * 650);
                }
                currentFreq = 0;
            }
            // Returns true once the time is spent, so the owner can release or reuse it; at least
            // one burst may happen in the last frame.
            return tiempoChispas <= 0;


        }


    }
}

/*
 * Drives a scripted burst of explosions. After timeToAppear seconds it runs for vida seconds,
 * placing silent big explosions at random intervals between frecuencia_min and frecuencia_max. On
 * a separate timer it places big explosions with sound every 0.1 to 0.2 seconds. Each explosion
 * lands at a random point within radio of a spot distancia units ahead of the camera. loadXML
 * supplies all timings except the sound range, which the constructor sets.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras.Source.Cinematicas
{
    class cCinematicaExplosion
    {
        public float timeToAppear;
        public float vida;
        public float freqExplosion;
        public float frecuencia_max;
        public float frecuencia_min;
        /// <summary>
        /// Time since the last silent explosion, compared against freqExplosion.
        /// </summary>
        private float current_time;

        public float freqSonido;
        public float frecuencia_s_max;
        public float frecuencia_s_min;
        /// <summary>
        /// Time since the last sounding explosion, compared against freqSonido.
        /// </summary>
        private float current_time_sonid;

        private Vector3 pos;
        private Vector3 dir;
        /// <summary>
        /// radio caps how far an explosion may land from the centre point, and distancia is how far
        /// ahead of the camera that centre lies.
        /// </summary>
        private float radio;
        private float distancia;

        

        /// <summary>
        /// The sound timer is seeded here because loadXML only sets the visual range. With r in
        /// [0,1), r*(0.2-0.1) + 0.1 gives a first sound delay between 0.1 and 0.2 seconds.
        /// </summary>
        public cCinematicaExplosion()
        {
            pos = Vector3.Zero;
            dir = Vector3.UnitZ;
            frecuencia_s_max = 0.2f;
            frecuencia_s_min = 0.1f;
            freqSonido = (float)((cGameParams.random.NextDouble() * (frecuencia_s_max - frecuencia_s_min)) + frecuencia_s_min);
        }

        /// <summary>
        /// The centre is distancia along the normalized camera view direction. Random rotations
        /// about X, Y and Z turn the view direction into a random one, which is scaled by a random
        /// fraction of radio. Example: distancia 100 and radio 20 give a point at most 20 units
        /// from the spot 100 units ahead. The fields pos and dir are overwritten, and callers pass
        /// pos itself as p, so the result ends up in pos.
        /// </summary>
        private void giveMeAPosition(ref Vector3 p)
        {
            dir = cGameParams.camera.target - cGameParams.camera.posicion;
            Vector3.Normalize(ref dir, out dir);
            pos = cGameParams.camera.posicion + (dir * distancia);

            dir = Vector3.Transform(dir, Matrix.CreateRotationX((float)(cGameParams.random.NextDouble() * Math.PI * 2.0)) * Matrix.CreateRotationY((float)(cGameParams.random.NextDouble() * Math.PI * 2.0)) * Matrix.CreateRotationZ((float)(cGameParams.random.NextDouble() * Math.PI * 2.0)));

            p = pos + (dir * (float)(cGameParams.random.NextDouble() * radio));
        }

        public void update(float elapsed)
        {
            // The early return keeps vida from draining before the effect begins.
            if (timeToAppear > 0)
            {
                timeToAppear -= elapsed;
                return;
            }

            // Once vida reaches zero nothing more is spawned, although update can still be called.
            if (vida > 0)
            {
                vida -= elapsed;
                
                current_time += elapsed;
                if (current_time >= freqExplosion)
                {
                    giveMeAPosition(ref pos);
                    // The variable-rate explosions use the silent variant, so audio comes only
                    // from the sound timer below.
                    cGameParams.explosionManager.addBigExplosionWithoutSound(ref pos);
                    current_time = 0;
                    // The delay is r*(frecuencia_max - frecuencia_min) + frecuencia_min. With min
                    // 0.2 and max 0.5, it lands between 0.2 and 0.5 seconds.
                    freqExplosion = (float)((cGameParams.random.NextDouble() * (frecuencia_max - frecuencia_min)) + frecuencia_min);
                }

                // The sound timer runs independently of the visual timer; both can fire in the
                // same frame.
                current_time_sonid += elapsed;
                if (current_time_sonid >= freqSonido)
                {
                    giveMeAPosition(ref pos);
                    cGameParams.explosionManager.addBigExplosion(ref pos);
                    current_time_sonid = 0;
                    freqSonido = (float)((cGameParams.random.NextDouble() * (frecuencia_s_max - frecuencia_s_min)) + frecuencia_s_min);
                }



            }

        }


        public void loadXML( XmlElement nodo)
        {
            timeToAppear = float.Parse(nodo.GetAttribute("timeToAppear"), cGameParams.floatParser);
            vida = float.Parse(nodo.GetAttribute("vida"), cGameParams.floatParser);
            frecuencia_min = float.Parse(nodo.GetAttribute("frecuencia_min"), cGameParams.floatParser);
            frecuencia_max = float.Parse(nodo.GetAttribute("frecuencia_max"), cGameParams.floatParser);
            radio = float.Parse(nodo.GetAttribute("radio"), cGameParams.floatParser);
            distancia = float.Parse(nodo.GetAttribute("distancia"), cGameParams.floatParser);

            // The first silent explosion delay is seeded with the same formula used after each
            // explosion.
            freqExplosion = (float)((cGameParams.random.NextDouble() * (frecuencia_max - frecuencia_min)) + frecuencia_min);
            
        }



    }
}

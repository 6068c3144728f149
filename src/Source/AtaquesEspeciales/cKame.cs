/*
 * Drives one player's beam attack as a chain of up to twenty points spaced along Z ahead of the
 * player. loadXML reads the tuning values and lays out the points, and activeKame records which
 * player fires the beam. Each update call lengthens or shortens the beam and tests one box
 * spanning its active length against squadrons, the boss and end-of-level enemies. It also moves
 * the particle emitter along the beam and drives gamepad vibration, while reset makes the next
 * update start again from a single point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Mayas;
using ProjectIsagoras.Source.ParticleSystem;
using System.Xml;
using Microsoft.Xna.Framework.Input;

using ProjectIsagoras.Source.Boss;

namespace ProjectIsagoras.Source.AtaquesEspeciales
{
    class cKame
    {
        /// <summary>
        /// A single emitter serves the whole beam; update feeds it once for each active point every
        /// frame.
        /// </summary>
        cParticleEmitter emisorKame;
        /// <summary>
        /// The Z gap between neighbouring points: before the player offset is added, point i sits
        /// at i * 288, so point 3 is at 864.
        /// </summary>
        const float distancia_entre_emisores = 288;
        /// <summary>
        /// These are offsets from the player. loadXML fixes their Z, and X and Y are overwritten
        /// whenever the beam grows.
        /// </summary>
        Vector3[] puntos_colision;
        /// <summary>
        /// Index of the beam tip. Points 0 through iLastPunto are active, so the beam is iLastPunto
        /// + 1 points long.
        /// </summary>
        int iLastPunto;

        Vector3 posicion_relativa;

        bool initialized;
        /// <summary>
        /// Seconds between growth steps. loadXML replaces the constructor value.
        /// </summary>
        float intervaloColision;
        /// <summary>
        /// Starting at 5 lets the first growth step happen on the first update that has no hit, as
        /// long as intervaloColision is below 5.
        /// </summary>
        float currentTimeAvanceKame;
        float currentTime;
        float speed;
        /// <summary>
        /// Upper bound for iLastPunto, read from XML.
        /// </summary>
        float emisores;
        /// <summary>
        /// Half-width of the collision box in X and Y, and the extra Z reach past the tip.
        /// </summary>
        float ancho;
        float duracion;
        bool renderAuxiliar;

        public int num_player;
        PlayerIndex index_player;
      
        int poder;

        BoundingSphere esferaAuxiliar;
        BoundingBox boxAuxiliar;

        /// <summary>
        /// Vibration strength over the beam's lifetime, with keys added by loadXML.
        /// </summary>
        Curve vibracion_mando;
        public cKame()
        {
            // Twenty slots set the longest layout loadXML can create.
            puntos_colision = new Vector3[20];
            iLastPunto = 0;
            

            esferaAuxiliar = new BoundingSphere();
            boxAuxiliar = new BoundingBox();
            esferaAuxiliar.Radius = 250;
            intervaloColision = 0.02f;
            
            currentTimeAvanceKame = 5;
            currentTime = 0;

            emisorKame = new cParticleEmitter(cGameParams.particleManager.configuraciones.kame, 150f, Vector3.Zero);
            vibracion_mando = new Curve();
        }

        /// <summary>
        /// Only clears the flag. The next update then zeroes the timer and tip index instead of
        /// testing collisions.
        /// </summary>
        public void reset()
        {
            if (initialized)
            {
                initialized = false;
            }

        }
        /// <summary>
        /// Returns true once the time since the last reset reaches duracion. Every world Z is a
        /// point offset plus posicion_player.Z plus posicion_relativa.Z.
        /// </summary>
        public bool update(ref Vector3 posicion_player, float elapsed)
        {

            bool colision = false;
            Vector3? collisionPoint = null;
            
            // The first call after construction or reset only restarts the timer and the beam, so
            // no collision is tested on that frame.
            if (!initialized)
            {
                currentTime = 0;
                iLastPunto = 0;
                initialized = true;
            }
            else
            {
                currentTime += elapsed;
                // X is centred on the player, Y on 0 rather than the player's height, and Z runs
                // from the base point to the tip plus ancho. Example: player Z 100, relative Z 50,
                // tip offset 576 and ancho 40 give Z from 150 to 766.
                boxAuxiliar.Min = new Vector3(-ancho + posicion_player.X, -ancho, puntos_colision[0].Z + (posicion_player.Z + posicion_relativa.Z));
                boxAuxiliar.Max = new Vector3(ancho + posicion_player.X, ancho, puntos_colision[iLastPunto].Z + (posicion_player.Z + posicion_relativa.Z) + ancho);
                // Collision Check

                // Con enemigos

                cGameParams.disparos.collisionCheckEnemies(ref boxAuxiliar);

                // Con squadrones
                bool hayImpacto = false;
                Vector3? collisionPointSquadrons = null;
                // Squadron hits set colision and so cut the beam. The ordinary enemy check above
                // never feeds colision, so it does not shorten the beam.
                hayImpacto = cGameParams.squadrons.collisionDisparoNoDestructivo(poder, num_player, ref boxAuxiliar, out collisionPointSquadrons);
                if (hayImpacto)
                {
                    colision = true;
                    collisionPoint = collisionPointSquadrons;
                }

                // Con el boss
                Vector3? collisionPointBoss = null;
                // Each target reports its nearest impact point, and collisionPoint keeps the
                // smallest Z across all of them.
                hayImpacto = cGameParams.bossManager.collisionDisparoNoDestructivo(poder, num_player, ref boxAuxiliar, out collisionPointBoss);
                if (hayImpacto)
                {
                    colision = true;
                    if (collisionPoint == null)
                    {
                        collisionPoint = collisionPointBoss;
                    }
                    else if (collisionPointBoss.Value.Z < collisionPoint.Value.Z)
                    {
                        collisionPoint = collisionPointBoss;
                    }
                }

                // Con los enis finales de nivel
                Vector3? collisionPointEnis = null;
                
                // End-of-level enemies are tested without poder or the player number.
                hayImpacto = cGameParams.eniManager.collisionDisparoNoDestructivo(ref boxAuxiliar, out collisionPointEnis);
                if (hayImpacto)
                {
                    colision = true;
                    if (collisionPoint == null)
                    {
                        collisionPoint = collisionPointEnis;
                    }
                    else if (collisionPointEnis.Value.Z < collisionPoint.Value.Z)
                    {
                        collisionPoint = collisionPointEnis;
                    }
                }
            }

            // Actualizamos el contador de kame

            if (!colision)
            {
                // Without a hit, the beam gains one point every intervaloColision seconds until
                // the tip index reaches emisores. The new tip takes the player's current X and Y.
                currentTimeAvanceKame += elapsed;
                if (currentTimeAvanceKame > intervaloColision && iLastPunto < emisores)
                {
                    currentTimeAvanceKame = 0;
                    iLastPunto++;
                    puntos_colision[iLastPunto].X = posicion_player.X;
                    puntos_colision[iLastPunto].Y = posicion_player.Y;
                }
            }
            else
            {
                // Walks back from the tip until it passes the first point whose world Z is below
                // the impact, and that point is decremented as well. With offsets 0, 288, 576,
                // 864, a player Z sum of 0, tip 3 and impact Z 700: 864 fails and the tip becomes
                // 2; 576 passes and the tip becomes 1.
                float colZ = collisionPoint.Value.Z;
                bool found = false;
                while (!found && iLastPunto > 0)
                {
                    found = puntos_colision[iLastPunto].Z + (posicion_player.Z + posicion_relativa.Z) < colZ;
                    iLastPunto--;
                }
            }

            // Actualizar particulas
            for (int i = 0; i <= iLastPunto; i++)
            {
                // Each frame the particles follow the player's X, while Y keeps the value stored
                // when the point was added; each point emits along +Z at 500 units.
                Vector3 punto = puntos_colision[i];
                punto.X = posicion_player.X;
                punto.Z = punto.Z + (posicion_player.Z + posicion_relativa.Z);
                emisorKame.update(elapsed, punto, Vector3.UnitZ * 500);
                
            }
            // The same curve value drives both motors of the controller stored by activeKame.
            float value = vibracion_mando.Evaluate(currentTime);
            GamePad.SetVibration(index_player, value, value);
            
            return (currentTime >= duracion);
        }
        

        /// <summary>
        /// Run this before the beam fires so that update vibrates the right controller; num_player
        /// is passed on to the hit tests that award points.
        /// </summary>
        public void activeKame(int num_player, PlayerIndex index)
        {
            this.num_player = num_player;
            
            this.index_player = index;
        }
        /// <summary>
        /// Debug view only. Every one of the twenty points gets a sphere, not just the active ones,
        /// and the box uses a fixed half-size of 250 instead of ancho.
        /// </summary>
        public void render(ref Vector3 poscion_player)
        {
            if (renderAuxiliar)
            {
                foreach(Vector3 punto in puntos_colision)
                {
                    cDebugForms.printMessage("V_PLAYER: " + poscion_player + "    V_PUNTA:" + puntos_colision[0]);
                    esferaAuxiliar.Center = punto;
                    esferaAuxiliar.Center.X = poscion_player.X;
                    esferaAuxiliar.Center.Z = punto.Z + (poscion_player.Z + posicion_relativa.Z);
                    cDebugForms.renderBoundingSphere(esferaAuxiliar, Color.Green);
                }
                if (iLastPunto > 0)
                {
                    boxAuxiliar.Min = new Vector3(-250 + poscion_player.X, -250, puntos_colision[0].Z + (poscion_player.Z + posicion_relativa.Z));
                    boxAuxiliar.Max = new Vector3(250 + poscion_player.X, 250, puntos_colision[iLastPunto].Z + (poscion_player.Z + posicion_relativa.Z) + 250);
                    cDebugForms.renderBoundingBox(boxAuxiliar);
                }
            }
        }
        public void loadXML()
        {
            System.IO.Stream stream = System.IO.File.OpenRead("Content/GameElements/kame.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);

            XmlNodeList nodes = xmlDoc.GetElementsByTagName("kame");
            foreach (XmlElement actualElement in nodes)
            {
                // Decimal attributes are parsed with the shared culture in
                // cGameParams.floatParser, while poder uses int.Parse without it.
                speed = float.Parse(actualElement.GetAttribute("speed"), cGameParams.floatParser);
                emisores = float.Parse(actualElement.GetAttribute("emisores"), cGameParams.floatParser);
                intervaloColision = float.Parse(actualElement.GetAttribute("intervaloColision"), cGameParams.floatParser);
                ancho = float.Parse(actualElement.GetAttribute("ancho"), cGameParams.floatParser);
                renderAuxiliar = actualElement.GetAttribute("renderAuxiliar") == "yes";
                duracion = float.Parse(actualElement.GetAttribute("duracion"), cGameParams.floatParser);
                poder = int.Parse(actualElement.GetAttribute("poder"));
                // posicion_relativa holds three space-separated numbers; update and render use
                // only its Z.
                string[] split = actualElement.GetAttribute("posicion_relativa").Split(' ');

                // posiciones

                posicion_relativa = Vector3.Zero;

                posicion_relativa.X = float.Parse(split[0], cGameParams.floatParser);
                posicion_relativa.Y = float.Parse(split[1], cGameParams.floatParser);
                posicion_relativa.Z = float.Parse(split[2], cGameParams.floatParser);
            }
            stream.Close();
            stream.Dispose();

            // Keys scale with duracion. For duracion 2 the strength is 0.2 at 0, 0.7 at 1.6, 1 at
            // 1.8 and 0 at 2, so vibration builds up and cuts off at the end.
            vibracion_mando.Keys.Add(new CurveKey(0, .2f));
            vibracion_mando.Keys.Add(new CurveKey(duracion * 0.8f, .7f));
            vibracion_mando.Keys.Add(new CurveKey(duracion * 0.9f, 1f));
            vibracion_mando.Keys.Add(new CurveKey(duracion, 0f));


            // The Z offsets are laid out here, so loadXML must run before the first update.
            for (int i = 0; i < puntos_colision.Length; i++)
            {
                puntos_colision[i] = new Vector3(0, 0, i * distancia_entre_emisores);
            }
        }
    }
}

/*
 * A laser weapon that, while a burst is active, casts four parallel rays from the weapon against
 * player 1. If none of them hits and player 2 is not INACTIVO, it casts the same four rays against
 * player 2. The first hit shortens the beam, calls meHanTocado on that player and adds impact
 * sparks there. Each frame two particle emitters are stepped along the beam to draw its trail and
 * core, and a charge-up effect runs whether or not a burst is active. activarEnRafaga opens a
 * burst and starts its sound cue; the burst closes itself once its accumulated time passes
 * laserTime. The three public update overloads move and aim the weapon first, then run the shared
 * protected update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using ProjectIsagoras.Source.Mayas;
using System.Xml;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.ParticleSystem.Gestores;

namespace ProjectIsagoras.Source.Armas
{
    class cArmaLaser : cArma
    {
        /// <summary>
        /// Seconds a burst lasts before the protected update ends it. It is 0.1 by default and is
        /// replaced by the optional tiempoLaser attribute in loadXML.
        /// </summary>
        protected float laserTime;
        /// <summary>
        /// Charge-up particle effect. update moves it to the weapon position every frame, outside
        /// bursts as well.
        /// </summary>
        private Source.ParticleSystem.Gestores.cConcentracionEnergia energia;


        /// <summary>
        /// Trail and core emitters of the beam. Neither holds a fixed position; each update call
        /// passes the point to emit from.
        /// </summary>
        private cParticleEmitter emisorLaserEstela;
        private cParticleEmitter emisorLaserNucleo;

        /// <summary>
        /// Scratch ray and point, rewritten before every collision test. Only X and Z of
        /// tempPosicion are ever written, so its Y keeps whatever value it already held.
        /// </summary>
        private Ray rayo;
        private Vector3 tempPosicion;


        /// <summary>
        /// Cue of the current burst. It is in the sound list while a burst plays, and
        /// desactivarEnRafaga takes it out and stops it.
        /// </summary>
        private Cue sonido;

        public cArmaLaser()
            : base()
        {
            laserTime = 0.1f;
            emisorLaserEstela = new cParticleEmitter(cGameParams.particleManager.configuraciones.proyectil, 110, Vector3.Zero);
            emisorLaserNucleo = new cParticleEmitter(cGameParams.particleManager.configuraciones.laser, 110, Vector3.Zero);
            rayo = new Ray();
            tempPosicion = Vector3.Zero;

            energia = new cConcentracionEnergia(cGameParams.particleManager.configuraciones.energy);


        }

        /// <summary>
        /// Draws in green the four lines the collision rays follow. The side offset is the
        /// perpendicular (-direction.Z, direction.X) in the XZ plane, scaled by ±195 and ±65, and
        /// each line runs 45*100 = 4500 units along direction. Example: direction (1,0,0) gives
        /// start points at posicion.Z +195, -195, -65 and +65 with X unchanged.
        /// </summary>
        public override void render_debug()
        {
            List<Vector3> lineas = new List<Vector3>();

            //release
            tempPosicion.X = posicion.X + (-direction.Z * (float)(1.95 * 100));
            tempPosicion.Z = posicion.Z + (direction.X * (float)(1.95 * 100));
            lineas.Add(tempPosicion);
            lineas.Add(tempPosicion + direction * 45 * 100);
            tempPosicion.X = posicion.X + (-direction.Z * (float)(-(1.95 * 100)));
            tempPosicion.Z = posicion.Z + (direction.X * (float)(-(1.95 * 100)));
            lineas.Add(tempPosicion);
            lineas.Add(tempPosicion + direction * 45 * 100);


            tempPosicion.X = posicion.X + (-direction.Z * (float)(-(0.65 * 100)));
            tempPosicion.Z = posicion.Z + (direction.X * (float)(-(0.65 * 100)));
            lineas.Add(tempPosicion);
            lineas.Add(tempPosicion + direction * 45 * 100);
            tempPosicion.X = posicion.X + (-direction.Z * (float)(0.65 * 100));
            tempPosicion.Z = posicion.Z + (direction.X * (float)(0.65 * 100));
            lineas.Add(tempPosicion);
            lineas.Add(tempPosicion + direction * 45 * 100);

            cDebugForms.renderLines(cGameParams.graphics.GraphicsDevice, cGameParams.view, cGameParams.projection, Matrix.Identity, lineas, Color.Green);


        }

#region FUNCIONES REFERENTES AL DISPARO DEL ARMA

        /// <summary>
        /// Sets the burst flag, then takes a fresh cue, plays it and registers it with the sound
        /// list. desactivarEnRafaga reverses the last two steps.
        /// </summary>
        public override void activarEnRafaga()
        {
            enRafaga = true;
            sonido = cGameParams.Sounds.getNewCue("laser");
            sonido.Play();
            cGameParams.Sounds.addCueToList(ref sonido);
        }

        public override void desactivarEnRafaga()
        {
            enRafaga = false;
            // The guard covers a weapon on which neither loadXML nor activarEnRafaga has run, so
            // no cue was ever fetched.
            if (sonido != null)
            {
                cGameParams.Sounds.removeCueFromList(ref sonido);
                // Only a cue that is still playing is stopped. AudioStopOptions.Immediate cuts it
                // at once instead of letting it play out its release.
                if (sonido.IsStopped == false)
                {
                    sonido.Stop(AudioStopOptions.Immediate);
                }
            }
        }

        /// <summary>
        /// Shared per-frame step. The charge effect always updates; during a burst it runs the
        /// collision chain, feeds the emitters and counts down the burst, and outside a burst it
        /// hands over to checkRafaga.
        /// </summary>
        protected override void update(float elapsed)
        {
            //particulas energia de concentracion
            energia.update(elapsed, ref posicion, 5);


            if (enRafaga)
            {
                // n is both the number of emitter samples along the beam and the divisor that
                // turns a hit distance into the step between samples. With no hit the step stays
                // 100, so samples run from 0 to 44*100 = 4400 units. A hit at distance 900 gives a
                // step of 900/45 = 20, with the last sample at 880.
                int n = 45;
                float longitudLaser = 100;
                float? detectaColision = null;
                //HacerComprovacionColisiones
                cEstructuraColision jugador1 = cGameParams.player1.mesh.EC;

                // All four rays share direction; only their start point moves sideways.
                rayo.Direction = direction;
                //calculamos laser desde la izquierda
                tempPosicion.X = posicion.X + (-direction.Z * (float)(0.65 * 100));
                tempPosicion.Z = posicion.Z + (direction.X * (float)(0.65 * 100));
                rayo.Position = tempPosicion;
                // Rays are tried in the order +65, +195, -195, -65, and each is cast only if the
                // one before missed. When this chain ends, detectaColision holds the distance of
                // the first hit and rayo still holds that ray's origin, which the spark placement
                // below relies on.
                detectaColision = jugador1.colision(ref cGameParams.player1.posicion, ref rayo);

                if (!detectaColision.HasValue)
                {
                    tempPosicion.X = posicion.X + (-direction.Z * (float)(1.95 * 100));
                    tempPosicion.Z = posicion.Z + (direction.X * (float)(1.95 * 100));
                    rayo.Position = tempPosicion;
                    detectaColision = jugador1.colision(ref cGameParams.player1.posicion, ref rayo);
                    if (!detectaColision.HasValue)
                    {
                        tempPosicion.X = posicion.X + (-direction.Z * (float)(-(1.95 * 100)));
                        tempPosicion.Z = posicion.Z + (direction.X * (float)(-(1.95 * 100)));
                        rayo.Position = tempPosicion;
                        detectaColision = jugador1.colision(ref cGameParams.player1.posicion, ref rayo);
                        if (!detectaColision.HasValue)
                        {
                            tempPosicion.X = posicion.X + (-direction.Z * (float)(-(0.65 * 100)));
                            tempPosicion.Z = posicion.Z + (direction.X * (float)(-(0.65 * 100)));
                            rayo.Position = tempPosicion;

                            detectaColision = jugador1.colision(ref cGameParams.player1.posicion, ref rayo);
                        }
                    }
                }

                //si no ha encontrado colision con el jugador 1 y el jugador ha empezado la partida continuar sino detener
                if (!detectaColision.HasValue && cGameParams.player2.player_state != PlayerState.INACTIVO)
                {

                    // Player 2 is tested with the same four offsets in the same order, only when
                    // every ray missed player 1 and player 2 is not INACTIVO.
                    tempPosicion.X = posicion.X + (-direction.Z * (float)(0.65 * 100));
                    tempPosicion.Z = posicion.Z + (direction.X * (float)(0.65 * 100));
                    rayo.Position = tempPosicion;
                    detectaColision = cGameParams.player2.mesh.EC.colision(ref cGameParams.player2.posicion, ref rayo);

                    if (!detectaColision.HasValue)
                    {
                        tempPosicion.X = posicion.X + (-direction.Z * (float)(1.95 * 100));
                        tempPosicion.Z = posicion.Z + (direction.X * (float)(1.95 * 100));
                        rayo.Position = tempPosicion;
                        detectaColision = cGameParams.player2.mesh.EC.colision(ref cGameParams.player2.posicion, ref rayo);
                        if (!detectaColision.HasValue)
                        {
                            tempPosicion.X = posicion.X + (-direction.Z * (float)(-(1.95 * 100)));
                            tempPosicion.Z = posicion.Z + (direction.X * (float)(-(1.95 * 100)));
                            rayo.Position = tempPosicion;
                            detectaColision = cGameParams.player2.mesh.EC.colision(ref cGameParams.player2.posicion, ref rayo);
                            if (!detectaColision.HasValue)
                            {
                                tempPosicion.X = posicion.X + (-direction.Z * (float)(-(0.65 * 100)));
                                tempPosicion.Z = posicion.Z + (direction.X * (float)(-(0.65 * 100)));
                                rayo.Position = tempPosicion;

                                detectaColision = cGameParams.player2.mesh.EC.colision(ref cGameParams.player2.posicion, ref rayo);
                            }
                        }
                    }


                    //ajustamos la longitud de disparo segun la colision
                    if (detectaColision.HasValue)
                    {
                        // Replaces the default step of 100 so that the 45 samples stop at the
                        // impact instead of passing through the player.
                        longitudLaser = detectaColision.Value / n;
                        cGameParams.player2.meHanTocado();
                        // The spark sits at ray origin plus hit distance along the ray, facing
                        // back along it.
                        cGameParams.chispasImpactoManager.addChispaImpacto(rayo.Position+(rayo.Direction*detectaColision.Value), -rayo.Direction);
                    }
                }
                
                //si ha chocado con player1
                else if (detectaColision.HasValue)
                {
                    // This else branch runs when the first condition failed, either because player
                    // 1 was hit or because player 2 is INACTIVO. The HasValue check keeps only the
                    // hit case.
                    longitudLaser = detectaColision.Value / n;
                    cGameParams.player1.meHanTocado();
                    cGameParams.chispasImpactoManager.addChispaImpacto(rayo.Position + (rayo.Direction * detectaColision.Value), -rayo.Direction);
                }

                // Both emitters get the same n points, going out from posicion. Each point is
                // given a velocity of direction * 1500 (15*100).
                for (int i = 0; i < n; ++i)
                {
                    emisorLaserEstela.update(elapsed, posicion + (direction * (float)i * longitudLaser), direction * 15 * 100);
                }
                for (int i = 0; i < n; ++i)
                {
                    emisorLaserNucleo.update(elapsed, posicion + (direction * (float)i * longitudLaser), direction * 15 * 100);
                }

                // currentTimeRafaga is shared with the base weapon and reset here. With laserTime
                // 0.1, the burst ends on the first frame whose accumulated time exceeds 0.1 s, and
                // desactivarEnRafaga also stops the sound.
                currentTimeRafaga += elapsed;
                if (currentTimeRafaga > laserTime)
                {
                    currentTimeRafaga = 0;
                    desactivarEnRafaga();
                }
            }
            else
            {
                //si no estamos en rafaga gestionamos como carga y como el arma se mantiene
                checkRafaga(elapsed);
            }
        }

        /// <summary>
        /// Positions the weapon from the support position and transform, and updates its direction
        /// only when it is directional or has a movement curve. The shared update must run after
        /// this so the rays use the new position and direction. The other two overloads differ only
        /// in which updatePosicionArma they call.
        /// </summary>
        public override void update(float elapsed, ref Vector3 posicionSoporte, ref Matrix trans)
        {
            //actualizamos la posicion del arma;
            updatePosicionArma(ref posicionSoporte, ref trans);

            //actualizamos la direccion del proyectil
            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }

            //generico para todas las armas
            update(elapsed);
        }

        public override void update(float elapsed, ref Vector3 posicionSoporte)
        {
            //actualizamos la posicion del arma;
            updatePosicionArma(ref posicionSoporte);

            //actualizamos la direccion del proyectil
            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }

            //generico para todas las armas
            update(elapsed);
        }

        public override void update(float elapsed, ref Matrix transformacion)
        {
            //actualizamos la posicion del arma;
            updatePosicionArma(ref transformacion);

            //actualizamos la direccion del proyectil
            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }

            //generico para todas las armas
            update(elapsed);
        }

        
#endregion

        /// <summary>
        /// Carga los datos de configuracion de un arma mediante un XMLElement
        /// </summary>
        /// <param name="nodo"></param>
        public override void loadXML(XmlElement nodo, ref List<Color> c)
        {

            // Common weapon settings load first. tiempoLaser is optional and parsed with
            // cGameParams.floatParser; when the attribute is absent, laserTime keeps its current
            // value.
            loadXMLArma(nodo, ref c);
            if (nodo.HasAttribute("tiempoLaser"))
            {
                laserTime = float.Parse(nodo.GetAttribute("tiempoLaser"), cGameParams.floatParser);
            }
            // Fetching a cue here means sonido is no longer null once the weapon is loaded.
            // activarEnRafaga replaces it with a new cue on each burst.
            sonido = cGameParams.Sounds.getNewCue("laser");
        }

        /// <summary>
        /// Keeps the angle and its direction vector together. The rays and emitters read direction
        /// on the next update.
        /// </summary>
        public override void setDirection(float angulo)
        {
            currentAngulo = angulo;
            direction = angleToDirection(angulo);
        }


    }
}

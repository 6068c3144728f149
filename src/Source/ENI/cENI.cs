/*
 * Runs a timed scene object that moves along a curve and may spin, leave an engine particle trail
 * and play a positional sound. All of this is loaded from one XML element. The object plays its
 * cue on its first update, not at load time. Each update shortens its lifetime and returns true
 * once the lifetime runs out, which tells the caller it can drop the object. The position,
 * forward, up and velocity fields it inherits are kept current only for objects with sound, and
 * the object passes itself as the emitter to Play3DCue.
 */
using System;
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.Mayas;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.Boss;
using System.Xml;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ENI
{
    /// <summary>
    /// Holds the position and orientation vectors handed to the 3D sound call.
    /// </summary>
    class cAudioEmitter
    {
        public Vector3 posicion, forward, up, velocity;
    }

    class cENI : cAudioEmitter
    {
        private cMovimientoCurve movimiento;
        private bool explosionable;

        private cTransformacion transformacion;
        public cMesh mesh;

        /// <summary>
        /// Parsed from XML but not read anywhere in this class.
        /// </summary>
        public float appearance;//probabiliddad de que aparezca
        private float tiempoDeVida;
        private Vector3 rotacion;
        public bool colisionable;

        public bool haveSound;
        private String sound;
        public Cue cue;
        private bool initialized;

        private Vector3 posicion_anterior = Vector3.Zero;

        private cParticleEmitter emisor_motor;
        /// <summary>
        /// Engine trail offset, added to posicion on every update.
        /// </summary>
        private Vector3 posiion_motor = Vector3.Zero;

        public Matrix M_rotacion;

        /// <summary>
        /// Runs lazily on the first update, so the cue starts when the object first updates rather
        /// than when it is loaded.
        /// </summary>
        void initialize()
        {
            M_rotacion = Matrix.Identity;

            if (haveSound)
            {
                cue = cGameParams.Sounds.Play3DCue(sound, this);
            }
            initialized = true;
        }
        /// <summary>
        /// Returns true once tiempoDeVida reaches zero or below. On that frame, movement and
        /// rotation are skipped.
        /// </summary>
        public bool update(float elapsed)
        {
            if (!initialized)
            {
                initialize();
            }
            //check tiempo de vida
            tiempoDeVida -= elapsed;

            //update de motor
            if (emisor_motor != null)
            {
                // The trail moves before the lifetime check, so it still updates on the expiring
                // frame.
                emisor_motor.update(elapsed, posicion + posiion_motor);
            }

            if (tiempoDeVida <= 0)
            {
                // The explosion is placed at the last position reached.
                if (explosionable)
                    cGameParams.explosionManager.addBigExplosion(ref posicion);
                if (haveSound)
                {
                    cue.Stop(AudioStopOptions.Immediate);
                }

                return true;
            }

            //update de posicion
            if (haveSound)
            {
                // Saving the old position lets velocity be the displacement over this frame, not a
                // per-second rate. Moving from (0,0,0) to (0,0,-2) gives velocity (0,0,-2) and
                // forward (0,0,-1).
                posicion_anterior.X = posicion.X;
                posicion_anterior.Y = posicion.Y;
                posicion_anterior.Z = posicion.Z;

                movimiento.unlimitedUpdate(ref posicion, elapsed);

                velocity = posicion - posicion_anterior;
                // Normalizing a zero vector produces NaN, so a stationary object falls back to
                // Vector3.Forward.
                if (velocity == Vector3.Zero)
                {
                    forward = Vector3.Forward;
                }
                else
                {
                    forward = Vector3.Normalize(velocity);
                }

                up = Vector3.Up;
            }
            else
            {
                movimiento.unlimitedUpdate(ref posicion, elapsed);
            }


            //update de transformacion
            if (transformacion != null)
            {
                rotacion = transformacion.update(elapsed);

                // M_rotacion is rebuilt only for collidable objects and is applied Z first, then
                // Y, then X. Objects that cannot collide keep the identity matrix set in
                // initialize.
                if (colisionable)
                {
                    M_rotacion =
                    Matrix.CreateRotationZ(rotacion.Z) *
                    Matrix.CreateRotationY(rotacion.Y) *
                    Matrix.CreateRotationX(rotacion.X);
                }
            }

            return false;
        }

        public void render()
        {
            // Drawing uses the Euler angles directly, not M_rotacion.
            mesh.pos = posicion;
            mesh.render(rotacion.X, rotacion.Y, rotacion.Z);
        }
        /// <summary>
        /// The mesh, appearance, tiempoDeVida, rotacion_inicial and posicion_inicial attributes are
        /// parsed with no presence check. Each vector is three space-separated numbers, and the
        /// rotation is given in degrees. colisionable is true only for the exact value "yes".
        /// </summary>
        public void loadXML(XmlElement nodo)
        {
            mesh = cGameParams.mManager.list_meshes[nodo.GetAttribute("mesh")];
            appearance = float.Parse(nodo.GetAttribute("appearance"), cGameParams.floatParser);
            tiempoDeVida = float.Parse(nodo.GetAttribute("tiempoDeVida"), cGameParams.floatParser);

            string[] info;
            string input;
            //rotacion
            input = nodo.GetAttribute("rotacion_inicial");
            info = input.Split(' ');
            // The degrees are converted to radians here, so the transformation and the render call
            // both work in radians.
            rotacion = new Vector3(MathHelper.ToRadians(float.Parse(info[0], cGameParams.floatParser)), MathHelper.ToRadians(float.Parse(info[1], cGameParams.floatParser)), MathHelper.ToRadians(float.Parse(info[2], cGameParams.floatParser)));

            //posicion
            input = nodo.GetAttribute("posicion_inicial");
            info = input.Split(' ');
            posicion = new Vector3(float.Parse(info[0], cGameParams.floatParser), float.Parse(info[1], cGameParams.floatParser), float.Parse(info[2], cGameParams.floatParser));

            //colisioionable
            colisionable = nodo.GetAttribute("colisionable") == "yes";

            haveSound = nodo.HasAttribute("sound");
            if (haveSound)
                sound = nodo.GetAttribute("sound");

            //motor
            if (nodo.HasAttribute("motor"))
            {
                // The emitter is created at the origin; update passes the real engine position on
                // every frame.
                emisor_motor = new cParticleEmitter(cGameParams.particleManager.configuraciones.estelaMotor, 15, Vector3.Zero);
                input = nodo.GetAttribute("motor");
                info = input.Split(' ');
                posiion_motor.X = float.Parse(info[0], cGameParams.floatParser);
                posiion_motor.Y = float.Parse(info[1], cGameParams.floatParser);
                posiion_motor.Z = float.Parse(info[2], cGameParams.floatParser);
            }

            // GetElementsByTagName matches descendants at any depth. If more than one
            // transformation element is present, the later blocks overwrite this one, so
            // transformacionLineal wins over transformacionRotacion, which wins over
            // transformacionVueltas.
            XmlNodeList list = nodo.GetElementsByTagName("transformacionVueltas");
            if (list.Count > 0)
            {
                transformacion = new cTransformacionVueltas();
                transformacion.loadXml((XmlElement)list[0]);
                // Starts the transformation from the loaded orientation, so the first update
                // continues from the initial rotation.
                transformacion.rotacion_inicial = rotacion;
            }

            list = nodo.GetElementsByTagName("transformacionRotacion");
            if (list.Count > 0)
            {
                transformacion = new cTransformacionRotacion();
                transformacion.loadXml((XmlElement)list[0]);
                transformacion.rotacion_inicial = rotacion;
            }

            list = nodo.GetElementsByTagName("transformacionLineal");
            if (list.Count > 0)
            {
                transformacion = new cTransformacionLineal();
                transformacion.loadXml((XmlElement)list[0]);
                transformacion.rotacion_inicial = rotacion;
            }

            // The explosion element only needs to be present; none of its contents are read.
            list = nodo.GetElementsByTagName("explosion");

            if (list.Count > 0)
            {
                explosionable = true;
            }

            // movimiento is created only when this element exists, yet update calls it on every
            // frame.
            list = nodo.GetElementsByTagName("movimientoCurve");
            if (list.Count > 0)
            {
                movimiento = new cMovimientoCurve();
                movimiento.loadXML((XmlElement)list[0]);
            }
        }
    }
}

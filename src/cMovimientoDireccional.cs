/*
 * Moves an object in a straight horizontal line toward whichever NORMAL-state player was nearest
 * when the movement started, with the step size taken from a speed curve. The first update fixes
 * the start point and direction. Later updates advance the position and count how long the object
 * has stayed outside the camera view, ending the movement after 5 seconds out of sight.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras
{
    class cMovimientoDireccional : cMovimiento
    {
        private Vector3 direccion; //Dirección del movimiento
        private int speed; // Velocidad del movimiento

        /// <summary>
        /// Seconds left before end is set while the object is off screen; refilled to 5 whenever it
        /// is visible.
        /// </summary>
        private float timeToEnd;
        public cMovimientoDireccional()
        {
            timeToEnd = 5.0f;
            speed = CurveType.SPEED_BOLA_DEFAULT;
            direccion = Vector3.Zero;
        }

        public override void update(ref Vector3 currentPosition, float elapsed)
        {
            if (!initialized)
                initialize(ref currentPosition);
            else
                currentTime += elapsed;

            //multiplicación i-esima del movimiento. Velocidad*[tiempo*desplazamiento]
            float currM = cGameParams.curveManager.update(speed, currentTime)*elapsed;
            // The step is the curve's value at the accumulated time multiplied by elapsed, applied
            // along the unit direction; a curve value of 10 with elapsed 0.1 moves 1 unit.
            Vector3 posAux = Vector3.Zero;
            posAux.X = currentPosition.X + (direccion.X*currM);
            posAux.Y = currentPosition.Y + (direccion.Y * currM);
            posAux.Z = currentPosition.Z + (direccion.Z * currM);

            //posicion frustum 
            if (!cGameParams.camera.isVisible(ref posAux))
            {
                // Off screen the countdown runs down; with elapsed 0.5 it reaches 0 after ten
                // steps and end becomes true.
                timeToEnd-=elapsed;
            }
            else
            {
                timeToEnd = 5.0f;
            }

            if (timeToEnd <= 0)
                end = true;

            // The position still moves on the step that sets end.
            currentPosition = posAux;

        }

        /// <summary>
        /// Without a speed attribute, the default speed curve set in the constructor stays.
        /// </summary>
        public override void loadXML(XmlElement nodo)
        {
            //atributos del nodo
            if(nodo.HasAttribute("speed"))
                speed = cGameParams.curveManager.getCurveType((nodo.GetAttribute("speed")).ToString());
        }

        protected override void initialize(ref Vector3 position)
        {
            //representación del movimiento
            initial_position.X = position.X;
            initial_position.Y = position.Y;
            initial_position.Z = position.Z;
            currentTime = 0;
            //Dirección. Calculada en relación al jugador más cercano.
            Vector3 objetivo;
            // With both players NORMAL the closer one is chosen, a tie going to player2. With only
            // player2 NORMAL it is player2, and in every other case player1.
            if (cGameParams.player1.player_state == PlayerState.NORMAL && cGameParams.player2.player_state == PlayerState.NORMAL)
            {
                //distancia a ambos jugadores
                float l1, l2;
                Vector3.Distance(ref cGameParams.player1.posicion, ref position, out l1);
                Vector3.Distance(ref cGameParams.player2.posicion, ref position, out l2);
                if (l1 < l2)
                    objetivo = cGameParams.player1.posicion;
                else
                    objetivo = cGameParams.player2.posicion;
            }
            else if (cGameParams.player2.player_state == PlayerState.NORMAL)
                objetivo = cGameParams.player2.posicion;
            else
                objetivo = cGameParams.player1.posicion;
            direccion.X = objetivo.X - initial_position.X;
            direccion.Y = objetivo.Y - initial_position.Y;
            direccion.Z = objetivo.Z - initial_position.Z;
            //coordenada Y a 0 para evitar que se mueva hacia arriba o hacia abajo.
            direccion.Y = 0;
            // Y is cleared before normalising, so the direction stays in the horizontal plane with
            // length 1.
            direccion.Normalize();
            end = false;
            initialized = true;

        }
    }
}

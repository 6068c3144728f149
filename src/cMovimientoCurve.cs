using System.Xml;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras
{
    //Clase base
    abstract class cMovimiento
    {
        protected Vector3 initial_position; //Posición sobre la que se empieza a realizar la transformación
        protected bool initialized; //Flag de inicialización.
        public bool end; //fin del movimiento actual
        protected float currentTime; //Control del tiempo

        public abstract void update(ref Vector3 currentPosition, float elapsed);
        public abstract void loadXML(XmlElement nodo);
        protected abstract void initialize(ref Vector3 position);

        public cMovimiento()
        {
            initialized = false;
            initial_position = Vector3.Zero;
        }
    }




    //Movimiento a partir de una curva de movimiento, un tipo de movimiento acotado en el tiempo
    class cMovimientoCurve : cMovimiento
    {
        //TIPO de movimiento
        private int type;
        /// <summary>
        /// Uses the "zero_1" movement type until loadXML replaces it.
        /// </summary>
        public cMovimientoCurve()
        {
            type = cGameParams.curveManager.getShipMovementType("zero_1");
        }

        public cMovimientoCurve(int idShipMovimiento)
        {
            type = idShipMovimiento;
        }
        /// <summary>
        /// The first call after construction or reset only captures the start position, with time
        /// at 0. Later calls accumulate elapsed. The curve is evaluated relative to that start.
        /// </summary>
        public override void update(ref Vector3 currentPosition, float elapsed)
        {
            if (!initialized)
                initialize(ref currentPosition);
            else
                currentTime += elapsed;

            // Once end is true, position is no longer written, so the object stays at the curve's
            // last point until reset.
            if (!end)
            {
                var status = cGameParams.curveManager.update(type, ref initial_position, currentTime);
                end = status.end;
                currentPosition = status.pos;
            }
        }


        /// <summary>
        /// Sobrecarga para que no realice el desplazamiento hasta el final, apropiado para apuntado
        /// </summary>
        public void update(ref Vector3 currentPosition, float elapsed,out bool end_movimiento)
        {
            if (!initialized)
                initialize(ref currentPosition);
            else
                currentTime += elapsed;
            // This reports end as it stood before this step. The step that reaches the end still
            // reports false, and the caller sees true one call later.
            end_movimiento = end;
            if (!end)
            {
                var status = cGameParams.curveManager.update(type, ref initial_position, currentTime);
                end = status.end;
                currentPosition = status.pos;
            }
        }


        /// <summary>
        /// Actualiza el movimiento sin realizar la comprobacion de fin de tiempo.
        /// </summary>
        public void unlimitedUpdate(ref Vector3 currentPosition, float elapsed)
        {
            if (!initialized)
                initialize(ref currentPosition);
            else
                currentTime += elapsed;

            // end is neither checked nor updated, so the curve keeps being evaluated past its end.
            var status = cGameParams.curveManager.update(type, ref initial_position, currentTime);
            currentPosition = status.pos;

        }

        protected override void initialize(ref Vector3 position)
        {
            initial_position.X = position.X;
            initial_position.Y = position.Y;
            initial_position.Z = position.Z;
            initialized = true;
            currentTime = 0;
            end = false;
        }

        public override void loadXML(XmlElement nodo)
        {
            type = cGameParams.curveManager.getShipMovementType((nodo.GetAttribute("name")).ToString());
        }

        /// <summary>
        /// Only clears initialized. The next update restarts the curve from whatever position is
        /// passed then, not from the old start.
        /// </summary>
        public void reset()
        {
            initialized = false;
        }
    }
}

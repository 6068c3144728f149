/*
 * Timed actions for a boss and its components. Each cAccion counts elapsed time against accionTime
 * and carries optional parts, all filled from an XML node by loadXML: a transformation around a
 * point (RC), a transformation about itself (SS) and a curve movement. cAccionComponente also
 * reads an armamento, while cAccionBoss does not. Callers step an action with update each frame.
 * They call reset when switching away, so the held transformations, movement and weapon start
 * over.
 */
using System.Xml;
using Microsoft.Xna.Framework;
namespace ProjectIsagoras.Source.Boss
{
    //Clase padre de acción
    abstract class cAccion
    {
        /// <summary>
        /// Length of the action, in the same units as the elapsed values passed to update; read
        /// from the time attribute.
        /// </summary>
        public float accionTime;
        public bool permite_avance; //Marca el estado de la accion: si permite el avance de enemigos.
        /// <summary>
        /// Starts at 0 and is set back to 0 by update once the action runs out.
        /// </summary>
        private float currentTime; //Lleva el tiempo acumulado en la accion

        public cTransformacion transformacionRC; //Rotaciones de la accion alrededor de un punto
        public cTransformacion transformacionSS; //Rotación de la accion sobre si mismo

        public cMovimientoCurve movimiento; //Movimiento de la accion

        //Resetear la información de la accion
        public abstract void reset();

        //Carga de información de la accion a partir del nodo
        public abstract void loadXML(XmlElement nodo,string name);

        public cAccion()
        {
            currentTime = 0;
        }

        //Actualizar tiempo
        //Devuelve false si se ha terminado el tiepo de la accion
        public bool update(float elapsed)
        {

            // Adds the step and keeps going while the total stays within accionTime. With
            // accionTime 2 and steps of 0.5, the fourth call reaches 2.0 and still returns true.
            // The fifth reaches 2.5, returns false and puts the counter back to 0, so the action
            // can run again.
            currentTime += elapsed;
            bool continuar = currentTime <= accionTime;
            //reseteo automático
            if (!continuar)
                currentTime = 0;

            return continuar;
        }

        //Comprobar si el tiempo de la accion se ha agotado en la siguiente iteracion
        public bool caducada(float elapsed)
        {
            // Looks one step ahead without changing state. With currentTime 1.8, elapsed 0.2 and
            // accionTime 2 it is already true, although update still returns true on exactly
            // reaching 2.0.
            return ((currentTime + elapsed) >= accionTime);
        }

        /// <summary>
        /// Restarts only the parts that are present; a missing transformation or movement stays
        /// null and is skipped.
        /// </summary>
        public void reset_accion()
        {
            if(transformacionRC!=null)
                transformacionRC.reset();
            if(transformacionSS!=null)
                transformacionSS.reset();
            if (movimiento != null)
                movimiento.reset();
        }
    }

    //Acciones para los componentes del boss
    class cAccionComponente : cAccion
    {
        public cArmamento armamento;
        public cAccionComponente()
        {

        }
        public override void loadXML(XmlElement nodo,string name)
        {
            //accion base
            accionTime = float.Parse(nodo.GetAttribute("time"),cGameParams.floatParser);
            // The cambio attribute is optional and, when absent, the action lets enemies advance;
            // any value other than true or false makes bool.Parse throw.
            if (nodo.HasAttribute("cambio"))
                permite_avance = bool.Parse(nodo.GetAttribute("cambio"));
            else permite_avance = true;
            var transformacionVueltas = nodo.GetElementsByTagName("transformacionVueltas");
            // Every transformacionVueltas element is loaded and placed by its sobreSiMismo flag.
            // With several of one kind the last one read wins, and the rotacion and lineal loops
            // below can overwrite it again.
            foreach (XmlElement ele in transformacionVueltas)
            {
                cTransformacionVueltas aux = new cTransformacionVueltas();
                aux.loadXml(ele);
                if (aux.sobreSiMismo)
                    transformacionSS = aux;
                else
                    transformacionRC = aux;
            }

            var transformacionRotacion = nodo.GetElementsByTagName("transformacionRotacion");
            foreach (XmlElement ele in transformacionRotacion)
            {
                cTransformacionRotacion aux = new cTransformacionRotacion();
                aux.loadXml(ele);
                if (aux.sobreSiMismo)
                    transformacionSS = aux;
                else
                    transformacionRC = aux;
            }

            var transformacionLineal = nodo.GetElementsByTagName("transformacionLineal");
            foreach (XmlElement ele in transformacionLineal)
            {
                cTransformacionLineal aux = new cTransformacionLineal();
                aux.loadXml(ele);
                if (aux.sobreSiMismo)
                    transformacionSS = aux;
                else
                    transformacionRC = aux;
            }

            //movimientos
            var mov = nodo.GetElementsByTagName("movimientoCurve");
            // Only the first movimientoCurve element is used; without one, movimiento stays null.
            if (mov.Count > 0)
            {
                movimiento = new cMovimientoCurve();
                movimiento.loadXML(mov[0] as XmlElement);
            }

            //armamento
            var arm = nodo.GetElementsByTagName("armamento");
            if (arm.Count > 0)
            {
                armamento = new cArmamento();
                // The name argument is passed on only to the weapon loader.
                armamento.loadXML(arm[0] as XmlElement,name);
            }
            
        }
        public override void reset()
        {
            // Resets the transformations and movement first, then the weapon if this action has
            // one.
            reset_accion();
            if (armamento != null)
                armamento.reset();
        }
    }
    class cAccionBoss : cAccion
    {
        public cAccionBoss()
        {

        }
        
        /// <summary>
        /// Each transformation kind is read once and always stored as transformacionRC, so
        /// transformacionSS is never set here. If several kinds are present, lineal replaces
        /// rotacion, which replaces vueltas.
        /// </summary>
        public override void loadXML(XmlElement nodo,string name)
        {
            //accion base
            accionTime = float.Parse(nodo.GetAttribute("time"),cGameParams.floatParser);
            if (nodo.HasAttribute("cambio"))
                permite_avance = bool.Parse(nodo.GetAttribute("cambio"));
            else permite_avance = true;
            var transformacionVueltas = nodo.GetElementsByTagName("transformacionVueltas");
            if (transformacionVueltas.Count > 0)
            {
                transformacionRC = new cTransformacionVueltas();
                transformacionRC.loadXml(transformacionVueltas[0] as XmlElement);
            }

            var transformacionRotacion = nodo.GetElementsByTagName("transformacionRotacion");
            if (transformacionRotacion.Count > 0)
            {
                transformacionRC = new cTransformacionRotacion();
                transformacionRC.loadXml(transformacionRotacion[0] as XmlElement);
            }

            var transformacionLineal = nodo.GetElementsByTagName("transformacionLineal");
            if (transformacionLineal.Count > 0)
            {
                transformacionRC = new cTransformacionLineal();
                transformacionRC.loadXml(transformacionLineal[0] as XmlElement);
            }

            //movimientos
            var mov = nodo.GetElementsByTagName("movimientoCurve");
            if (mov.Count > 0)
            {
                movimiento = new cMovimientoCurve();
                movimiento.loadXML(mov[0] as XmlElement);
            }

        }
        public override void reset()
        {
            reset_accion();
        }
    }
}

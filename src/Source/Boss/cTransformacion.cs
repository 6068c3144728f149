using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras.Source.Boss
{
    /// <summary>
    /// Control de las rotaciones i traslaciones de los enemigos pero durante su aparición (teletransporte)
    /// </summary>
    abstract class cTransformacion
    {
        /// <summary>
        /// Subclasses build their rotation on the first update, which takes the starting angles;
        /// reset forces that to happen again.
        /// </summary>
        protected bool initialized;

        public Vector3 rotacion;
        public Vector3 rotacion_inicial;

        public bool sobreSiMismo;


        protected float tiempoDeVuelta;

        protected float currentTime;

        public cTransformacion()
        {
            initialized = false;
            rotacion = new Vector3();
            rotacion_inicial = new Vector3();
            sobreSiMismo = true;
            tiempoDeVuelta = 1.0f;
            currentTime = 0;


        }
        public abstract Vector3 update(float elapsed);
        /// <summary>
        /// Update original 
        /// </summary>
        /// <param name="rotacion"></param>
        /// <param name="elapsed"></param>
        public abstract void update(ref Vector3 rotacion, float elapsed);
        public abstract void loadXml(XmlElement nodo);

        /// <summary>
        /// Carga la rotación inicial i la final para obtener la curva de vueltas
        /// </summary>
        protected abstract void loadRotation();

       
        /// <summary>
        /// Folds the angle into the range from minus one turn to plus one turn, keeping its sign.
        /// Example: 7.0 rad becomes about 0.717; exactly 2π is left as is.
        /// </summary>
        protected float getAngle(float angle)
        {
            float quadreAngle = MathHelper.ToRadians(360); // El valor íntegro de una vuelta
            
                 while (angle > quadreAngle)
                {
                    angle -= quadreAngle;
                }
            
            
                 while (angle < (-quadreAngle))
                {
                    angle += quadreAngle;
                }
            
            


            return angle;
        }

        protected void initialize()
        {
            rotacion_inicial.X = getAngle(rotacion_inicial.X);
            rotacion_inicial.Y = getAngle(rotacion_inicial.Y);
            rotacion_inicial.Z = getAngle(rotacion_inicial.Z);
       

            currentTime = 0;
            initialized = true;

            // Runs after the starting angles are folded, since the curves are built from them.
            loadRotation();
        }

        protected void loadTransformacion(XmlElement nodo)
        {

            // Any value other than "yes" sets the flag false; a missing attribute keeps the
            // default true.
            if (nodo.HasAttribute("sobreSiMismo"))
                sobreSiMismo = nodo.GetAttribute("sobreSiMismo").ToString() == "yes";
        }

        public void reset()
        {
            initialized = false;
        }
    }
}

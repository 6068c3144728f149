using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.Boss
{
    /// <summary>
    /// Transformación con curvas de rotación o movimiento (o ambas cosas) lineal i de velocidad constante. En esta clase abstracta provee de varios métodos de cálculo de los puntos de la curva.
    /// </summary>
    abstract class cTransformacionCurve : cTransformacion
    {
        /// <summary>
        /// One curve per axis, evaluated by elapsed time since the transformation started.
        /// </summary>
        protected Curve curv_rotX;
        protected Curve curv_rotY;
        protected Curve curv_rotZ;

        public cTransformacionCurve()
            : base()
        {

            curv_rotX = new Curve();
            curv_rotY = new Curve();
            curv_rotZ = new Curve();
        }

        public override Vector3 update(float elapsed)
        {

            // Time is advanced before the first initialize, which resets it to zero, so the first
            // frame returns the starting angles.
            currentTime += elapsed;

            if (!initialized)
            {
                initialize();
            }




            rotacion.X = curv_rotX.Evaluate(currentTime);
            rotacion.Y = curv_rotY.Evaluate(currentTime);
            rotacion.Z = curv_rotZ.Evaluate(currentTime);

            return rotacion;


        }

        /// <summary>
        /// Carga y actualiza la rotación de la maya que recibe en este caso dentro del vector (rotación) de la transformación (devuelta por referéncia para no salve volcats)
        /// </summary>
        /// <param name="rotacion"></param>
        /// <param name="elapsed"></param>
        public override void update(ref Vector3 rotacion, float elapsed)
        {
            currentTime += elapsed;

            // Keys are built from the mesh's own rotation on the first call, then the curves take
            // over the vector.
            if (!initialized) // para rescatar la posición original y guardarla como inicial, guarda la de transformación y luego hace la inicialización. Lo hago aquí porque es cuando más me interesa
            {
                rotacion_inicial.X = rotacion.X;
                rotacion_inicial.Y = rotacion.Y;
                rotacion_inicial.Z = rotacion.Z;

                initialize();
            }




            rotacion.X = curv_rotX.Evaluate(currentTime);
            rotacion.Y = curv_rotY.Evaluate(currentTime);
            rotacion.Z = curv_rotZ.Evaluate(currentTime);


        }


    }
}

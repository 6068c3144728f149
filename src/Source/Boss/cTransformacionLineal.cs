using System;
using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras.Source.Boss
{

    /// <summary>
    /// Transformación con rotación o movimiento (o ambas cosas) lineal i de velocidad constante
    /// </summary>
    class cTransformacionLineal : cTransformacion
    {

        float velocidad;

        Vector3 sentido_rotacion;

        /// <summary>
        /// Rotates at constant speed from the starting angles, along the loaded direction, without
        /// end.
        /// </summary>
        public cTransformacionLineal():base()
        {
            sentido_rotacion = new Vector3();

          
        }

        public override Vector3 update(float elapsed)
        {

            // Time is added before initialize, which zeroes it, so the first frame always
            // evaluates at time zero.
            currentTime += elapsed;

            if (!initialized)
            {
                initialize();
            }


          
            // Angle grows linearly with time: with direction 1, speed 2 and 0.5 s, X is its start
            // plus 1.0.
            rotacion.X = rotacion_inicial.X + (sentido_rotacion.X * velocidad * currentTime);
            rotacion.Y = rotacion_inicial.Y + (sentido_rotacion.Y * velocidad * currentTime);
            rotacion.Z = rotacion_inicial.Z + (sentido_rotacion.Z * velocidad * currentTime);
           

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

            if (!initialized) // para rescatar la posición original y guardarla como inicial, guarda la de transformación y luego hace la inicialización. Lo hago aquí porque es cuando más me interesa
            {
                // The mesh's current rotation becomes the start, so the motion continues from
                // where the mesh already was.
                rotacion_inicial.X = rotacion.X;
                rotacion_inicial.Y = rotacion.Y;
                rotacion_inicial.Z = rotacion.Z;

                initialize();
            }

         

            rotacion.X = rotacion_inicial.X + (sentido_rotacion.X * velocidad * currentTime);
            rotacion.Y = rotacion_inicial.Y + (sentido_rotacion.Y * velocidad * currentTime);
            rotacion.Z = rotacion_inicial.Z + (sentido_rotacion.Z * velocidad * currentTime);


           

        }

        protected override void loadRotation()
        {

            currentTime = 0;
        }


        public override void loadXml(XmlElement nodo)
        {
            loadTransformacion(nodo);
            // Needs three space-separated numbers; fewer raise an index error and bad text a parse
            // error. Unlike the curve rotation, these are used as given, not converted from
            // degrees.
            string[] angles = nodo.GetAttribute("destino_rotacion").ToString().Split(' ');


            sentido_rotacion.X = float.Parse(angles[0], cGameParams.floatParser);
            sentido_rotacion.Y = float.Parse(angles[1], cGameParams.floatParser);
            sentido_rotacion.Z = float.Parse(angles[2], cGameParams.floatParser);


            velocidad = float.Parse(nodo.GetAttribute("velocidad"), cGameParams.floatParser);


        }

    }
}

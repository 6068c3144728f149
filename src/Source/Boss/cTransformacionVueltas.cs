using System;
using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras.Source.Boss
{
    /// <summary>
    /// Transformación de curvas que se ejecuta múltiples vueltas una detrás de otra generando un momiviento cíclico
    /// </summary>
    class cTransformacionVueltas : cTransformacionCurve
    {

        /// <summary>
        /// Makes several full turns back to back, one per tiempoDeVuelta seconds, then stops.
        /// </summary>
        int vueltas;
        Vector3 sentido_rotacion;

        public cTransformacionVueltas():base()
        {

            vueltas = 1;
            sentido_rotacion = new Vector3();

          
        }


        protected override void loadRotation()
        {
            float quadreAngle = MathHelper.ToRadians(360); // El valor íntegro de una vuelta


            curv_rotX.Keys.Clear();
            curv_rotY.Keys.Clear();
            curv_rotZ.Keys.Clear();

            curv_rotX.Keys.Add(new CurveKey(0, rotacion_inicial.X));
            curv_rotY.Keys.Add(new CurveKey(0, rotacion_inicial.Y));
            curv_rotZ.Keys.Add(new CurveKey(0, rotacion_inicial.Z));



            float rotacion_total = quadreAngle;

            for (int i = 1; i <= vueltas; i++)
            {

                // Key i sits at i turns along the axis, scaled by the direction, so -1 turns
                // backwards and 0.5 half a turn per key; the tangents take the same scale, so each
                // turn runs at an even pace. Example: 3 turns, 1 s each, gives keys at 1, 2 and 3 s.
                if (sentido_rotacion.X != 0)
                    curv_rotX.Keys.Add(new CurveKey(i * tiempoDeVuelta, rotacion_inicial.X + (i * quadreAngle * sentido_rotacion.X), quadreAngle * sentido_rotacion.X, rotacion_total * sentido_rotacion.X, CurveContinuity.Smooth));
                if (sentido_rotacion.Y != 0)
                    curv_rotY.Keys.Add(new CurveKey(i * tiempoDeVuelta, rotacion_inicial.Y + (i * quadreAngle * sentido_rotacion.Y), quadreAngle * sentido_rotacion.Y, rotacion_total * sentido_rotacion.Y, CurveContinuity.Smooth));
                if (sentido_rotacion.Z != 0)
                    curv_rotZ.Keys.Add(new CurveKey(i * tiempoDeVuelta, rotacion_inicial.Z + (i * quadreAngle * sentido_rotacion.Z), quadreAngle * sentido_rotacion.Z, rotacion_total * sentido_rotacion.Z, CurveContinuity.Smooth));
            }
            // After the last turn the angle is held instead of looping.
            curv_rotX.PostLoop = CurveLoopType.Constant;
            curv_rotY.PostLoop = CurveLoopType.Constant;
            curv_rotZ.PostLoop = CurveLoopType.Constant;


        }

        public override void loadXml(XmlElement nodo)
        {
            loadTransformacion(nodo);
            string[] sentido = nodo.GetAttribute("sentido_rotacion").ToString().Split(' ');


            sentido_rotacion.X = float.Parse(sentido[0], cGameParams.floatParser);
            sentido_rotacion.Y = float.Parse(sentido[1], cGameParams.floatParser);
            sentido_rotacion.Z = float.Parse(sentido[2], cGameParams.floatParser);


            if (nodo.HasAttribute("tiempoDeVuelta"))
                tiempoDeVuelta = float.Parse(nodo.GetAttribute("tiempoDeVuelta"), cGameParams.floatParser);
            if (nodo.HasAttribute("vueltas"))
                vueltas = Convert.ToInt32(nodo.GetAttribute("vueltas"));

        }
    }
}

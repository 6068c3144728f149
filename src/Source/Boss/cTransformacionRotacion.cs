using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras.Source.Boss
{
    /// <summary>
    /// Transormación de rotación con una única orientación con un ángulo origen y otro final como destino. Utiliza curvas para gestionar la rotación.
    /// </summary>
    class cTransformacionRotacion : cTransformacionCurve
    {
        /// <summary>
        /// Goes from the start to a target angle in tiempoDeVuelta seconds, then holds the target.
        /// </summary>
        Vector3 rotacion_final;

        public cTransformacionRotacion():base()
        {
            rotacion_final = new Vector3();

          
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

            // An axis that does not change keeps a single key, so its curve stays constant.
            if (rotacion_final.X != rotacion_inicial.X)
                curv_rotX.Keys.Add(new CurveKey(tiempoDeVuelta, anguloMasCorto(rotacion_final.X, rotacion_inicial.X)));
            if (rotacion_final.Y != rotacion_inicial.Y)
                curv_rotY.Keys.Add(new CurveKey(tiempoDeVuelta, anguloMasCorto(rotacion_final.Y, rotacion_inicial.Y)));
            if (rotacion_final.Z != rotacion_inicial.Z)
                curv_rotZ.Keys.Add(new CurveKey(tiempoDeVuelta, anguloMasCorto(rotacion_final.Z, rotacion_inicial.Z)));
            // Constant post loop holds the last key after the turn ends instead of repeating it.
            curv_rotX.PostLoop = CurveLoopType.Constant;
            curv_rotY.PostLoop = CurveLoopType.Constant;
            curv_rotZ.PostLoop = CurveLoopType.Constant;


        }

        /// <summary>
        /// Adds or subtracts one full turn to the target when that makes the distance shorter.
        /// Example: start 6.1 rad, target 0.2: 0.2+2π is about 6.48, a turn of 0.38 instead of 5.9;
        /// start 0.2, target 6.1: 6.1-2π is about -0.18, a turn of 0.38 the other way.
        /// </summary>
        private float anguloMasCorto(float angulo_destino, float angulo_inicio)
        {
            float quadreAngle = MathHelper.ToRadians(360); // El valor íntegro de una vuelta

            // Por ejemplo, si el destino es 1º y el punto de partida es 359º si giramos 1+360 en sentido cosiderado positivo habrá girado 2º y no 358º como si lo hicieramos con 1(dos diferéncias) llendo en sentido negativo
            if (System.Math.Abs(quadreAngle + angulo_destino - angulo_inicio) < System.Math.Abs(angulo_destino - angulo_inicio))
            {
                return angulo_destino + quadreAngle;

            }
            if (System.Math.Abs(angulo_destino - quadreAngle - angulo_inicio) < System.Math.Abs(angulo_destino - angulo_inicio))
            {
                return angulo_destino - quadreAngle;
            }
            return angulo_destino;
        }

        public override void loadXml(XmlElement nodo)
        {
            loadTransformacion(nodo);
            string[] angles = nodo.GetAttribute("destino_rotacion").ToString().Split(' ');


            // The XML holds degrees; the curves work in radians.
            rotacion_final.X = MathHelper.ToRadians(float.Parse(angles[0], cGameParams.floatParser));
            rotacion_final.Y = MathHelper.ToRadians(float.Parse(angles[1], cGameParams.floatParser));
            rotacion_final.Z = MathHelper.ToRadians(float.Parse(angles[2], cGameParams.floatParser));



            if (nodo.HasAttribute("tiempo"))
                tiempoDeVuelta = float.Parse(nodo.GetAttribute("tiempo"), cGameParams.floatParser);



        }

    }
}

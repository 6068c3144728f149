/*
 * Fires bursts of enemy projectiles, spreading each volley into NRayos rays set anguloEntreRayos
 * apart and centred on the aim angle. Each of the three public update overloads moves the weapon
 * with its carrier and re-aims it when it turns or follows a curve. Each then calls the protected
 * update, which counts time between volleys while the burst flag is set and otherwise passes the
 * elapsed time to checkRafaga. setDirection has to run before volleys are centred, because it is
 * the only place currentFirstAngle is computed.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Armas
{
    class cArmaBolasRafaga : cArmaBolas
    {
        /// <summary>
        /// Gap between neighbouring rays, in the same angle units that setDirection receives.
        /// </summary>
        private const float anguloEntreRayos = 15;

        private UInt32 NRayos;
        private float currentFirstAngle;
        public float frecuenciaEntreBolas;
        protected float currentTimeBola;//frecuenciaEntreBolas

        public cArmaBolasRafaga()
        {
            NRayos = 1;
            frecuenciaEntreBolas = 0.2f;
            currentTimeBola = 0;
        }
        protected override void update(float elapsed)
        {
            if (enRafaga)
            {
                currentTimeBola += elapsed;

                if (currentTimeBola >= frecuenciaEntreBolas)
                {
                    // Resetting to zero instead of subtracting the interval drops the overshoot,
                    // so at low frame rates volleys can come slightly later than
                    // frecuenciaEntreBolas.
                    currentTimeBola = 0;
                    float angle = currentFirstAngle;
                    for (int i = 0; i < NRayos; i++)
                    {
                        // Colours repeat by ray index: with 3 rays and 2 colours, the rays get
                        // colours 0, 1, 0.
                        cGameParams.disparos.addProyectilEnemigo(posicion, angleToDirection(angle), textura, velocidadBolas, color_arma[i % color_arma.Count]);
                        angle -= anguloEntreRayos;
                    }
                    contadorBolas++;

                    // After Nbolas volleys the counter clears and the burst ends, so the next
                    // burst starts counting from zero.
                    if (contadorBolas >= Nbolas)
                    {
                        contadorBolas = 0;
                        desactivarEnRafaga();
                    }
                }
            }
            else
            {
                checkRafaga(elapsed);
            }
        }
        public override void update(float elapsed, ref Vector3 posicionSoporte, ref Matrix trans)
        {
            updatePosicionArma(ref posicionSoporte, ref trans);

            // Direction is recomputed only for weapons that track or follow a curve; fixed weapons
            // keep the angle last given to setDirection.
            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }
            update(elapsed);
        }
        public override void update(float elapsed, ref Matrix transformacion)
        {
            updatePosicionArma(ref transformacion);

            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }
            update(elapsed);
        }

        public override void update(float elapsed, ref Vector3 posicionSoporte)
        {
            updatePosicionArma(ref posicionSoporte);

            if (directional || movimientoDireccion != CurveType.ZERO)
            {
                updateDirection(elapsed);
            }
            update(elapsed);
        }
        public override void setDirection(float angulo)
        {
            direction = angleToDirection(angulo);
            currentAngulo = angulo;
            // Moves the first ray back by half the fan's width so the fan sits centred on the aim.
            // With NRayos = 3 and angulo = 90, this gives 2 * 15 / 2 + 90 = 105, and the loop
            // fires at 105, 90 and 75.
            currentFirstAngle = (float)(NRayos - 1) * anguloEntreRayos / 2f + angulo;
        }
        public override void loadXML(XmlElement nodo, ref List<Color> c)
        {
            loadXMLArmaBolas(nodo, ref c);

            if (nodo.HasAttribute("nRayos"))
                NRayos = UInt32.Parse(nodo.GetAttribute("nRayos"));
            // The attribute is read under the name fecuenciaEntreBolas exactly, so data files must
            // use that spelling.
            if (nodo.HasAttribute("fecuenciaEntreBolas"))
                frecuenciaEntreBolas = float.Parse(nodo.GetAttribute("fecuenciaEntreBolas"), cGameParams.floatParser);

        }
    }
}

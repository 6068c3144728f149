/*
 * Holds one enemy's weapons and passes update, reset and debug render calls to each of them in
 * list order. The update overload the carrier calls decides how each weapon places itself: by
 * position, by position plus matrix, or by matrix alone. loadXML builds the weapons from an
 * armamento element, and all of them share one colour list looked up by enemy name.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Armas;

namespace ProjectIsagoras
{
    class cArmamento
    {
        private List<cArma> armas;

        public cArmamento()
        {
            armas = new List<cArma>();
        }

        public void addArma(cArma arma)
        {
            armas.Add(arma);
        }

        /// <summary>
        /// Each overload forwards to the cArma update with the same arguments.
        /// </summary>
        public void update(float elapsed, ref Vector3 posicion)
        {
            for (int i = 0; i < armas.Count; i++)
            {
                armas[i].update(elapsed, ref posicion);
            }
        }

        public void update(float elapsed, ref Vector3 posicion, ref Matrix trans)
        {
            for (int i = 0; i < armas.Count; i++)
            {
                armas[i].update(elapsed, ref posicion, ref trans);
            }
        }

        public void update(float elapsed, ref Matrix transformacion)
        {
            for (int i = 0; i < armas.Count; i++)
            {
                armas[i].update(elapsed, ref transformacion);
            }
        }

        /// <summary>
        /// Only the debug drawing is called here.
        /// </summary>
        public void render()
        {
            foreach (cArma arma in armas)
            {
                arma.render_debug();
            }
        }

        public void reset()
        {
            for (int i = 0; i < armas.Count; i++)
            {
                armas[i].reset();
            }
        }

        public void loadXML(XmlElement nodo, string name_enemigo)
        {
            // Elements with any other name are ignored, leaving the list unchanged.
            if (nodo.Name == "armamento")
            {
                List<Color> colores;
                // The same list instance is handed to every weapon built below.
                cGameParams.colorArma.getColorList(name_enemigo, out colores);

                // Weapons are added grouped by type: all bursts, then fans, then lasers, whatever
                // order the XML lists them in. GetElementsByTagName also matches nested elements.
                XmlNodeList list = nodo.GetElementsByTagName("armaBolasRafaga");
                foreach (XmlElement elemento in list)
                {
                    cArmaBolasRafaga rafaga = new cArmaBolasRafaga();
                    rafaga.loadXML(elemento, ref colores);
                    armas.Add(rafaga);
                }

                list = nodo.GetElementsByTagName("armaBolasAbanico");
                foreach (XmlElement elemento in list)
                {
                    cArmaBolasAbanico abanico = new cArmaBolasAbanico();
                    abanico.loadXML(elemento, ref colores);
                    armas.Add(abanico);
                }

                list = nodo.GetElementsByTagName("armaLaser");
                foreach (XmlElement elemento in list)
                {
                    cArmaLaser laser = new cArmaLaser();
                    laser.loadXML(elemento, ref colores);
                    armas.Add(laser);
                }
            }
        }
    }
}

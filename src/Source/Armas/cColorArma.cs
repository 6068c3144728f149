/*
 * Stores, for each enemy name, a list of colors read from XML enemigo elements, where each color
 * child gives "R G B" as bytes. getColor cycles through a name's list by index modulo its length.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Armas
{
    class cColorArma
    {
        Dictionary<string, List<Color>> colores;
        public cColorArma()
        {
            colores = new Dictionary<string, List<Color>>();
        }

        public Color getColor(string name,int i)
        {
            // Example: with three colors stored, i = 4 returns index 1. A name that was never
            // loaded throws KeyNotFoundException. A list is created only when its first color is
            // added, so it is never empty.
            return colores[name][i % colores[name].Count];
            
        }

        public void getColorList(string name, out List<Color> c)
        {
            // The stored list itself is handed out, so changes the caller makes to it show up in
            // later getColor calls.
            c = colores[name];
        }

        public void loadXML(XmlElement nodo)
        {
            //cargamos los atributos de los distintos enemigos
            XmlNodeList Lista_Atributos_Enemigos = nodo.GetElementsByTagName("enemigo");

            foreach (XmlElement current_Atributos in Lista_Atributos_Enemigos)
            {
                string nombre = current_Atributos.GetAttribute("name");
                XmlNodeList LColores = current_Atributos.GetElementsByTagName("color");
                foreach (XmlElement nodoColor in LColores)
                {
                    string[] c = nodoColor.GetAttribute("value").Split(' ');
                    Color nuevo = new Color(byte.Parse(c[0]),byte.Parse(c[1]),byte.Parse(c[2]));
                    // An enemigo name that appears more than once appends to the same list, in
                    // document order.
                    if (!colores.ContainsKey(nombre))
                    {
                        colores[nombre] = new List<Color>();
                    }
                    colores[nombre].Add(nuevo);
                }
            }
        }
    }
}

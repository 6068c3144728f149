/*
 * Describes one terrain section of a level, read from XML. It holds a list of terrain indices plus
 * optional scroll speed, camera height, water and cloud settings. Each optional group has a bool
 * flag set by whether its child element exists. Two independent cursors walk the index list
 * forward or backward with wrap-around, and IndexTerrain and IndexTerrainInicio return the terrain
 * index under each cursor.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.Terreno
{
    class cTerrainSeq
    {
        /// <summary>
        /// Terrain indices in the order they appear in the value attribute.
        /// </summary>
        public int[] sequence;
        public float pos;
        /// <summary>
        /// Cursors into sequence, both starting at 0. The advance and retreat methods wrap them so
        /// they stay within bounds.
        /// </summary>
        int iTerrain;
        int iTerrainInicio;
        /// <summary>
        /// Parsed from the fondo attribute; a missing or non-integer value makes int.Parse throw.
        /// </summary>
        public int iFondo;

        //para cambiar la velocidad del scroll
        public bool speedChange;
        public float speed;
        public float speedTime;

        //para cambiar la altura df camara
        public bool alturaChange;
        public float altura;
        public float alturaTime;

        //para estas nubes en el dibujadoS
        public bool nubes;
        public float nubeAlturaReferencia;
        public int nubeDensidad;

        


        //para el agua
        public bool water;
        public Vector4 color;
        public float waveElevacion;
        public float waveHeight;
        public float waterScale;
        public float textureStretch;
        public float sunStrength;
        public float windStrength;
        public float waterAltura;
        





        /// <summary>
        /// Returns the position after iTerrain in sequence, not the terrain index stored there, and
        /// moves nothing. Example: length 3 with iTerrain 2 gives 0.
        /// </summary>
        public int nextTerrain()
        {
            if (iTerrain + 1 >= sequence.Length)
            {
                return 0;
            }
            else return iTerrain + 1;
        }

        public void avanza()
        {
            // Wraps forward: with length 4, position 3 becomes 0.
            iTerrain = (++iTerrain) < sequence.Length ? iTerrain : 0;
        }

        public void retrocede()
        {
            // Wraps backward: position 0 becomes sequence.Length - 1.
            iTerrain = (--iTerrain) >= 0 ? iTerrain : sequence.Length - 1;
        }

        public void avanzaInicio()
        {
            iTerrainInicio = (++iTerrainInicio) < sequence.Length ? iTerrainInicio : 0;
        }

        public void retrocedeInicio()
        {
            iTerrainInicio = (--iTerrainInicio) >= 0 ? iTerrainInicio : sequence.Length - 1;
        }

        public int IndexTerrain
        {
            // Reads the terrain index under the cursor; sequence stays null until loadXML runs.
            get {return sequence[iTerrain];}
        }

        public int IndexTerrainInicio
        {
            get { return sequence[iTerrainInicio]; }
        }

        public void loadXML(XmlElement node)
        {
            // pos is optional; without the attribute it keeps its previous value.
            if (node.HasAttribute("pos"))
            {
                pos = float.Parse(node.GetAttribute("pos"), cGameParams.floatParser);
            }
            string texto = node.GetAttribute("value");
            // The value attribute is split on single spaces, so "3 1 4" gives [3, 1, 4]. Two
            // spaces in a row leave an empty entry that int.Parse rejects.
            string[] salida = texto.Split(' ');
            this.sequence = new int[salida.Length];
            for (int i = 0; i < this.sequence.Length; ++i)
            {
                this.sequence[i] = int.Parse(salida[i]);
            }
            iFondo = int.Parse(node.GetAttribute("fondo"));

            // GetElementsByTagName searches all descendants, and only the first match is used. The
            // same holds for alturaChange, water and nubes below.
            XmlNodeList speedList = node.GetElementsByTagName("speedChange");
            if (speedList.Count > 0)
            {
                XmlElement speedC = (XmlElement)speedList[0];
                speedChange = true;
                speed = float.Parse(speedC.GetAttribute("speed"), cGameParams.floatParser);
                speedTime = float.Parse(speedC.GetAttribute("time"), cGameParams.floatParser);
            }
            else speedChange = false;


            XmlNodeList alturaList = node.GetElementsByTagName("alturaChange");
            if (alturaList.Count > 0)
            {
                XmlElement alturaC = (XmlElement)alturaList[0];
                alturaChange = true;
                altura = float.Parse(alturaC.GetAttribute("altura"), cGameParams.floatParser);
                alturaTime = float.Parse(alturaC.GetAttribute("time"), cGameParams.floatParser);
            }
            else alturaChange = false;
            XmlNodeList waterList = node.GetElementsByTagName("water");


            if (waterList.Count > 0)
            {
                XmlElement waterC = (XmlElement)waterList[0];
                water = true;
                string colorTexto = waterC.GetAttribute("color");
                string[] parts = colorTexto.Split(' ');
                // Four space-separated floats, parsed in order into X, Y, Z and W.
                this.color = new Vector4(float.Parse(parts[0], cGameParams.floatParser),
                    float.Parse(parts[1], cGameParams.floatParser),
                    float.Parse(parts[2], cGameParams.floatParser),
                    float.Parse(parts[3], cGameParams.floatParser));
                waveElevacion = float.Parse(waterC.GetAttribute("waveElevacion"), cGameParams.floatParser);
                waveHeight = float.Parse(waterC.GetAttribute("waveHeight"), cGameParams.floatParser);
                waterScale = float.Parse(waterC.GetAttribute("scale"), cGameParams.floatParser);
                textureStretch = float.Parse(waterC.GetAttribute("textureStretch"), cGameParams.floatParser);
                sunStrength = float.Parse(waterC.GetAttribute("sunStrength"), cGameParams.floatParser);
                windStrength = float.Parse(waterC.GetAttribute("windStrength"), cGameParams.floatParser);
            }
            else water = false;

            XmlNodeList nubesList = node.GetElementsByTagName("nubes");
            if (nubesList.Count > 0)
            {
                XmlElement nubesC = (XmlElement)nubesList[0];
                nubes = true;
                nubeAlturaReferencia= float.Parse(nubesC.GetAttribute("alturaReferencia"), cGameParams.floatParser);
                // densidad is parsed as a plain integer without floatParser, so a decimal value
                // throws.
                nubeDensidad = int.Parse(nubesC.GetAttribute("densidad"));
                
            }
            else nubes = false;
        }
    }
}

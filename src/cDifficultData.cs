/*
 * Reads per-difficulty settings for lives, continues and special-attack units from modo elements
 * into a dictionary keyed by DificultadType.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ProjectIsagoras
{
    class cDifficultData
    {
        public Int32 vidas;
        public Int32 continues;
        public Int32 UnidadesAtaquesEspeciales;
    }

    class cRepositoriDifficultData
    {
        
        public Dictionary<DificultadType, cDifficultData> dif_datas = new Dictionary<DificultadType, cDifficultData>();
        
        public void loadXML(XmlElement nodo)
        {
            System.Xml.XmlNodeList nodos_modo = nodo.GetElementsByTagName("modo");
            foreach (XmlElement config in nodos_modo)
            {
                cDifficultData data = new cDifficultData();
                // Each of the three attributes must parse as an integer, or Int32.Parse throws.
                data.vidas = Int32.Parse(config.GetAttribute("vidas"));
                data.continues = Int32.Parse(config.GetAttribute("continues"));
                data.UnidadesAtaquesEspeciales = Int32.Parse(config.GetAttribute("UAE"));
                // Only names exactly "normal" and "hard" are kept. Other entries are parsed and
                // dropped, and a repeated name overwrites the earlier one.
                if (config.GetAttribute("name") == "normal")
                {
                    dif_datas[DificultadType.NORMAL] = data;
                }
                else if (config.GetAttribute("name") == "hard")
                {
                    dif_datas[DificultadType.HARD] = data;
                }
            }
        }
    }
}

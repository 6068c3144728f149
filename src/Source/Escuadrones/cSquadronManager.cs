using System.Collections.Generic;
using System.Xml;
using ProjectIsagoras.Source.Mayas;
using Microsoft.Xna.Framework;
using System.IO;

namespace ProjectIsagoras.Source.Escuadrones
{
    /// <summary>
    /// Controla la aparición y gestión de las oleadas de enemigos
    /// </summary>
    class cSquadronManager
    {

                /// <summary>
    /// Almacña el máximo número de vidas disponible para cada enemigo en cada uno de los niveles i grafixs
    /// </summary>
        public Dictionary<string, int> lifes_squadron;
        /// <summary>
        /// Active squadrons are updated, drawn and tested for hits; waiting ones stay in file order
        /// until their scroll position is reached.
        /// </summary>
        public List<cSquadronIsagoras> squadrons_activos;
        List<cSquadronIsagoras> squadrons_en_espera;

        public cSquadronManager()
        {
            squadrons_activos = new List<cSquadronIsagoras>();
            squadrons_en_espera = new List<cSquadronIsagoras>();

            lifes_squadron = new Dictionary<string, int>();
        }

        public void update(float elapsed)
        {
          bool controlTodo=true;
          // Only the head of the list is tested, so squadrons must appear in the file in
          // increasing order; one out of order holds back all behind it.
          while (controlTodo && squadrons_en_espera.Count > 0)
          {
              controlTodo = (squadrons_en_espera[0].aparicion <= cGameParams.escenario.getScrollPos());
              if (controlTodo)
              {
                  squadrons_activos.Add(squadrons_en_espera[0]);
                  squadrons_en_espera.RemoveAt(0);

              }
          }
            for (int i = 0; i < squadrons_activos.Count; i++) // update de los escuadrones activos
            {
                if(squadrons_activos[i].update(elapsed))
                {
                    // Stepping back keeps the next squadron from being skipped after removal.
                    squadrons_activos.RemoveAt(i);
                    i--;

                }
            }

        }

        /// <summary>
        /// Carga las vidass para cada enemigo en el nivel i gráfico correspondente
        /// </summary>
        /// <param name="nodo"></param>
        public void loadLifes(XmlElement nodo)
        {
            lifes_squadron.Clear();
            XmlNodeList ns=nodo.GetElementsByTagName("enemigo");

            foreach (XmlElement e in ns)
	        {
                // A repeated name throws, since Add does not overwrite, and the life must be an
                // integer.
                lifes_squadron.Add(e.GetAttribute("name"),int.Parse(e.GetAttribute("life")));


            }
        }
        /// <summary>
        /// carga las oleadas de enemigos para el nivel i gráfixs correspondientes
        /// </summary>
        /// <param name="num"></param>
        public void loadXML(int num)
        {

            // Both lists are emptied first so loading a level never mixes in the last one's
            // squadrons.
            squadrons_activos.Clear();
            squadrons_en_espera.Clear();
            Stream FILE = File.OpenRead("Content/Level" + num + "/squadrons.xml");
            XmlDocument DOC = new XmlDocument();
            DOC.XmlResolver = null;
            DOC.Load(FILE);
            XmlNodeList list = DOC.GetElementsByTagName("marcador");

            Dictionary<string, int> marcadors = new Dictionary<string, int>();
            foreach (XmlElement n in list) // Creem els diccionarios de elementos a utilizar para obtener nombres de archivo i rutas
            {
                // Named markers that squadrons can refer to instead of raw values; duplicate names
                // throw.
                marcadors.Add(n.GetAttribute("name"), int.Parse(n.GetAttribute("value")));
            }

            XmlNodeList nodeList = DOC.GetElementsByTagName("squadrons");

            // Only the first squadrons element is read; if there is none this throws.
            XmlNodeList subNodeList = ((XmlElement)nodeList[0]).GetElementsByTagName("squadron");
            foreach (XmlElement e in subNodeList)
            {

                cSquadronIsagoras newSquadron = new cSquadronIsagoras();
                // Lives must be loaded before this, since each squadron reads them here.
                newSquadron.loadXML(e, marcadors, lifes_squadron);
                squadrons_en_espera.Add(newSquadron);
            }



            // An exception while parsing skips these lines and leaves the file open.
            FILE.Close();
            FILE.Dispose();


        }

        public void render()
        {
            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                s.render();
                
            }
        }


        /// <summary>
        /// Comprobara colisión con la nave si es colisiona con la esféra.
        /// </summary>
        /// <param name="sphere"></param>
        /// <returns></returns>
        public bool collisionCheck(ref BoundingSphere sphere)
        {


            // Stops at the first squadron hit, so one collision is reported at most.
            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionCheck(ref sphere))
                    return true;

            }
            return false;
        
        }
        /// <summary>
        /// Comprobará colisión con la nave si es colisiona con la caja.
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        public bool collisionCheck(ref BoundingBox box)
        {


            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionCheck(ref box))
                    return true;

            }
            return false;

        }

        /// <summary>
        /// Comprobará colisión con la nave si es colisiona con la estructura de colisión.
        /// </summary>
        /// <param name="EC"></param>
        /// <param name="posicionEC"></param>
        /// <returns></returns>
        public bool collisionCheck(ref cEstructuraColision EC, ref Vector3 posicionEC)
        {


            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionCheck(ref EC,ref posicionEC))
                    return true;

            }
            return false;

        }
        /// <summary>
        /// Comprobará colilsión con un disparo, si hay colisión el enemigo perderá vidas en función de los parámetros del propio disparo. La colisión la realizará entre la esféra pasada como parámetro i la esféra de colisión del disparo
        /// </summary>
        /// <param name="poder"></param>
        /// <param name="num_player"></param>
        /// <param name="sphere"></param>
        /// <returns></returns>

        public bool collisionDisparo(int poder, int num_player, ref BoundingSphere sphere)
        {


            // The first squadron hit takes the shot, so a shot damages one squadron at most.
            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionDisparo(poder, num_player, ref sphere))
                    return true;

            }
            return false;
        }


        /// <summary>
        /// Every squadron is tested so all can take damage; impacto keeps the hit with the lowest
        /// Z, or null if none.
        /// </summary>
        public bool collisionDisparoNoDestructivo(int poder, int num_player, ref BoundingBox box, out Vector3? impacto)
        {

            bool result = false;
            impacto = null;
            Vector3? impact;
            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionDisparoNoDestructivo(poder, num_player, ref box, out impact))
                {
                    if (impacto == null)
                        impacto = impact;
                    else
                    {
                        if (impact.Value.Z < impacto.Value.Z)
                            impacto = impact;
                    }

                    result = true;
                }

            }

            return result;

        }

        public bool collisionDisparo(int poder, ref BoundingBox box)
        {


            foreach (cSquadronIsagoras s in squadrons_activos)
            {
                if (s.collisionDisparo(poder, ref box))
                    return true;

            }
            return false;
        }

     
    }
}

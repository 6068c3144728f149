using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ProjectIsagoras.Source.Estados;


namespace ProjectIsagoras.Source.Cinematicas
{
    /// <summary>
    /// Gestor de Cinematicas, a nivel de nivel
    /// </summary>
    class cCinematicasManager
    {
        /// <summary>
        /// Queue of cutscenes for the current level in file order; only the head (index 0) is ever
        /// updated, rendered or started.
        /// </summary>
        private List<cCinematica> cinematicas;
        private float timeToLastCinematic;

        public cCinematicasManager()
        {
            cinematicas = new List<cCinematica>();
        }

        /// <summary>
        /// Comprobamos si nos toca lanzar una cinematica
        /// </summary>
        public void update(float elapsed)
        {
            // Estoy ejecutando cinematica
            if (cGameParams.estado_partida.estado_actual == PlayState.CINEMATIC)
            {
                // Precondition: the list is non-empty here, since CINEMATIC is only set below when
                // Count > 0. When the head reports it has finished, it is dropped and play
                // resumes.
                if (cinematicas[0].update(elapsed))
                {
                    cGameParams.eniManager.current_clear();
                    cinematicas.RemoveAt(0);

                    // Advance the play state first, then reset the camera so the next state starts
                    // from the default view rather than the cutscene's.
                    cGameParams.estado_partida.next();
                    cGameParams.camera.resetCamera();
                }
            }
            else if (cGameParams.estado_partida.estado_actual == PlayState.END_LEVEL)
            {
                // Tengo que ver si hay cinematica final y deberia sonar en estos momentos
                timeToLastCinematic += elapsed;
                // An end-of-level cutscene starts 5 seconds after END_LEVEL is reached; the
                // counter is reset only in loadXML.
                if (cinematicas.Count > 0 && timeToLastCinematic >= 5)
                {
                    cGameParams.estado_partida.setEstado(PlayState.CINEMATIC);
                }
            }
            else
            {
                // No ha finalizado el nivel, vemos si es hora de lanzar mas cinematicas
                if (cinematicas.Count > 0 && !cinematicas[0].finNivel)
                {
                    // Fires once the scroll has reached or passed the cutscene's trigger point;
                    // cutscenes flagged finNivel are left for the END_LEVEL branch.
                    if (cinematicas[0].scroll_pos <= cGameParams.escenario.getScrollPos())
                    {
                        cGameParams.estado_partida.setEstado(PlayState.CINEMATIC);
                    }
                }
            }
        }


        public void render(float elapsed)
        {
            if (cinematicas.Count > 0)
            {
                cinematicas[0].render(elapsed);
            }
        }

        /// <summary>
        /// Cargamos el archivo de configuracion de las cinematicas del escenario actual
        /// </summary>
        /// <param name="numLevel">Numero del nivel</param>
        public void loadXML(int numLevel)
        {
            timeToLastCinematic = 0;

            // Reloading replaces the previous level's queue instead of appending to it.
            cinematicas.Clear();

            System.IO.Stream stream = System.IO.File.OpenRead("Content/Level" + numLevel + "/acts.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);

            XmlNodeList nodes = xmlDoc.GetElementsByTagName("cinematic");
            foreach (XmlElement actualNode in nodes)
            {
                cCinematica cinematica;
                // A "video" attribute selects the video player; any other cinematic element is
                // played in real time.
                if (actualNode.HasAttribute("video"))
                {
                    cinematica = new cCinematicaVideo();
                    cinematica.loadXML(actualNode);
                }
                else
                {
                    cinematica = new cCinematicaRT();
                    cinematica.loadXML(actualNode);
                }
                cinematicas.Add(cinematica);
            }

            stream.Close();
            stream.Dispose();
        }

        /// <summary>
        /// True when every cutscene has been played or the level had none.
        /// </summary>
        public bool End { get { return (cinematicas.Count <= 0); } }
    }
}

using System.Collections.Generic;
using System.Xml;

namespace ProjectIsagoras.Source.Cinematicas
{
    /// <summary>
    /// Plays a cutscene's dialogues one after another, starting after a delay; dialogos is only
    /// created by loadXML, so update and render need it to be called first.
    /// </summary>
    class cCinematicConversation
    {
        /// <summary>
        /// Lista de dialogos
        /// </summary>
        public List<cDialog> dialogos;

        /// <summary>
        /// Timer del dialogo
        /// </summary>
        public float timeToAppear;
        private bool initialized;

        /// <summary>
        /// Método que actualiza los diálogos de la cinemática
        /// </summary>
        /// <param name="elapsed">Tiempo trancurrido</param>
        public void update(float elapsed)
        {
            // The delay keeps decreasing after it expires; only its sign is used afterwards.
            timeToAppear -= elapsed;
            if (timeToAppear < 0 && dialogos.Count > 0)
            {
                if (!initialized)
                {
                    initialized = true;
                    // The writing sound plays once for the first dialogue, then again each time a
                    // later dialogue becomes current.
                    cGameParams.Sounds.PlaySound("escritura");
                }
                // A dialogue's update returns true when it has finished, and it is then dropped
                // from the front of the list.
                if (dialogos[0].update(elapsed))
                {
                    dialogos.RemoveAt(0);
                    if (dialogos.Count > 0)
                    {
                        cGameParams.Sounds.PlaySound("escritura");
                    }
                }
            }
        }
        /// <summary>
        /// Método que pinta la conversación en la cinemática (sólo pinta un diálogo)
        /// </summary>
        /// <param name="elapsed">Tiempo trancurrido</param>
        public void render(float elapsed)
        {
            // Only the first dialogue is drawn; with the list empty the conversation draws
            // nothing.
            if (dialogos.Count > 0 && timeToAppear < 0)
                dialogos[0].render(elapsed);
        }
        /// <summary>
        /// Método que lee la conversación de un elemento XML
        /// </summary>
        /// <param name="nodo">Elementos XML</param>
        public void loadXML(XmlElement nodo)
        {
            this.dialogos = new List<cDialog>();
            // timeToAppear is required; a missing attribute gives an empty string and float.Parse
            // throws.
            timeToAppear = float.Parse(nodo.GetAttribute("timeToAppear"), cGameParams.floatParser);
            XmlNodeList list_dialogos = nodo.GetElementsByTagName("character");
            cDialog d;
            foreach (XmlElement dialogoXML in list_dialogos)
            {
                d = new cDialog();
                d.loadXml(dialogoXML);
                dialogos.Add(d);
            }
        }
    }
}

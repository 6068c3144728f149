using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras
{
    /// <summary>
    /// The level's conversations, played one at a time in file order as the scroll passes each
    /// one's pos. Also holds the two dialogue-bar textures every cDialog draws.
    /// </summary>
    class cConversations
    {
        /// <summary>
        /// Bar with the avatar on the left.
        /// </summary>
        public Texture2D fondo1;
        /// <summary>
        /// Bar with the avatar on the right (character pos="1").
        /// </summary>
        public Texture2D fondo2;

        /// <summary>
        /// Queue in file order: only the head is updated, so entries must be sorted by pos.
        /// </summary>
        private List<cConversation> conversaciones;

        public cConversations()
        {
            conversaciones = new List<cConversation>();
            // Loaded once here: cinematic dialogues use them too, whatever the level.
            fondo1 = cGameParams.content.Load<Texture2D>("Content/textures/gui/dialogo1");
            fondo2 = cGameParams.content.Load<Texture2D>("Content/textures/gui/dialogo2");
        }

        public void update(float elapsed)
        {
            if (conversaciones.Count > 0)
            {
                // The head starts itself once the scroll passes its pos, and is dropped when its
                // last dialog has run out; the next one then waits for its own pos.
                conversaciones[0].update(elapsed);
                if (conversaciones[0].state == StateConversation.FINISHED)
                {
                    conversaciones.RemoveAt(0);
                }
            }
        }

        public void render(float elapsed)
        {
            // cConversation.render draws its first dialog whatever its state, so a waiting
            // conversation must not be drawn.
            if (conversaciones.Count > 0 && conversaciones[0].state == StateConversation.ACTIVE)
            {
                conversaciones[0].render(elapsed);
            }
        }

        /// <summary>
        /// Reads Content/LevelN/conversations.xml: conversation elements with pos and character
        /// children. The previous level's conversations are dropped.
        /// </summary>
        public void loadXML(int numLevel)
        {
            List<cConversation> nuevas = new List<cConversation>();

            Stream stream = File.OpenRead("Content/Level" + numLevel + "/conversations.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);

            XmlNodeList nodes = xmlDoc.GetElementsByTagName("conversation");
            foreach (XmlElement nodo in nodes)
            {
                cConversation conversacion = new cConversation();
                conversacion.loadXml(nodo);
                nuevas.Add(conversacion);
            }

            stream.Close();
            stream.Dispose();

            // Swapped in whole, since this runs on the level loader's thread.
            conversaciones = nuevas;
        }
    }
}

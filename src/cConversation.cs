/*
 * Plays a scripted sequence of dialogs once the level scroll passes a trigger position. loadXml
 * reads the trigger and one cDialog per character element. update switches from WAITING to ACTIVE
 * when the scroll position exceeds pos, lets the front dialog count down, and removes it when it
 * expires, setting FINISHED once none remain. render draws only the front dialog and does not
 * check the state.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras
{
    class cConversation
    {
        public List<cDialog> dialogs;
        public int pos;
        public StateConversation state=StateConversation.WAITING;

        public cConversation()
        {
            dialogs = new List<cDialog>();
        }

        public void update(float elapsed)
        {
            if (state == StateConversation.WAITING)
            {
                if (pos < cGameParams.escenario.getScrollPos())
                {
                    state = StateConversation.ACTIVE;
                    cGameParams.Sounds.PlaySound("escritura");
                }
            }
            else if (state == StateConversation.ACTIVE)
            {
                if (dialogs.Count > 0)
                {
                    // The typing sound plays for the first dialog on activation and again for each
                    // following dialog.
                    if (dialogs[0].update(elapsed))
                    {
                        dialogs.RemoveAt(0);
                        if (dialogs.Count > 0)
                        {
                            cGameParams.Sounds.PlaySound("escritura");                           
                        }
                    }
                }
                else
                    state = StateConversation.FINISHED;
            }
        }

        public void render(float elapsed)
        {
            if (dialogs.Count > 0)
                dialogs[0].render(elapsed);
 
        }

        public void loadXml(XmlElement nodo)
        {
            state = StateConversation.WAITING;
            pos = int.Parse(nodo.GetAttribute("pos"));           
            XmlNodeList characters = nodo.GetElementsByTagName("character");
            foreach (XmlElement dialog in characters)
            {
                cDialog dial = new cDialog();
                dial.loadXml(dialog);
                dialogs.Add(dial);
            }
        }

    }
}

/*
 * Keeps a level's scene elements in three lists and moves them between those lists as the level
 * scrolls. loadXML fills a pending list from the level's XML file. Each update moves pending
 * entries whose appearance value has been passed by the scroll position into a non-colliding or a
 * colliding active list. It then updates every active entry and drops those whose update reports
 * true. Collision queries look only at the colliding list, and render draws both active lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ENI
{
    class cENIManager
    {
        /// <summary>
        /// Pending entries in file order; update only ever takes from the front.
        /// </summary>
        List<cENI> enis;
        List<cENI> current_enis;
        /// <summary>
        /// Public so other code can read the entries that take part in collisions; the collision
        /// methods below iterate this list.
        /// </summary>
        public List<cENI> current_enis_Colisionables;

        public cENIManager()
        {
            enis = new List<cENI>();
            current_enis=  new List<cENI>();
            current_enis_Colisionables = new List<cENI>();
        }

        /// <summary>
        /// Empties only the two active lists; entries still pending in enis stay queued for later
        /// updates.
        /// </summary>
        public void current_clear()
        {
            current_enis.Clear();
            current_enis_Colisionables.Clear();
        }

        public void update(float elapsed)
        {
            Boolean condicion = enis.Count > 0;

            float scroll_pos = cGameParams.escenario.getScrollPos();

            //cargamos los que nos quedan por pantalla
            while (condicion && enis.Count > 0)
            {
                // Only the head is tested, so entries activate in file order. With scroll position
                // 100 and appearances [50, 120, 80], 50 activates, the loop stops at 120, and 80
                // waits until 120 has activated too.
                cENI eni = enis[0];
                condicion = eni.appearance < scroll_pos;
                if (condicion)
                {
                    if (eni.colisionable)
                    {
                        current_enis_Colisionables.Add(eni);
                    }
                    else
                    {
                        current_enis.Add(eni);
                    }
                    // Removing the head lets the next pass of the while loop test the following
                    // entry.
                    enis.RemoveAt(0);

                }
            }
            //actualizamos los que hay por pantalla
            for (int i = 0; i < current_enis.Count; i++)
            {
                cENI eni = current_enis[i];
                if (eni.update(elapsed))
                {
                    // Only entries in the non-colliding list have their sound cue stopped here
                    // when they finish.
                    if (eni.haveSound) eni.cue.Stop(AudioStopOptions.Immediate);
                    current_enis.RemoveAt(i);
                    // Steps back so the element that shifted into slot i after RemoveAt is not
                    // skipped.
                    i--;
                }
            }
            for (int i = 0; i < current_enis_Colisionables.Count; i++)
            {
                cENI eni = current_enis_Colisionables[i];
                if (eni.update(elapsed))
                {
                    current_enis_Colisionables.RemoveAt(i);
                    i--;
                }
            }

        }

        /// <summary>
        /// Tests the caller's collision structure at posicionEC against each colliding entry's mesh
        /// structure, placed at its position and rotation; returns on the first hit.
        /// </summary>
        public bool collisionCheck(ref ProjectIsagoras.Source.Mayas.cEstructuraColision EC, ref Vector3 posicionEC)
        {
            foreach (cENI eni in current_enis_Colisionables)
            {
                if (EC.colision(ref posicionEC, ref eni.mesh.EC, ref eni.posicion, ref eni.M_rotacion))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as above, but the test is run from each entry's own structure against an
        /// axis-aligned box.
        /// </summary>
        public bool collisionCheck(ref BoundingBox box)
        {
            foreach (cENI eni in current_enis_Colisionables)
            {
                if (eni.mesh.EC.colision(ref eni.posicion, ref box, ref eni.M_rotacion))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the collision checks above, this tests every colliding entry and reports the
        /// position of the hit entry with the smallest Z. Hits at Z 30 and Z 10 give impacto equal
        /// to the second entry's position. impacto stays null when nothing is hit.
        /// </summary>
        public bool collisionDisparoNoDestructivo(ref BoundingBox box, out Vector3? impacto)
        {
            impacto = null;
            bool col = false;

            foreach (cENI eni in current_enis_Colisionables)
            {
                if (eni.mesh.EC.colision(ref eni.posicion, ref box, ref eni.M_rotacion))
                {
                    col = true;
                    if(!impacto.HasValue)
                    {
                        impacto = eni.posicion;
                    }
                    else
                    {
                        if(eni.posicion.Z < impacto.Value.Z)
                        {
                            impacto = eni.posicion;
                        }
                    }
                }
            }

            return col;
        }
        
        /// <summary>
        /// Non-colliding entries are drawn before colliding ones.
        /// </summary>
        public void render()
        {
            foreach (cENI eni in current_enis)
            {
                eni.render();
            }
            foreach (cENI eni in current_enis_Colisionables)
            {
                eni.render();
            }
        }

        /// <summary>
        /// Resets all three lists, then reads Content/LevelN/enis.xml; for level 2 the path is
        /// Content/Level2/enis.xml. Each ENI element is parsed by cENI.loadXML and appended in
        /// document order.
        /// </summary>
        public void loadXML(int numLevel)
        {
            enis.Clear();
            current_enis.Clear();
            current_enis_Colisionables.Clear();

            Stream streamNV = File.OpenRead("Content/Level" + numLevel + "/enis.xml");
            //cargando el XML
            XmlDocument xmlDocNV = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched while the
            // document loads.
            xmlDocNV.XmlResolver = null;
            xmlDocNV.Load(streamNV);

            XmlNodeList NivelEnis = xmlDocNV.GetElementsByTagName("ENI");

            foreach (XmlElement NivelEni in NivelEnis)
            {
                cENI eni = new cENI();
                eni.loadXML(NivelEni);
                enis.Add(eni);
            }

            streamNV.Close();
            streamNV.Dispose();
        }


    }
}

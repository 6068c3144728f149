/*
 * Loads a level's bosses from boss.xml into a queue and brings them on one at a time. When no boss
 * is active and the scroll position reaches the front boss's pos, that boss becomes current, an
 * alarm plays and a 4.5-second appearance phase starts, after which the boss theme is set. The
 * current boss is updated, rendered and used for collision checks until its update returns true.
 * It is then dropped, and the level ends if the queue is empty. loadXML resets all of this state
 * for a new level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using ProjectIsagoras.Source.Mayas;
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.Estados;
namespace ProjectIsagoras.Source.Boss
{
    class cBossManager
    {
        private List<cBoss> bosses;
        private cBoss currentBoss;
        private float currentTime;
        /// <summary>
        /// True during the appearance phase, from the alarm until the boss theme is set.
        /// </summary>
        public bool apareciendo;

        public cBossManager()
        {
            bosses = new List<cBoss>();
        }

        public void update(float elapsed)
        {
            if (currentBoss != null)
            {
                //SEQUENCIA DE APARAICION
                if (apareciendo)
                {
                    currentTime += elapsed;
                    // currentTime only counts while apareciendo is set, and it is reset for the
                    // next boss.
                    if (currentTime > 4.5f)
                    {
                        currentTime = 0;
                        //cambiamos la cancion
                        cGameParams.Sounds.setBossTheme();
                        apareciendo = false;
                    }
                }

                //actualizamos el estado del BOSS
                if (currentBoss.update(elapsed))
                {

                    //si el BOSS ha sido destruido
                    currentBoss = null;
                    //si no hay mas BOsses finalizar el nivel
                    if (bosses.Count <= 0)
                    {
                        // The level ends only when no bosses remain queued; otherwise the next
                        // boss waits for its scroll position.
                        cGameParams.estado_partida.setEstado(PlayState.END_LEVEL);
                    }

                }
            }else if (bosses.Count>0 && bosses[0].pos <= cGameParams.escenario.getScrollPos())
            {
                //sino todavia no hay BOSS y todavia quedan----> comprovamos el siguiente y si debe aparecer
                currentBoss = bosses[0];
                // Bosses are taken in file order and only bosses[0] is checked, so a later boss
                // with a smaller pos still waits behind the earlier one.
                bosses.RemoveAt(0);
                cGameParams.Sounds.PlaySound("alarma_jefe");
                apareciendo = true;
            }
        }

        public void render()
        {
            if (currentBoss != null)
            {
                currentBoss.render();
            }
        }

        /// <summary>
        /// Every collision query returns false while no boss is active.
        /// </summary>
        public bool collisionCheck(ref cEstructuraColision EC, ref Vector3 posicionEC)
        {
            if (currentBoss != null)
                return currentBoss.collisionCheck(ref EC, ref posicionEC);
            else return false;
        }

        public bool collisionDisparo(int poder, int num_player, ref BoundingSphere sphere)
        {
            if (currentBoss != null)
                return currentBoss.collisionDisparo(poder, num_player, ref sphere);
            else return false;
        }

        public bool collisionDisparoNoDestructivo(int poder, int num_player, ref BoundingBox box, out Vector3? impacto)
        {
            // An out parameter must be assigned on every path, so impacto is set to null before
            // the boss check.
            impacto = null;

            if (currentBoss != null)
                return currentBoss.collisionDisparoNoDestructivo(poder, num_player, ref box, out impacto);

            else return false;
        }

        public void loadXML(int num)
        {
            currentTime = 0;
            apareciendo = false;
            bosses.Clear();
            currentBoss = null;

            // Example: num 2 opens Content/Level2/boss.xml. Every boss element anywhere in the
            // document becomes one queued boss, in document order.
            Stream xmlStream = File.OpenRead("Content/Level" + num + "/boss.xml");
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(xmlStream);
            XmlNodeList nodeList= xmlDocument.GetElementsByTagName("boss");
            
            foreach(XmlElement nodo in nodeList){
                cBoss b = new cBoss();
                b.loadXML(nodo);
                bosses.Add(b);
            }

            xmlStream.Close();
            xmlStream.Dispose();
        }



    }
}

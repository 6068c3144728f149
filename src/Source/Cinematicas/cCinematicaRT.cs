/*
 * Plays a real-time cinematic. loadXML builds the ENI list, terrain sequence, camera queue and
 * optional conversation and explosion from one XML element. Each update advances the clock,
 * switches cameras, activates and retires ENIs, and returns true once the cameras run out or the
 * scene is skipped. render draws the active ENIs, then bloom, then the conversation. loadXML must
 * run before the first update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source;
using ProjectIsagoras.Source.Efectos;
using ProjectIsagoras.Source.ENI;
using ProjectIsagoras.Source.Terreno;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace ProjectIsagoras.Source.Cinematicas
{
    class cCinematicaRT : cCinematica
    {
        /// <summary>
        /// Pending ENIs, taken from the front only, so one listed early with a late appearance
        /// holds back every one after it.
        /// </summary>
        List<cENI> enis;
        List<cENI> current_enis;
        cTerrainSeq secuencia;
        /// <summary>
        /// Cameras still queued; the playing one is held apart in current_camera.
        /// </summary>
        List<cCinematicCamera> cameras;
        cCinematicConversation conversation;
        cCinematicCamera current_camera;
        cCinematicaExplosion explosion;

        /// <summary>
        /// Seconds since the first update, compared against each ENI's appearance.
        /// </summary>
        float currentTime;

        /// <summary>
        /// Deferred to the first update, so the scenario receives the terrain sequence when
        /// playback starts rather than at load.
        /// </summary>
        protected override void initialize()
        {
            cGameParams.escenario.setCinematicSequence(secuencia);
            initialized = true;
        }

        public override bool update(float elapsed)
        {
            if (!initialized)
            {
                initialize();
            }

            currentTime += elapsed;

            Boolean finalizar = false;

            // A true return means this camera is done. With three cameras, finalizar is set only
            // when the third one reports done.
            if (current_camera.update(elapsed))
            {
                if (cameras.Count > 0)
                {
                    current_camera = cameras.First();
                    cameras.RemoveAt(0);
                }
                else
                {
                    finalizar = true;
                }
            }

            Boolean continuar = true;

            while (continuar && enis.Count > 0)
            {            
                cENI tmpENI = enis.First();
                // Strict comparison: an ENI with appearance 2.0 joins on the first frame where
                // currentTime exceeds 2.0.
                continuar = (tmpENI.appearance < currentTime);
                if (continuar)
                {
                    current_enis.Add(tmpENI);
                    enis.RemoveAt(0);
                }
            }

            for (int i = 0; i < current_enis.Count; i++)
            {
                if (current_enis[i].update(elapsed))
                {
                    current_enis.RemoveAt(i);
                    // Steps back so the element shifted into slot i is not skipped.
                    i--;
                }
            }

            if (conversation != null)
            {
                conversation.update(elapsed);
            }

            if (explosion != null)
            {
                explosion.update(elapsed);
            }

            if (this.saltable)
            {
                // Skipping can only force the end, never cancel it.
                finalizar = saltado()? true : finalizar;
            }

            if (finalizar)
            {
                cGameParams.escenario.resetPlayingScene();
                // Only still-active ENIs are stopped; pending ones never started.
                foreach (cENI iterator in current_enis)
                {
                    if (iterator.haveSound)
                    {
                        iterator.cue.Stop(AudioStopOptions.Immediate);
                    }
                }
            }

            return finalizar;
        }

        public override void render(float elapsed)
        {
            foreach (cENI tmpENI in current_enis)
            {
                tmpENI.render();
            }
            // Bloom runs after the ENIs so it processes them; the conversation is drawn afterwards
            // and stays out of the bloom pass.
            cGameParams.bloom.Draw(elapsed);

            if (conversation != null)
            {
                conversation.render(elapsed);
            }
        }

        public override void loadXML(XmlElement nodo)
        {
            this.loadXmlCinematic(nodo);
            enis = new List<cENI>();
            current_enis = new List<cENI>();
            secuencia = new cTerrainSeq();
            cameras = new List<cCinematicCamera>();

            XmlNodeList lista = nodo.GetElementsByTagName("ENI");
            foreach (XmlElement iterator in lista)
            {
                cENI tmp = new cENI();
                tmp.loadXML(iterator);
                enis.Add(tmp);
            }

            lista = nodo.GetElementsByTagName("secuencia");
            secuencia.loadXML(((XmlElement)lista[0]));

            lista = nodo.GetElementsByTagName("camera");
            foreach (XmlElement iterator in lista)
            {
                cCinematicCamera tmp = new cCinematicCamera();
                tmp.loadXML(iterator);
                cameras.Add(tmp);
            }
            // First throws if the XML has no camera element.
            current_camera = cameras.First();
            cameras.RemoveAt(0);

            lista = nodo.GetElementsByTagName("conversation");
            foreach (XmlElement iterator in lista)
            {
                // Each match replaces the last, so only the final conversation element is kept;
                // explosions below work the same way.
                conversation = new cCinematicConversation();
                conversation.loadXML(iterator);
            }

            lista = nodo.GetElementsByTagName("explosiones_escena");
            foreach (XmlElement iterator in lista)
            {
                explosion = new cCinematicaExplosion();
                explosion.loadXML(iterator);
            }
        }
    }
}

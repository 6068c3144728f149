/*
 * Pools impact-spark effects with a live list and a free stack. update moves finished sparks onto
 * the stack. addChispaImpacto reuses a pooled spark through reset or builds a new one, and plays
 * the impact sound every time.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{
    class cChispaManager
    {
        /// <summary>
        /// Only NORMAL is defined, and this class does not use it.
        /// </summary>
        public enum ExplosionType
        {
            NORMAL
        }

        private List<cChispaImpacto> chispas;
        private Stack<cChispaImpacto> free_chispas;

        public cChispaManager()
        {
            chispas = new List<cChispaImpacto>();
            free_chispas = new Stack<cChispaImpacto>();
        }
        public void update(float elapsed)
        {
            for (int i = 0; i < chispas.Count; i++)
            {
                cChispaImpacto chispa = chispas[i];

                if (chispa.update(elapsed))
                {
                    free_chispas.Push(chispa);
                    // Stepping i back after RemoveAt keeps the element that moved into slot i from
                    // being skipped.
                    chispas.RemoveAt(i);
                    i--;
                }

            }
        }

        public void addChispaImpacto(Vector3 posicion, Vector3 direccionOrigen)
        {
            cChispaImpacto chispa;

            if (free_chispas.Count > 0)
            {
                chispa = free_chispas.Pop();
                chispa.reset(posicion, direccionOrigen);
            }
            else
            {
                chispa = new cChispaImpacto(posicion, direccionOrigen, cGameParams.particleManager.configuraciones.chispaImpacto);
            }
            chispas.Add(chispa);
            cGameParams.Sounds.PlaySound("impacto");
        }
        public void reset()
        {
            // i-- and i++ cancel out, so i stays 0 and the loop moves the head of the list until
            // the list is empty.
            for (int i = 0; i < chispas.Count; i--, i++)
            {
                free_chispas.Push(chispas[i]);
                chispas.RemoveAt(i);
            }
        }
    }
}

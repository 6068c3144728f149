/*
 * Keeps explosion objects in a pool instead of creating a new one each time. The add methods pop
 * an instance from the free stack when there is one, reset it at the new position with a fire
 * configuration, and otherwise build a new one; either way it joins the active list. update
 * advances each active explosion and sends finished ones back to the stack, and reset sends them
 * all back at once. Every add triggers a bloom flash, and all but the silent variant play a sound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using ProjectIsagoras.Source.ParticleSystem;

namespace ProjectIsagoras.Source.ParticleSystem.Gestores
{
    /// <summary>
    /// Clase para gestionar las explosiones
    /// </summary>
    class cExplosionManager
    {
        /// <summary>
        /// Explosiones activas y pila de explosiones libres para evitar explosiones instanciadas a lo loco
        /// </summary>
        List<cExplosion> explosiones;
        /// <summary>
        /// Holds finished explosions for reuse; within this class an instance moves between this
        /// stack and the active list and is never in both.
        /// </summary>
        Stack<cExplosion> free_explosiones;

        #region contructor
        public cExplosionManager() 
        {
            explosiones = new List<cExplosion>();
            free_explosiones = new Stack<cExplosion>();
        }
        #endregion contructor

        #region handle_update
        public void update(float elapsed)
        {
            for (int it = 0; it < explosiones.Count; it++)
            {
                cExplosion explosion = explosiones[it];
                // An update that returns true sends the explosion to the free stack. The it--
                // undoes the shift caused by RemoveAt: with three active and the first finished,
                // it goes back to 0 and next reads the former second.
                if (explosion.update(elapsed))
                {
                    free_explosiones.Push(explosion);
                    explosiones.RemoveAt(it);
                    it--;
                }
            }
        }
        #endregion handle_update
        #region adders
        /// <summary>
        /// Método para añadir una explosión simple
        /// </summary>
        /// <param name="posicion">Posición donde debe explotar</param>
        public void addExplosion(ref Vector3 posicion)
        {
            cExplosion explosion;
            if (free_explosiones.Count > 0)
            {
                explosion = free_explosiones.Pop();
                cParticleSystem fuego = cGameParams.particleManager.configuraciones.fuegoExplosion;
                // The fire configuration is copied into a local so it can be passed by ref; reset
                // gets only the position and fire, while smoke is set only when an explosion is
                // constructed.
                explosion.reset(ref posicion, ref fuego);
            }
            else
            {
                explosion = new cExplosion(posicion,cGameParams.particleManager.configuraciones.humoExplosion, cGameParams.particleManager.configuraciones.fuegoExplosion);
            }
            explosiones.Add(explosion);
            cGameParams.Sounds.PlaySound("explosion2");
            cGameParams.bloom.setEfectoFlash();
        }
        /// <summary>
        /// Método para añadir una explosión de mayor tamaño
        /// </summary>
        /// <param name="posicion">Posición del centro de la explosion</param>
        public void addBigExplosion(ref Vector3 posicion)
        {

            cExplosion explosion;
            if (free_explosiones.Count > 0)
            {
                explosion = free_explosiones.Pop();
                cParticleSystem fuego = cGameParams.particleManager.configuraciones.fuegoBigExplosion;
                // A pooled instance from a small explosion is reused here with the big fire
                // configuration.
                explosion.reset(ref posicion, ref fuego);
            }
            else
            {
                explosion = new cExplosion(posicion, cGameParams.particleManager.configuraciones.humoExplosion, cGameParams.particleManager.configuraciones.fuegoBigExplosion);
            }
            explosiones.Add(explosion);
            cGameParams.Sounds.PlaySound("Explosion");
            cGameParams.bloom.setEfectoFlash();
        }
        /// <summary>
        /// Explosion sin sonido
        /// </summary>
        /// <param name="posicion">Posición del centro de la explosion</param>
        public void addBigExplosionWithoutSound(ref Vector3 posicion)
        {

            // Same as addBigExplosion but with no sound; the flash still fires.
            cExplosion explosion;
            if (free_explosiones.Count > 0)
            {
                explosion = free_explosiones.Pop();
                cParticleSystem fuego = cGameParams.particleManager.configuraciones.fuegoBigExplosion;
                explosion.reset(ref posicion, ref fuego);
            }
            else
            {
                explosion = new cExplosion(posicion, cGameParams.particleManager.configuraciones.humoExplosion, cGameParams.particleManager.configuraciones.fuegoBigExplosion);
            }
            explosiones.Add(explosion);
            cGameParams.bloom.setEfectoFlash();
        }
        #endregion adders
        #region reset
        public void reset()
        {
            // Each pass removes index 0 and steps back, so the loop drains the whole list into the
            // stack without updating anything.
            for (int it = 0; it < explosiones.Count; it++)
            {
                free_explosiones.Push(explosiones[it]);
                explosiones.RemoveAt(it);
                it--;
            }
        }
        #endregion reset
    }
}

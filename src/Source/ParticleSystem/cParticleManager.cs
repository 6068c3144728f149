/*
 * Owns one instance of each of the ten particle system configurations and drives them as a group.
 * The constructor creates them, and load reads one shared particle Effect from content and hands
 * it to every system. update, render and reset then forward to each system in the same fixed
 * order. load must run before the systems are rendered, since it supplies their effect.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.ParticleSystem.Configuraciones;

namespace ProjectIsagoras.Source.ParticleSystem
{
    class cParticleManager
    {
        /// <summary>
        /// Public so callers can reach a specific system by name; ParticleSystems is a struct, but
        /// its fields are class references, so calling methods through configuraciones acts on the
        /// shared instances.
        /// </summary>
        public ParticleSystems configuraciones;
        /// <summary>
        /// The single effect shared by all ten systems, kept after load.
        /// </summary>
        Effect eff;

        public struct ParticleSystems
        {
            public cFuegoExplosionPS fuegoExplosion;
            public cHumoExplosionPS humoExplosion;
            public cNubePS nubes;
            public cKamePS kame;
            public cEnergyPS energy;
            public cProyectilPS proyectil;
            public cLaserPS laser;
            public cChispaImpactoPS chispaImpacto;
            public cEstelaMotor estelaMotor;
            public cFuegoBigExplosionPS fuegoBigExplosion;
        }

        public cParticleManager()
        {
            // The struct starts with every field null; each is filled below, and update, render or
            // reset would throw a NullReferenceException on any field left null.
            configuraciones = new ParticleSystems();

            configuraciones.fuegoExplosion = new cFuegoExplosionPS();
            configuraciones.humoExplosion = new cHumoExplosionPS();
            configuraciones.nubes = new cNubePS();
            configuraciones.kame = new cKamePS();
            configuraciones.energy = new cEnergyPS();
            configuraciones.proyectil = new cProyectilPS();
            configuraciones.laser = new cLaserPS();
            configuraciones.chispaImpacto = new cChispaImpactoPS();
            configuraciones.estelaMotor = new cEstelaMotor();
            configuraciones.fuegoBigExplosion = new cFuegoBigExplosionPS();
        }

        public void load()
        {
            // Loaded once here and passed to each system, so every system draws with the same
            // effect instance.
            eff = cGameParams.content.Load<Effect>("Content/Shaders/ParticleEffect");

            configuraciones.fuegoExplosion.LoadContent(eff);
            configuraciones.humoExplosion.LoadContent(eff);
            configuraciones.nubes.LoadContent(eff);
            configuraciones.kame.LoadContent(eff);
            configuraciones.energy.LoadContent(eff);
            configuraciones.proyectil.LoadContent(eff);
            configuraciones.laser.LoadContent(eff);
            configuraciones.chispaImpacto.LoadContent(eff);
            configuraciones.estelaMotor.LoadContent(eff);
            configuraciones.fuegoBigExplosion.LoadContent(eff);
        }

        public void update(float elapsed)
        {
            // Each system advances by the same elapsed seconds.
            configuraciones.fuegoExplosion.update(elapsed);
            configuraciones.humoExplosion.update(elapsed);
            configuraciones.nubes.update(elapsed);
            configuraciones.kame.update(elapsed);
           configuraciones.energy.update(elapsed);
            configuraciones.proyectil.update(elapsed);
            configuraciones.laser.update(elapsed);
            configuraciones.chispaImpacto.update(elapsed);
            configuraciones.estelaMotor.update(elapsed);
            configuraciones.fuegoBigExplosion.update(elapsed);

        }

        public void render()
        {
            // Systems are drawn one after another in this listed order; reordering these calls
            // changes which system is drawn last.
            configuraciones.fuegoExplosion.render();
            configuraciones.humoExplosion.render();
            configuraciones.nubes.render();
            configuraciones.kame.render();
            configuraciones.energy.render();
            configuraciones.proyectil.render();
            configuraciones.laser.render();
            configuraciones.chispaImpacto.render();
            configuraciones.estelaMotor.render();
            configuraciones.fuegoBigExplosion.render();
        }

        public  void reset()
        {
            // Forwards reset to all ten systems; a system added to the struct must also be added
            // here, in the constructor, and in load, update and render.
            configuraciones.fuegoExplosion.reset();
            configuraciones.humoExplosion.reset();
            configuraciones.nubes.reset();
            configuraciones.kame.reset();
            configuraciones.energy.reset();
            configuraciones.proyectil.reset();
            configuraciones.laser.reset();
            configuraciones.chispaImpacto.reset();
            configuraciones.estelaMotor.reset();
            configuraciones.fuegoBigExplosion.reset();
        }
    }
}

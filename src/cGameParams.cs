using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Mayas;
using ProjectIsagoras.Source.Boss;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source.ParticleSystem.Gestores;
using Microsoft.Xna.Framework.Media;
using ProjectIsagoras.Source.Terreno;
using ProjectIsagoras.Source.Cinematicas;
using ProjectIsagoras.Source.Escuadrones;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.Efectos.Bloom;
using ProjectIsagoras.Source.Data;
using ProjectIsagoras.Source.ENI;
using System.Globalization;
using ProjectIsagoras.Source.AtaquesEspeciales;
using ProjectIsagoras.Source.Armas;
using ProjectIsagoras.Source.Player;
using Microsoft.Xna.Framework.GamerServices;

namespace ProjectIsagoras
{
    /// <summary>
    /// Parámetros globales necesarios en diferentes puntos de la aplicación
    /// </summary>
    class cGameParams
    {
        /// <summary>
        /// Shared state set up elsewhere and read from everywhere; each field is null or zero until
        /// assigned.
        /// </summary>
        public static cGameManager gameManager;

        public static Matrix view;
        public static Matrix projection;
        public static cCamera camera;
      
        public static cMeshManager mManager;
        public static cScrolling escenario;
        public static cPlayer player1;// Nave 1
    
        public static cPlayer player2; //nave 2

        public static cSquadronManager squadrons;
        /// <summary>
        /// One shared generator, so every effect draws from the same sequence and none is re-seeded
        /// in the same tick.
        /// </summary>
        public static Random random = new Random(); // para generar números aleatorios(número de estrellas...etc.)
        public static GraphicsDeviceManager graphics; // para los gráficos
        public static cProyectiles disparos; 

        public static ContentManager content;
   
        //buttons
        public static Texture2D button_A;
        public static Texture2D button_B;
        public static Texture2D button_X;

        public static cConversations Conversaciones;
        public static cKame kame;

        public static cSoundManager Sounds;
        public static cMenu menu;

        public static cCurveManager curveManager;
        public static cGUI gui;
     
        public static SpriteBatch sb;

        public static cFonts fuentes;

        public static int width;
        public static int height;
        public static cCinematicasManager cinematicasManager;

        //Gestor de ataques del Boss -- (opcional)
        public static cBossManager bossManager;
        public static cParticleManager particleManager;
        public static cExplosionManager explosionManager;
        public static cChispaManager chispasImpactoManager;

        public static cENIManager eniManager;

        public static cColorArma colorArma;

        public static cEstado estado_juego; // Contiene 3 estados: introducción, partida (playing), final
        public static cEstadoPlaying estado_partida;
        public static cEstadoMenu estado_menu;
        public static BloomComponent bloom;

        public static cLight light;

        /// <summary>
        /// -1 means no level has been passed yet.
        /// </summary>
        public static int TOP_LEVEL = -1; // Si es mayor o igual a 0 es el último nivel superado

        // Administra el perfil del juego, guarda y recupera num mejores intentos y los toops por puntuación y el último nivel superado
        public static cStorageManager storage;
        public static cRepositoriDifficultData difficultData;

        /// <summary>
        /// Also picks the folder of squadron files loaded by level number.
        /// </summary>
        public static int iLevel; // Nivel en el que estamos I, II, III o IV

       /// <summary>
       /// Static para parsear los floats. 
       /// </summary>
        public static CultureInfo floatParser;
    }
}

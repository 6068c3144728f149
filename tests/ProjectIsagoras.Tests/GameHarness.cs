using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras;
using ProjectIsagoras.Source.Estados;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectIsagoras.Tests
{
    /// <summary>
    /// Starts Game1 as Program does, in the output folder, with saves in a new temporary folder,
    /// and drives it with the stand-in's input lines, one frame of 1/60 s per tick.
    /// </summary>
    static class GameHarness
    {
        public static Game1 Start(bool trial = true, string saveRoot = null)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            if (saveRoot == null)
            {
                saveRoot = Path.Combine(Path.GetTempPath(), "isagoras-" + Guid.NewGuid().ToString("N"));
            }
            Environment.SetEnvironmentVariable("XNA_SAVE_ROOT", saveRoot);
            Guide.SimulateTrialMode = trial;
            InputLines.Apply("");
            // The state of a game started before this one is still in the statics.
            cGameParams.estado_juego = null;
            Game1 game = new Game1();
            game.TickUntil(() => cGameParams.estado_juego != null && cGameParams.estado_juego.estado_actual == GameState.MENU, 600);
            return game;
        }

        /// <summary>The game at the main menu, player one on pad one.</summary>
        public static Game1 StartAtMainMenu(bool trial = true, string saveRoot = null)
        {
            Game1 game = Start(trial, saveRoot);
            game.Press("Start");
            game.TickUntil(() => cGameParams.estado_menu.estado_actual == MenuState.MAIN, 600);
            game.Ticks(30);
            return game;
        }

        /// <summary>
        /// From the main menu (a new game started at it when none is given): new game, easy or
        /// hard, two hands, and the level 1 loading screen once the level is loaded.
        /// </summary>
        public static Game1 LoadLevel1(Game1 game = null, bool hard = false)
        {
            game = game ?? StartAtMainMenu();
            game.Press("A");
            game.TickUntil(() => cGameParams.estado_menu.estado_actual == MenuState.SELECCION_DIFICULTAD, 600);
            game.Ticks(30);
            if (hard)
            {
                game.Hold("LeftThumbstickDown", 12);
            }
            game.Press("A");
            game.TickUntil(() => cGameParams.estado_menu.estado_actual == MenuState.SELECCION_CONTROL, 600);
            game.Ticks(30);
            game.Press("A");
            game.TickUntil(() => TextScreen.LastFrame.EndsWith("continue"), 600);
            return game;
        }

        public static void Ticks(this Game1 game, int n)
        {
            for (int i = 0; i < n; i++)
            {
                game.Tick();
            }
        }

        /// <summary>
        /// Ticks until done; past max frames it waits a little between frames, for the game's
        /// loader threads, up to 30 seconds.
        /// </summary>
        public static void TickUntil(this Game1 game, Func<bool> done, int max)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 0; !done() && clock.Elapsed.TotalSeconds < 30; i++)
            {
                game.Tick();
                if (i >= max)
                {
                    Thread.Sleep(2);
                }
            }
            Assert.True(done(), "state not reached");
        }

        /// <summary>Holds what the line says (a stick, say) for the frames given, then lets go.</summary>
        public static void Hold(this Game1 game, string line, int ticks)
        {
            InputLines.Apply(line);
            game.Ticks(ticks);
            InputLines.Apply("");
        }

        /// <summary>Holds what the line says for a few frames, lets go, and lets the game act on it.</summary>
        public static void Press(this Game1 game, string line, int after = 40)
        {
            game.Hold(line, 4);
            game.Ticks(after);
        }
    }
}

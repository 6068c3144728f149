/*
 * Checks that the ranking screen lists saved scores merged into the default ranking, highest
 * first, and that B returns to the main menu; Save writes each score through the game's storage,
 * then polls until it appears.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    public class ScoreTests
    {
        /// <summary>Saves through the game's storage and waits for its saving thread to write it.</summary>
        static void Save(string name, int score)
        {
            cGameParams.storage.save_score(name, score);
            Stopwatch clock = Stopwatch.StartNew();
            string[] names;
            int[] scores;
            do
            {
                Thread.Sleep(20);
                cGameParams.storage.get_score(out names, out scores);
            }
            while (Array.IndexOf(names, name) < 0 && clock.Elapsed.TotalSeconds < 10);
            Assert.Contains(name, names);
        }

        [Fact]
        public void RankingScreenListsTheSavedScoresBestFirstAndBGoesBack()
        {
            Game1 game = GameHarness.StartAtMainMenu();
            Save("Ana", 8500);
            Save("Bea", 12000);

            // Trial main menu: continue, new game, buy game, training, score; the cursor is on new game.
            game.Press("DPadDown", 5);
            game.Press("DPadDown", 5);
            game.Press("DPadDown", 5);
            game.Press("A");
            game.TickUntil(() => cGameParams.estado_menu.estado_actual == MenuState.SCORE, 600);
            game.Ticks(2);

            // Bea's 12000 tops Red Falcon's 10000 and Ana's 8500 falls between Nova's 9000 and
            // Blitz's 8000, so two default entries drop out and Unit-042 ends the list.
            Assert.StartsWith("1. Bea 12000 | 2. Red Falcon 10000 | 3. Nova 9000 | 4. Ana 8500 | 5. Blitz 8000 | ",
                TextScreen.LastFrame);
            Assert.EndsWith("9. Storm the Wild 4000 | 10. Unit-042 3000 | back", TextScreen.LastFrame);

            game.Press("B");
            Assert.Equal(MenuState.MAIN, cGameParams.estado_menu.estado_actual);
        }
    }
}

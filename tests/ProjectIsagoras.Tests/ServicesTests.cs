using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>Saved scores and level music, through the storage and audio stand-ins.</summary>
    public class ServicesTests
    {
        static string NewSaveRoot()
        {
            return Path.Combine(Path.GetTempPath(), "isagoras-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Waits for a score thread's save to show in the ranking.</summary>
        static void WaitForRankingWith(string name, out string[] names, out int[] scores)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(10);
                cGameParams.storage.get_score(out names, out scores);
            }
            while (Array.IndexOf(names, name) < 0 && clock.Elapsed.TotalSeconds < 10);
        }

        [Fact]
        public void ASavedScoreGoesAboveTheScoreItTiesAndPushesTheLastOut()
        {
            string root = NewSaveRoot();
            GameHarness.StartAtMainMenu(saveRoot: root);
            string[] names;
            int[] scores;

            // Ties Blitz's 8000 in the default ranking.
            cGameParams.storage.save_score("Bea", 8000);
            WaitForRankingWith("Bea", out names, out scores);

            Assert.Equal(new[] { "Red Falcon", "Nova", "Bea", "Blitz", "Orion", "Vortex", "Comet Queen", "Storm the Wild", "Unit-042", "Zephyr" }, names);
            Assert.Equal(new[] { 10000, 9000, 8000, 8000, 7000, 6000, 5000, 4000, 3000, 2000 }, scores);
            Assert.True(File.Exists(Path.Combine(root, "Isagoras", "GameData.sav")));
        }

        [Fact]
        public void ScoresReadWhileASaveRewritesTheFileAreTheSavedOnes()
        {
            GameHarness.StartAtMainMenu(saveRoot: NewSaveRoot());
            string[] names;
            int[] scores;
            cGameParams.storage.save_score("Bea", 8000);
            WaitForRankingWith("Bea", out names, out scores);

            // Each save of the top level rewrites the whole file on its own thread.
            for (int i = 0; i < 200; i++)
            {
                cGameParams.storage.save_top_level(1);
                cGameParams.storage.get_score(out names, out scores);
                Assert.Contains("Bea", names);
            }
            // The last save threads finish before the next test points the saves elsewhere.
            Thread.Sleep(1000);
        }

        [Fact]
        public void WithoutAProfileOnPlayerOnesPadNoScoreIsSaved()
        {
            string root = NewSaveRoot();
            Game1 game = GameHarness.Start(saveRoot: root);
            game.Press("2:Start");
            game.TickUntil(() => cGameParams.estado_menu.estado_actual == MenuState.MAIN, 600);

            cGameParams.storage.save_score("Ana", 8500);
            Thread.Sleep(300);

            string[] names;
            int[] scores;
            cGameParams.storage.get_score(out names, out scores);
            Assert.DoesNotContain("Ana", names);
            Assert.False(File.Exists(Path.Combine(root, "Isagoras", "GameData.sav")));
        }

        static Cue LevelSong()
        {
            FieldInfo field = typeof(cSoundManager).GetField("currentLevelSong", BindingFlags.NonPublic | BindingFlags.Instance);
            return (Cue)field.GetValue(cGameParams.Sounds);
        }

        [Fact]
        public void LevelMusicMovesFromItsIntroToItsBodyWhenTheIntroEnds()
        {
            Game1 game = GameHarness.LoadLevel1();
            game.Press("A", 1);
            Assert.Equal(GameState.PLAYING, cGameParams.estado_juego.estado_actual);
            // game.xml: level 1 plays intro_level_1, then level_1 (Sound Bank.xsb: the intro lasts 4 s).
            Assert.Equal("intro_level_1", LevelSong().Name);

            // About ten frames a second, so the level does not run far while the intro plays.
            Stopwatch clock = Stopwatch.StartNew();
            while (LevelSong().Name == "intro_level_1" && clock.Elapsed.TotalSeconds < 15)
            {
                Thread.Sleep(100);
                game.Tick();
            }

            Assert.Equal("level_1", LevelSong().Name);
            Assert.True(LevelSong().IsPlaying);
            Assert.InRange(clock.Elapsed.TotalSeconds, 3.5, 6);
        }
    }
}

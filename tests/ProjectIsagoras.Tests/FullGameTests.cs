/*
 * Drives the full game through Game1, frame by frame, with pad lines from GameHarness, and checks
 * saved progress and ranking, training, exit and the purchase. Every test starts Game1 with saves
 * in a temporary folder. The helpers chain in play order: Choose picks a main-menu entry,
 * DifficultyAndControl passes the two setup screens, StartLevel leaves the loading screen,
 * PlayToTheBoss plays until the boss appears, and DestroyBoss and EndOfLevel finish the level.
 * Game state is read directly from the statics in cGameParams. Saves are checked by reading the
 * file itself: eleven length-prefixed strings, ten name@score ranking entries followed by a
 * LastAct@ entry for the top level.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>
    /// The full game (Guide.SimulateTrialMode = false, as a purchase leaves it): levels 1 to 5,
    /// saved progress and scores, training, exit and the purchase, through Game1 fed pad lines.
    /// </summary>
    public class FullGameTests
    {
        /// <summary>
        /// The main menu's text as TextScreen shows it outside the trial: six entries, with no buy
        /// game.
        /// </summary>
        const string FullEntries = "continue | new game | training | score | credits | exit";

        /// <summary>
        /// These read the statics on every access, so they follow whichever Game1 was started last.
        /// </summary>
        static GameState Game { get { return cGameParams.estado_juego.estado_actual; } }
        static MenuState Menu { get { return cGameParams.estado_menu.estado_actual; } }
        static PlayState Play { get { return cGameParams.estado_partida.estado_actual; } }

        static string NewSaveRoot()
        {
            // A new GUID on every call keeps each test's saves apart from the others.
            return Path.Combine(Path.GetTempPath(), "isagoras-" + Guid.NewGuid().ToString("N"));
        }

        static string SaveFile(string saveRoot)
        {
            // StorageContainer places a title's folder at the save root joined with the title. So
            // this is where GameData.sav lands for the title Isagoras.
            return Path.Combine(saveRoot, "Isagoras", "GameData.sav");
        }

        /// <summary>
        /// A save left by an earlier session, in cStorageManager's format: a ranking of ten low
        /// scores (10 down to 1, so any score above 0 enters it) and nothing cleared.
        /// </summary>
        static string SaveRootWithLowRanking()
        {
            string saveRoot = NewSaveRoot();
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile(saveRoot)));
            using (BinaryWriter writer = new BinaryWriter(File.Create(SaveFile(saveRoot))))
            {
                // BinaryWriter writes each string with a length prefix, the form that WaitForSave
                // reads back with ReadString. Scores run from 10 down to 1, highest first.
                for (int i = 10; i >= 1; i--)
                {
                    writer.Write("Cadet@" + i);
                }
                // The eleventh string, with -1 meaning no level cleared. After the first level the
                // tests expect LastAct@0, and after the fifth LastAct@4.
                writer.Write("LastAct@-1");
            }
            return saveRoot;
        }

        /// <summary>The save file's entries, waiting for the game's saving threads up to 10 s until done holds.</summary>
        static string[] WaitForSave(string saveRoot, Func<string[], bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            string[] data = null;
            // Polls every 20 ms for up to 10 s, so the test waits out the game's saving threads
            // instead of reading only once.
            while (clock.Elapsed.TotalSeconds < 10)
            {
                try
                {
                    // A missing file, a file locked by its writer or one cut short each throws an
                    // IOException subclass such as FileNotFoundException or EndOfStreamException.
                    // The empty catch turns each of these into another try.
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(SaveFile(saveRoot))))
                    {
                        // Exactly eleven strings are read: ten ranking entries, then the LastAct
                        // entry at index 10.
                        data = new string[11];
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i] = reader.ReadString();
                        }
                    }
                    if (done(data))
                    {
                        return data;
                    }
                }
                catch (IOException)
                {
                }
                Thread.Sleep(20);
            }
            Assert.Fail("save not written: " + (data == null ? "no file" : string.Join(", ", data)));
            return null;
        }

        /// <summary>True when the game's ranking (cStorageManager.get_score) holds name with score.</summary>
        static bool Ranked(string name, int score)
        {
            string[] names;
            int[] scores;
            // get_score fills parallel name and score arrays, so a match needs both values at the
            // same index.
            cGameParams.storage.get_score(out names, out scores);
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == name && scores[i] == score)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// At the main menu, puts the cursor on the first active entry, moves it down to the entry
        /// given (full game: 1 new game, 2 training, 3 score, 4 credits, 5 exit; the trial has buy
        /// game at 2) and chooses it with A on player one's pad.
        /// </summary>
        static void Choose(Game1 game, int entry, string pad = "", int after = 40)
        {
            // Six separate steps up, each held four frames followed by one idle frame, bring the
            // cursor to the top from any of the menu's entries, at most seven.
            for (int i = 0; i < 6; i++)
            {
                game.Press(pad + "DPadUp", 1);
            }
            // Entry 1 is the first active entry. On a fresh full game, Choose(game, 3) skips
            // continue and takes two steps down from new game to reach score.
            for (int i = 1; i < entry; i++)
            {
                game.Press(pad + "DPadDown", 1);
            }
            // With after = 0 the caller waits on a state itself with TickUntil.
            game.Press(pad + "A", after);
        }

        /// <summary>Difficulty and control screens with A (normal, two hands), then the level's loading screen.</summary>
        static void DifficultyAndControl(Game1 game, string pad = "")
        {
            game.TickUntil(() => Menu == MenuState.SELECCION_DIFICULTAD, 600);
            game.Ticks(30);
            game.Press(pad + "A");
            game.TickUntil(() => Menu == MenuState.SELECCION_CONTROL, 600);
            game.Ticks(30);
            game.Press(pad + "A");
            // LOADING is checked right after the 40 frames that follow A on the control screen.
            Assert.Equal(GameState.LOADING, Game);
        }

        /// <summary>Waits for the loading screen of level n to offer "continue", and starts the level.</summary>
        static void StartLevel(Game1 game, int n, string pad = "")
        {
            // The loading screen's last entry becomes continue once the level is loaded, and its
            // frame names the level between bars.
            game.TickUntil(() => TextScreen.LastFrame.EndsWith("continue"), 600);
            Assert.Contains("| Level " + n + " |", TextScreen.LastFrame);
            game.Press(pad + "A", 2);
            Assert.Equal(GameState.PLAYING, Game);
        }

        /// <summary>Plays on until the level's boss comes in, skipping skippable cinematics with A.</summary>
        static void PlayToTheBoss(Game1 game, string pad = "")
        {
            // Runs at most 8000 frames. A is held only while a cinematic runs, on the pad given by
            // pad, so the right player skips it.
            for (int i = 0; i < 8000 && !cGameParams.bossManager.apareciendo; i++)
            {
                InputLines.Apply(Play == PlayState.CINEMATIC ? pad + "A" : "");
                game.Tick();
            }
            // Releasing all input keeps a held A from carrying over into the boss fight.
            InputLines.Apply("");
            Assert.True(cGameParams.bossManager.apareciendo, "the boss did not come");
        }

        /// <summary>
        /// After the boss's alarm, destroys its weak spots through the beam's hit path,
        /// cBossManager.collisionDisparoNoDestructivo as cKame calls it, one beam a frame covering
        /// the whole boss: the first beamsForPlayer2 beams are player two's, the rest player one's.
        /// Returns at END_LEVEL.
        /// </summary>
        static void DestroyBoss(Game1 game, int beamsForPlayer2 = 0)
        {
            game.TickUntil(() => !cGameParams.bossManager.apareciendo, 600);
            // A box 200000 wide on every axis, centred on the origin, so each beam covers the
            // whole boss.
            BoundingBox beam = new BoundingBox(new Vector3(-100000), new Vector3(100000));
            Vector3? impacto;
            for (int i = 0; i < 600 && Play != PlayState.END_LEVEL; i++)
            {
                // With beamsForPlayer2 = 20, frames 0 to 19 credit player two and later frames
                // credit player one. The loop stops at END_LEVEL or after 600 frames.
                cGameParams.bossManager.collisionDisparoNoDestructivo(1, i < beamsForPlayer2 ? 2 : 1, ref beam, out impacto);
                game.Tick();
            }
            Assert.Equal(PlayState.END_LEVEL, Play);
        }

        /// <summary>From END_LEVEL, ticks until the level's end is dealt with (cGameManager.nextLevel).</summary>
        static void EndOfLevel(Game1 game)
        {
            game.TickUntil(() => Game != GameState.PLAYING, 1200);
        }

        [Fact]
        public void FinishingALevelSavesTheTopLevelAndBothScoresAndLoadsTheNext()
        {
            string saveRoot = SaveRootWithLowRanking();
            Game1 game = GameHarness.StartAtMainMenu(false, saveRoot);
            Choose(game, 1);
            DifficultyAndControl(game);
            StartLevel(game, 1);
            PlayToTheBoss(game);
            game.Press("2:Start", 2);
            game.Press("2:A", 2);
            // Start and then A on pad two bring player two in, so that its beams can score.
            Assert.NotEqual(PlayerState.INACTIVO, cGameParams.player2.player_state);
            DestroyBoss(game, 20);
            EndOfLevel(game);

            Assert.Equal(GameState.LOADING, Game);
            // iLevel counts from 0, so 1 is the second level. TOP_LEVEL 0 records that the first
            // level is cleared.
            Assert.Equal(1, cGameParams.iLevel);
            Assert.Equal(0, cGameParams.TOP_LEVEL);
            string p1 = cGameParams.player1.name, p2 = cGameParams.player2.name;
            int score1 = cGameParams.player1.Puntos, score2 = cGameParams.player2.Puntos;
            Assert.True(score1 > 0 && score2 > 0);
            // Waits for LastAct@0 and both players' name@score entries. With a ranking running
            // from 10 down to 1, any positive score enters it.
            WaitForSave(saveRoot, data =>
                data[10] == "LastAct@0" && Array.IndexOf(data, p1 + "@" + score1) >= 0 && Array.IndexOf(data, p2 + "@" + score2) >= 0);
            Assert.True(Ranked(p1, score1));
            Assert.True(Ranked(p2, score2));

            // Level 2's scenario, loaded anew, scrolls from its start.
            StartLevel(game, 2);
            Assert.Equal(PlayState.NORMAL, Play);
            // A scroll position under 5 shows the level starts from its beginning rather than from
            // where level 1 ended.
            Assert.True(cGameParams.escenario.getScrollPos() < 5);
        }

        [Fact]
        public void FinishingLevelFiveSavesTheScoresAndShowsTheCredits()
        {
            string saveRoot = SaveRootWithLowRanking();
            Game1 game = GameHarness.StartAtMainMenu(false, saveRoot);
            Choose(game, 1);
            DifficultyAndControl(game);
            for (int level = 1; level <= 5; level++)
            {
                StartLevel(game, level);
                PlayToTheBoss(game);
                DestroyBoss(game);
                EndOfLevel(game);
                Assert.Equal(level < 5 ? GameState.LOADING : GameState.MENU, Game);
            }

            Assert.Equal(MenuState.CREDITOS, Menu);
            Assert.Equal(0, cGameParams.iLevel);
            // The level index is back at 0, and the top level is 4, the fifth level counted from
            // 0.
            Assert.Equal(4, cGameParams.TOP_LEVEL);
            string p1 = cGameParams.player1.name;
            int score = cGameParams.player1.Puntos;
            WaitForSave(saveRoot, data => data[10] == "LastAct@4" && Array.IndexOf(data, p1 + "@" + score) >= 0);
            Assert.True(Ranked(p1, score));
            game.TickUntil(() => TextScreen.LastFrame.StartsWith("Project Lead"), 120);
        }

        [Fact]
        public void ASavedScoreHoldsItsPlaceInTheRankingAfterANewStart()
        {
            // No save exists yet, so the ranking starts from the game's own list of names.
            string saveRoot = NewSaveRoot();
            GameHarness.StartAtMainMenu(false, saveRoot);
            cGameParams.storage.save_score("Ana", 8500);
            // 8500 ranks third, behind 10000 and 9000, so it is the file's third string.
            WaitForSave(saveRoot, data => data[2] == "Ana@8500");

            // A second Game1 on the same save root must read the ranking back from the file.
            Game1 game = GameHarness.StartAtMainMenu(false, saveRoot);
            Assert.True(Ranked("Ana", 8500));
            Choose(game, 3);
            Assert.Equal(MenuState.SCORE, Menu);
            game.Ticks(2);
            // Ana sits between 9000 and 8000, and the list still holds ten entries before back.
            Assert.Equal("1. Red Falcon 10000 | 2. Nova 9000 | 3. Ana 8500 | 4. Blitz 8000 | 5. Orion 7000 | 6. Vortex 6000 | "
                + "7. Comet Queen 5000 | 8. Storm the Wild 4000 | 9. Unit-042 3000 | 10. Zephyr 2000 | back", TextScreen.LastFrame);
        }

        [Fact]
        public void TrainingListsTheUnlockedLevelsAndPlaysTheChosenOneBackToTheMainMenu()
        {
            string saveRoot = SaveRootWithLowRanking();
            Game1 game = GameHarness.StartAtMainMenu(false, saveRoot);
            Assert.Equal(FullEntries, TextScreen.LastFrame);

            // Nothing cleared yet: every level is locked, and A chooses none.
            Choose(game, 2);
            Assert.Equal(MenuState.SELECCION_NIVEL, Menu);
            // Locked levels show no name. After levels are cleared, only the unlocked ones get
            // names.
            Assert.StartsWith("level 1 | level 2 | level 3 | level 4 | level 5 | play | back", TextScreen.LastFrame);
            // A held with 60 frames after it leaves the menu unchanged, since no level is unlocked
            // yet.
            game.Press("A", 60);
            Assert.Equal(MenuState.SELECCION_NIVEL, Menu);
            game.Press("B");
            Assert.Equal(MenuState.MAIN, Menu);

            // Levels 1 and 2 cleared: the stick goes no further down than level 2.
            cGameParams.storage.save_top_level(1);
            // LastAct@1 means the first two levels are cleared.
            WaitForSave(saveRoot, data => data[10] == "LastAct@1");
            // The file's bytes at this point, used later to show that a finished training level
            // writes nothing.
            byte[] before = File.ReadAllBytes(SaveFile(saveRoot));
            Choose(game, 2);
            Assert.StartsWith("level 1 Mother Earth | level 2 Save Mars | level 3 | level 4 | level 5 | play | back", TextScreen.LastFrame);
            // Four steps of 12 frames, with one idle frame between them, would reach level 5 if
            // every level were open. Here the cursor stops at level 2, which A picks, giving
            // iLevel 1.
            for (int i = 0; i < 4; i++)
            {
                InputLines.Apply("LeftThumbstickDown");
                game.Ticks(12);
                InputLines.Apply("");
                game.Ticks(1);
            }
            game.Press("A");
            DifficultyAndControl(game);
            Assert.Equal(1, cGameParams.iLevel);
            StartLevel(game, 2);
            PlayToTheBoss(game);
            DestroyBoss(game);
            EndOfLevel(game);

            // A finished training level returns to an unpaused main menu instead of loading the
            // next level, and the top level stays at 1.
            Assert.Equal(GameState.MENU, Game);
            Assert.Equal(MenuState.MAIN, Menu);
            Assert.False(cGameParams.estado_menu.pausa);
            Assert.Equal(1, cGameParams.TOP_LEVEL);
            // 30 frames and 200 ms give any saving thread time to write before the bytes are
            // compared.
            game.Ticks(30);
            Thread.Sleep(200);
            Assert.Equal(before, File.ReadAllBytes(SaveFile(saveRoot)));
        }

        [Fact]
        public void ExitInTheFullGameEndsTheProgramAtOnce()
        {
            Game1 game = GameHarness.StartAtMainMenu(false);
            // With after = 0, the next line polls for EXIT itself.
            Choose(game, 5, "", 0);
            game.TickUntil(() => Game == GameState.EXIT, 60);

            // Game.Run returns at once only when Exit() was called; the input reader it starts gets no lines.
            Console.SetIn(TextReader.Null);
            Thread run = new Thread(game.Run);
            run.Start();
            // Waits 2 s. If Run is still going, Exit and a second Join end the thread before the
            // assertion fails.
            bool ended = run.Join(2000);
            if (!ended)
            {
                game.Exit();
                run.Join();
            }
            Assert.True(ended, "Game1 did not call Exit()");
        }

        [Fact]
        public void BuyingClosesTheTrialAndRebuildsTheMainMenuWithoutBuy()
        {
            Game1 game = GameHarness.StartAtMainMenu(true);
            // The trial menu has buy game at entry 2, so Choose(game, 2) picks it.
            Assert.Equal("continue | new game | buy game | training | score | credits | exit", TextScreen.LastFrame);
            Choose(game, 2, "", 0);
            // Setting SimulateTrialMode to false while the Guide is open is the purchase that the
            // Guide waits for.
            game.TickUntil(() => Guide.IsVisible, 60);
            Guide.SimulateTrialMode = false;
            game.TickUntil(() => !Guide.IsVisible, 10);
            // 40 more frames let the main menu be rebuilt before its text is checked.
            game.Ticks(40);

            Assert.False(cGameParams.menu.isDemo);
            Assert.Equal(GameState.MENU, Game);
            Assert.Equal(MenuState.MAIN, Menu);
            Assert.Equal(FullEntries, TextScreen.LastFrame);
        }

        [Fact]
        public void WithNoProfileOnPlayerOnesPadNothingIsSavedAndTheWarningShowsOnce()
        {
            string saveRoot = NewSaveRoot();
            // Uses Start, not StartAtMainMenu, so the game is left at its first screen for pad two
            // to press Start there.
            Game1 game = GameHarness.Start(false, saveRoot);
            int topLevel;
            TextWriter old = Console.Out;
            StringWriter printed = new StringWriter();
            // The Guide's messages go to the console, so output is captured in order to count
            // them.
            Console.SetOut(printed);
            try
            {
                // Start on pad two makes pad two the pad of player one, as the next assertion
                // checks.
                game.Press("2:Start");
                game.TickUntil(() => Menu == MenuState.MAIN, 600);
                game.Ticks(30);
                Assert.Equal(PlayerIndex.Two, cGameParams.player1.player_index);
                // Kept to show later that the cleared level is not recorded.
                topLevel = cGameParams.TOP_LEVEL;
                Choose(game, 1, "2:");
                DifficultyAndControl(game, "2:");
                StartLevel(game, 1, "2:");
                PlayToTheBoss(game, "2:");
                // The beams credit player one, who plays on pad two here.
                DestroyBoss(game);
                EndOfLevel(game);
                Assert.Equal(GameState.LOADING, Game);

                // Back at the main menu, paused in level 2.
                StartLevel(game, 2, "2:");
                game.Press("Key:Escape", 60);
                Assert.Equal(MenuState.MAIN, Menu);
            }
            finally
            {
                Console.SetOut(old);
            }

            string output = printed.ToString();
            // Splitting on the message gives one more part than the number of times it appears.
            int shown = output.Split("[Guide] Message box (Two): Signed profile required").Length - 1;
            Assert.Equal(1, shown);
            Assert.True(cGameParams.player1.Puntos > 0);
            // Points were earned, yet the top level is unchanged.
            Assert.Equal(topLevel, cGameParams.TOP_LEVEL);
            // Waits 200 ms for any late saving thread before checking that no save file was made.
            Thread.Sleep(200);
            Assert.False(File.Exists(SaveFile(saveRoot)));
        }
    }
}

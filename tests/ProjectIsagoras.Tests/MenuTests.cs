/*
 * Drives the menus through Game1 in simulated trial mode with pad input, checking estado_juego,
 * estado_menu and the text TextScreen kept of the last frame. Choose reaches a main-menu entry by
 * pushing the cursor to the top and then counting down, so entry numbers follow TrialEntries
 * without "continue". Hold turns a stick hold into a single menu step. GuideOutput captures what
 * the Guide prints to the console.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>The menu jobs, through Game1 in the trial, fed pad lines.</summary>
    public class MenuTests
    {
        /// <summary>
        /// The main menu as TextScreen renders it in trial mode. Several tests compare whole frames
        /// with it, so any change of wording or order fails them.
        /// </summary>
        const string TrialEntries = "continue | new game | buy game | training | score | credits | exit";

        static GameState Game { get { return cGameParams.estado_juego.estado_actual; } }
        static MenuState Menu { get { return cGameParams.estado_menu.estado_actual; } }

        /// <summary>Holds a stick line long enough for one step of the menus' 0.15 s repeat.</summary>
        static void Hold(Game1 game, string line)
        {
            // 12 ticks are 0.192 s, past one 0.15 s repeat but short of a second at 0.30 s, so one
            // step is taken.
            game.Hold(line, 12);
            game.Ticks(1);
        }

        /// <summary>
        /// At the main menu (started if game is null), puts the cursor on the first active entry, moves it
        /// down to the trial entry given (1 new game ... 6 exit) and chooses it with A.
        /// </summary>
        static Game1 Choose(int entry, Game1 game = null, int after = 40)
        {
            // A null game starts a fresh one at the main menu; a game that is passed in is reused.
            game = game ?? GameHarness.StartAtMainMenu();
            // Six presses cover the distance from exit, the last entry, up to new game.
            for (int i = 0; i < 6; i++)
            {
                game.Press("DPadUp", 1);
            }
            // entry - 1 presses down, for example four for entry 5, credits.
            for (int i = 1; i < entry; i++)
            {
                game.Press("DPadDown", 1);
            }
            // after is the number of ticks run after A. The buy test passes 0 so it can watch the
            // Guide from the first frame.
            game.Press("A", after);
            return game;
        }

        /// <summary>What the Guide printed on standard output while act ran.</summary>
        static string GuideOutput(Action act)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                act();
            }
            finally
            {
                // Console.Out is restored even if act throws, so output from later tests is not
                // captured here.
                Console.SetOut(old);
            }
            return output.ToString();
        }

        [Fact]
        public void StartUpShowsTheLogoForTwoSecondsThenPressStart()
        {
            // Running from the build folder lets the content load. The fresh temp folder in
            // XNA_SAVE_ROOT keeps saved data from reaching other runs.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Environment.SetEnvironmentVariable("XNA_SAVE_ROOT", Path.Combine(Path.GetTempPath(), "isagoras-" + Guid.NewGuid().ToString("N")));
            // Trial mode gives the trial menu entries that the other tests expect.
            Guide.SimulateTrialMode = true;
            InputLines.Apply("");
            Game1 game = new Game1();
            // Still INTRO after 100 ticks (1.6 s), inside the logo's two seconds.
            game.Ticks(100);
            Assert.Equal(GameState.INTRO, Game);
            game.TickUntil(() => Game == GameState.MENU, 600);
            Assert.Equal(MenuState.START_TO_PLAY, Menu);
            // Two ticks let the press-start screen be drawn before the frame is read.
            game.Ticks(2);
            Assert.Contains("press start", TextScreen.LastFrame);
        }

        [Fact]
        public void StartOnAPadMakesItPlayerOnesAndOpensTheMainMenu()
        {
            foreach (string pad in new[] { "", "2:" })
            {
                Game1 game = GameHarness.Start();
                game.Press(pad + "Start");
                game.TickUntil(() => Menu == MenuState.MAIN, 600);
                // The pad that presses Start becomes player one's, whichever pad it is.
                Assert.Equal(pad == "" ? PlayerIndex.One : PlayerIndex.Two, cGameParams.player1.player_index);
                game.Ticks(2);
                Assert.Contains(TrialEntries, TextScreen.LastFrame);
            }
        }

        [Fact]
        public void MainMenuMovesWithStickAndDPadAndChoosesWithA()
        {
            Game1 game = GameHarness.StartAtMainMenu();
            // The cursor starts on new game.
            Assert.Equal(TrialEntries, TextScreen.LastFrame);
            Hold(game, "LeftThumbstickDown");             // buy game
            for (int i = 0; i < 4; i++)
            {
                game.Press("DPadDown", 1);                 // exit
            }
            game.Press("DPadUp", 1);                       // credits
            Hold(game, "LeftThumbstickUp");               // score
            game.Press("A");
            Assert.Equal(MenuState.SCORE, Menu);
        }

        [Fact]
        public void NewGameTakesDifficultyAndControlsToTheLevelOneLoadingScreen()
        {
            Game1 game = Choose(1);
            Assert.Equal(MenuState.SELECCION_DIFICULTAD, Menu);
            // One step down from the first option picks HARD. The same step on the next screen
            // picks one-hand control.
            Hold(game, "LeftThumbstickDown");
            game.Press("A");
            Assert.Equal(DificultadType.HARD, cGameParams.estado_partida.dificultad);
            Assert.Equal(MenuState.SELECCION_CONTROL, Menu);
            Hold(game, "LeftThumbstickDown");
            game.Press("A");
            Assert.Equal(TipoControl.ONE_HAND, cGameParams.player1.tipo_control);
            Assert.Equal(GameState.LOADING, Game);
            // The loading screen shows "continue" once loading is done.
            game.TickUntil(() => TextScreen.LastFrame.EndsWith("continue"), 600);
            Assert.Equal("The enemy fleet has reached the coast. / Defend the planet. | Level 1 | Mother | Earth | continue",
                TextScreen.LastFrame);
        }

        [Fact]
        public void BOnTheDifficultyScreenGoesBackWithoutStartingAGame()
        {
            Game1 game = Choose(1);
            Assert.Equal(MenuState.SELECCION_DIFICULTAD, Menu);
            // B returns from the difficulty screen, and the 60 ticks let the main menu be redrawn.
            game.Press("B", 60);
            Assert.Equal(MenuState.MAIN, Menu);
            Assert.Equal(GameState.MENU, Game);
            Assert.Equal(TrialEntries, TextScreen.LastFrame);
        }

        [Fact]
        public void CreditsTurnTheirSixPagesEveryTenSecondsAndBGoesBack()
        {
            string[] firstLines = { "Project Lead", "Pere Vidal Roca", "Jordi Puig", "Luis Moreno", "David Reyes Lago", "Thanks for playing" };
            Game1 game = Choose(5);
            Assert.Equal(MenuState.CREDITOS, Menu);
            // The first page has up to 60 ticks to appear after the menu opens.
            game.TickUntil(() => TextScreen.LastFrame.StartsWith(firstLines[0]), 60);
            for (int page = 1; page <= firstLines.Length; page++)
            {
                // 590 ticks (9.44 s) must still show the page. The next one must follow within 60
                // more, bracketing the 10 s turn. page % 6 wraps the sixth page back to the first.
                game.Ticks(590);
                Assert.StartsWith(firstLines[page - 1], TextScreen.LastFrame);
                game.TickUntil(() => TextScreen.LastFrame.StartsWith(firstLines[page % firstLines.Length]), 60);
            }
            game.Press("B");
            Assert.Equal(MenuState.MAIN, Menu);
        }

        [Fact]
        public void ExitInTheTrialOffersBackBuyAndQuit()
        {
            Game1 game = Choose(6);
            Assert.Equal(MenuState.EXIT, Menu);
            game.Press("B");
            Assert.Equal(MenuState.MAIN, Menu);
            // Choose reuses the running game, so the exit screen is reached a second time from the
            // menu.
            Choose(6, game);
            Assert.Equal(MenuState.EXIT, Menu);
            // X opens the marketplace through the Guide, which prints its line, and leaves the
            // exit screen and game state unchanged.
            Assert.Contains("[Guide] Marketplace (One)", GuideOutput(() => game.Press("X")));
            Assert.Equal(MenuState.EXIT, Menu);
            Assert.Equal(GameState.MENU, Game);
            game.Press("A");
            Assert.Equal(GameState.EXIT, Game);
        }

        [Fact]
        public void BuyInTheTrialShowsTheMarketplaceAndBuysNothing()
        {
            Game1 game = Choose(2, null, 0);
            bool shown = false;
            string printed = GuideOutput(() =>
            {
                // The marketplace is opened by a tick, so ticking stops on the first frame where
                // the Guide is visible, with at most 60 tries.
                for (int i = 0; i < 60 && !shown; i++)
                {
                    game.Tick();
                    shown = Guide.IsVisible;
                }
            });
            game.Ticks(1);
            // One more update must close the Guide again.
            bool closed = !Guide.IsVisible;
            game.Ticks(40);
            Assert.Contains("[Guide] Marketplace (One)", printed);
            Assert.True(Guide.IsTrialMode);
            // Nothing was bought: the game is still in trial mode and the menu still reports
            // isDemo.
            Assert.True(cGameParams.menu.isDemo);
            Assert.Equal(MenuState.MAIN, Menu);
            Assert.Equal(TrialEntries, TextScreen.LastFrame);
            Assert.True(shown, "the Guide was not visible after the frame that showed the marketplace");
            Assert.True(closed, "the Guide was not closed at the next update");
        }
    }
}

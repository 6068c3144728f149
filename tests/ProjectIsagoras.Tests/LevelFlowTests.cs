using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ProjectIsagoras.Source.Boss;
using ProjectIsagoras.Source.Cinematicas;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>
    /// Level 1 played through Game1 in the trial, one frame a tick: pause, an unplugged pad,
    /// cinematics, the boss and the end of the level, and the music.
    /// </summary>
    public class LevelFlowTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static GameState Game { get { return cGameParams.estado_juego.estado_actual; } }
        static MenuState Menu { get { return cGameParams.estado_menu.estado_actual; } }
        static PlayState Play { get { return cGameParams.estado_partida.estado_actual; } }
        static float Scroll { get { return cGameParams.escenario.getScrollPos(); } }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, Private).GetValue(owner);
        }

        /// <summary>New game, easy, two hands, and A on the loading screen: level 1 with player one flown in.</summary>
        static Game1 StartLevel1(Game1 game = null)
        {
            game = GameHarness.LoadLevel1(game);
            game.Press("A", 1);
            Assert.Equal(GameState.PLAYING, Game);
            game.TickUntil(() => cGameParams.player1.player_state == PlayerState.NORMAL
                || cGameParams.player1.player_state == PlayerState.INVULNERABLE, 600);
            return game;
        }

        /// <summary>Plays on until the boss arrives, skipping the video cinematic at 700 with A.</summary>
        static void PlayToTheBoss(Game1 game)
        {
            for (int i = 0; i < 5000 && !cGameParams.bossManager.apareciendo; i++)
            {
                if (Play == PlayState.CINEMATIC && Scroll >= 700)
                {
                    game.Press("A", 1);
                }
                else
                {
                    game.Tick();
                }
                Assert.NotEqual(PlayState.GAME_OVER, Play);
            }
            Assert.True(cGameParams.bossManager.apareciendo, "the boss did not arrive");
            Assert.InRange(Scroll, 1200, 1201);
        }

        /// <summary>The weak spots of the boss on screen, by component.</summary>
        static List<cWeakness> WeakSpots(string component)
        {
            object boss = Field(cGameParams.bossManager, "currentBoss");
            List<cBossComponente> parts = (List<cBossComponente>)Field(boss, "componentes");
            return parts.Single(p => p.componenteName == component).weaknesses;
        }

        /// <summary>A player's shot landing on a weak spot, as cProyectiles hands it to the boss manager.</summary>
        static bool Shoot(cWeakness spot, int power, int player)
        {
            BoundingSphere shot = new BoundingSphere(spot.sphere.Center, 20);
            return cGameParams.bossManager.collisionDisparo(power, player, ref shot);
        }

        static Cue LevelSong()
        {
            return (Cue)Field(cGameParams.Sounds, "currentLevelSong");
        }

        static Cue MenuSong()
        {
            return (Cue)Field(cGameParams.Sounds, "menuSong");
        }

        [Fact]
        public void StartPausesToTheMainMenuWithContinueAndContinueResumesTheLevel()
        {
            Game1 game = StartLevel1();
            game.Ticks(60);
            float scroll = Scroll;

            game.Press("Start");
            Assert.Equal(GameState.MENU, Game);
            Assert.Equal(MenuState.MAIN, Menu);
            Assert.True(cGameParams.estado_menu.pausa);
            Assert.Equal("continue | new game | buy game | training | score | credits | exit", TextScreen.LastFrame);
            Assert.InRange(Scroll, scroll, scroll + 0.5f);
            scroll = Scroll;

            // The cursor reaches "continue" only when it is enabled; A there resumes.
            game.Press("DPadUp", 1);
            game.Press("A");
            Assert.Equal(GameState.PLAYING, Game);
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.True(Scroll > scroll);
        }

        [Fact]
        public void AnUnpluggedPadStopsPlayWithTheReconnectMessageUntilItIsPluggedAgain()
        {
            Game1 game = StartLevel1();
            InputLines.Apply("Unplug");
            game.Ticks(2);
            Assert.Equal(PlayState.GAMEPAD_DISCONNECTED, Play);
            Assert.Contains("Reconnect your Xbox controller", TextScreen.LastFrame);
            float scroll = Scroll;
            game.Ticks(30);
            Assert.Equal(scroll, Scroll);

            InputLines.Apply("");
            game.Ticks(2);
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.DoesNotContain("Reconnect", TextScreen.LastFrame);
            Assert.True(Scroll > scroll);
        }

        [Fact]
        public void CinematicsPlayAtTheirPlaceAndASkipsTheVideoAndStopsIt()
        {
            Game1 game = StartLevel1();
            // acts.xml: a real-time cinematic at 520 with a dialogue, then a skippable video at 700.
            game.TickUntil(() => Scroll >= 519, 2000);
            Assert.Equal(PlayState.NORMAL, Play);
            game.TickUntil(() => Play == PlayState.CINEMATIC, 100);
            Assert.InRange(Scroll, 520, 521);
            game.Ticks(60);
            Assert.Contains("Isagoras | Something big", TextScreen.LastFrame);

            // Not skippable: A does not end it.
            game.Press("A", 1);
            Assert.Equal(PlayState.CINEMATIC, Play);
            game.TickUntil(() => Play == PlayState.NORMAL, 600);

            game.TickUntil(() => Play == PlayState.CINEMATIC, 600);
            Assert.InRange(Scroll, 700, 701);
            IList queue = (IList)Field(cGameParams.cinematicasManager, "cinematicas");
            VideoPlayer player = (VideoPlayer)Field(Assert.IsType<cCinematicaVideo>(queue[0]), "reproductor");
            game.Ticks(2);
            Assert.Equal(MediaState.Playing, player.State);

            InputLines.Apply("A");
            game.Tick();
            InputLines.Apply("");
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.True(cGameParams.cinematicasManager.End);
            Assert.Equal(MediaState.Stopped, player.State);
        }

        [Fact]
        public void TheBossArrivesWithAnAlertAndDestroyingItsWeakSpotsEndsTheLevel()
        {
            Game1 game = StartLevel1();
            PlayToTheBoss(game);
            game.Tick();
            Assert.Contains("ENEMY ALERT", TextScreen.LastFrame);

            // boss.xml: two weak spots on "nucleo", one on "canon", 60 life each; the lone player's
            // fused shot (power 2) damages every colour.
            foreach (string component in new[] { "nucleo", "canon" })
            {
                // Past the boss's 4 s entry, the level goes on while a weak spot is left.
                game.Ticks(300);
                Assert.Equal(PlayState.NORMAL, Play);
                List<cWeakness> spots = WeakSpots(component);
                for (int shots = 0; shots < 100 && spots.Count > 0; shots++)
                {
                    Assert.True(Shoot(spots[0], 2, 1));
                }
                Assert.Empty(spots);
            }
            game.Tick();
            Assert.Equal(PlayState.END_LEVEL, Play);
            game.Tick();
            Assert.Contains("END OF LEVEL", TextScreen.LastFrame);

            game.TickUntil(() => Menu == MenuState.EXIT, 400);
            Assert.Equal(GameState.MENU, Game);
        }

        [Fact]
        public void TheMenuPlaysItsSongAndTheBossBringsTheBossTheme()
        {
            Game1 game = GameHarness.StartAtMainMenu();
            Assert.Equal("Belladona", MenuSong().Name);
            Assert.True(MenuSong().IsPlaying);

            StartLevel1(game);
            Assert.True(MenuSong().IsStopped);
            PlayToTheBoss(game);
            Assert.NotEqual("boss_1", LevelSong().Name);

            // game.xml: level 1's final song, after the 4.5 s alert.
            game.TickUntil(() => !cGameParams.bossManager.apareciendo, 300);
            Assert.Equal("boss_1", LevelSong().Name);
            Assert.True(LevelSong().IsPlaying);
        }

        [Fact]
        public void AWeakSpotIgnoresTheOtherPlayersWeakColour()
        {
            Game1 game = StartLevel1();
            PlayToTheBoss(game);
            // Player two joins on pad two; the two ships start far apart, so each fires its weak colour.
            game.Press("2:Start");
            game.Press("2:A", 2);
            Assert.NotEqual(PlayerState.INACTIVO, cGameParams.player2.player_state);
            Assert.Equal(ColorDisparo.COLOR_1, cGameParams.player1.color_disparo);
            Assert.Equal(ColorDisparo.COLOR_2, cGameParams.player2.color_disparo);

            cWeakness spot = WeakSpots("nucleo").Single(w => w.colorDisparo == ColorDisparo.COLOR_1);
            Assert.True(Shoot(spot, 1, 2));
            Assert.Equal(60, spot.vida);
            Assert.Equal(0, cGameParams.player2.Puntos);

            Assert.True(Shoot(spot, 1, 1));
            Assert.Equal(59, spot.vida);
        }
    }
}

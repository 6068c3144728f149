/*
 * Plays level 1 through Game1 with simulated pad and key input and checks the player, play and
 * game states kept in the static cGameParams. Each test loads the level through GameHarness, most
 * of them through StartLevel1, which presses A and waits out the ship's fly-in. The tests then
 * advance whole frames with Ticks or TickUntil and compare positions, scores, continues and states
 * against the figures the comments take from the level's XML files. All state is read through
 * static fields, so the helper properties see whichever game was loaded last.
 */
using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Escuadrones;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>
    /// Playing level 1 in the trial, through Game1 as the program starts it, fed pad and key lines.
    /// </summary>
    public class LevelPlayTests
    {
        /// <summary>Ticks in one second of game time (one tick is 0.016 s).</summary>
        const int Second = 63;

        /// <summary>
        /// P1 and P2 go back to cGameParams on every read, so they follow the players of the game
        /// loaded most recently, never an earlier one.
        /// </summary>
        static cPlayer P1 { get { return cGameParams.player1; } }
        static cPlayer P2 { get { return cGameParams.player2; } }
        /// <summary>
        /// The sub-state inside PLAYING (NORMAL, KAME, BULLET, GAME_OVER), kept apart from
        /// estado_juego's top-level state.
        /// </summary>
        static PlayState Play { get { return cGameParams.estado_partida.estado_actual; } }


        /// <summary>Level 1 started with A, player one past the fly-in (INVULNERABLE).</summary>
        static Game1 StartLevel1(bool hard = false)
        {
            // hard is passed on to the harness, which picks the difficulty before the level loads.
            Game1 game = GameHarness.LoadLevel1(hard: hard);
            // A leaves the loading screen and starts play, with the ship in APARECIENDO.
            game.Press("A", 1);
            // The 3 s cap leaves one second of margin over the 2 s fly-in that the first test
            // measures.
            game.TickUntil(() => P1.player_state == PlayerState.INVULNERABLE, 3 * Second);
            return game;
        }

        /// <summary>Player shots in flight (cProyectiles keeps them in a private list).</summary>
        static int ShotsInFlight()
        {
            // The field is looked up by its name, so renaming it in cProyectiles makes GetField
            // return null and the next line throw.
            FieldInfo list = typeof(cProyectiles).GetField("list_proyectiles_player", BindingFlags.NonPublic | BindingFlags.Instance);
            // The cast to the non-generic ICollection gives a Count without needing the list's
            // element type.
            return ((ICollection)list.GetValue(cGameParams.disparos)).Count;
        }

        [Fact]
        public void TheLoadingScreenShowsTheLevelAndAStartsItWithTheShipFlyingIn()
        {
            Game1 game = GameHarness.LoadLevel1();
            string text = TextScreen.LastFrame;
            Assert.Contains("The enemy fleet has reached the coast.", text);
            Assert.Contains("Level 1 | Mother | Earth | continue", text);
            Assert.Equal(GameState.LOADING, cGameParams.estado_juego.estado_actual);

            game.Press("A", 1);
            Assert.Equal(GameState.PLAYING, cGameParams.estado_juego.estado_actual);
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.Equal(PlayerState.APARECIENDO, P1.player_state);
            // The fly-in starts at (3000, 2000, -1200), about 3043 units from the target: (2150,
            // 2000, -800) apart.
            Assert.Equal(new Vector3(3000, 2000, -1200), P1.posicion);

            // The fly-in curve (2 s) brings the ship down to (850, 0, -400), closer every second.
            Vector3 target = new Vector3(850, 0, -400);
            float before = Vector3.Distance(P1.posicion, target);
            game.Ticks(Second);
            Assert.Equal(PlayerState.APARECIENDO, P1.player_state);
            // After one second the ship must be at least 1000 units nearer yet still over 100
            // away, so it is partway along the curve and has not jumped to the end.
            Assert.InRange(Vector3.Distance(P1.posicion, target), 100f, before - 1000f);
            game.TickUntil(() => P1.player_state != PlayerState.APARECIENDO, 2 * Second);
            Assert.Equal(PlayerState.INVULNERABLE, P1.player_state);
            // Once the state changes the ship sits within 1 unit of the target.
            Assert.InRange(Vector3.Distance(P1.posicion, target), 0f, 1f);

            // Invulnerable for invulnerable_time (3 s), then NORMAL.
            game.Ticks(3 * Second - 10);
            // 3 s is 189 ticks, so 179 ticks must still be INVULNERABLE and 194 ticks must be
            // NORMAL, which brackets the switch.
            Assert.Equal(PlayerState.INVULNERABLE, P1.player_state);
            game.Ticks(15);
            Assert.Equal(PlayerState.NORMAL, P1.player_state);
        }

        [Fact]
        public void TheStickFliesTheShipAndShotsDestroyASquadronShipForPoints()
        {
            Game1 game = StartLevel1();
            Vector3 start = P1.posicion;
            // The axes are mirrored: stick right lowers X, and stick up raises Z.
            game.Hold("LeftThumbstickRight", 5);
            Assert.True(P1.posicion.X < start.X - 100, "stick right moves X down");
            game.Hold("LeftThumbstickLeft", 5);
            // Equal holds in opposite directions cancel to within 1 unit.
            Assert.InRange(P1.posicion.X, start.X - 1, start.X + 1);
            game.Hold("LeftThumbstickUp", 5);
            Assert.True(P1.posicion.Z > start.Z + 100, "stick up moves Z up");
            game.Hold("LeftThumbstickDown", 5);
            Assert.InRange(P1.posicion.Z, start.Z - 1, start.Z + 1);

            // squadrons.xml: the first squadron comes in at scroll 60, ships at X 600 and 900.
            game.TickUntil(() => cGameParams.squadrons.squadrons_activos.Count == 1, 2 * Second);
            // Index 1 is the right-hand ship, at X 900. Index 0 is at X 600.
            cSquadronIsagoras squadron = cGameParams.squadrons.squadrons_activos[0];
            cShipIsagoras right = squadron.ships[1];
            Assert.Equal(900, right.posicion.X);

            // Line up under the ship at X 900 and hold the trigger until it comes into range.
            game.Hold("LeftThumbstickLeft", 2);
            // From the fly-in's X of 850, five ticks moved the ship more than 100, so two ticks to
            // the left put it at about 890 to 920, under that ship.
            Assert.InRange(P1.posicion.X, 890, 920);
            Assert.Equal(0, P1.Puntos);
            // Apply keeps the line held across ticks until it is replaced; the empty line below
            // releases everything.
            InputLines.Apply("RightTrigger");
            game.TickUntil(() => !squadron.ships.Contains(right), 12 * Second);
            InputLines.Apply("");

            // Only the ship at X 600 is left, and the kill scores one point at normal difficulty.
            Assert.Single(squadron.ships);
            Assert.Equal(600, squadron.ships[0].posicion.X);
            Assert.Equal(1, P1.Puntos);
        }

        [Fact]
        public void KameAndBulletTimeEachSpendASpecialUnitAndEndAfterTheirTime()
        {
            Game1 game = StartLevel1();
            // A new level starts with three special units, and each special spends one when it
            // starts.
            Assert.Equal(3, P1.UnidadesAtaquesEspeciales);

            // kame.xml: duracion 3 s.
            game.Press("RightShoulder", 0);
            Assert.Equal(PlayState.KAME, Play);
            Assert.Equal(2, P1.UnidadesAtaquesEspeciales);
            // 3 s is 189 ticks, so KAME must still hold at 179 ticks and be over at 191.
            game.Ticks(3 * Second - 10);
            Assert.Equal(PlayState.KAME, Play);
            game.Ticks(12);
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.Equal(PlayerState.NORMAL, P1.player_state);
            // Ending the special refunds nothing.
            Assert.Equal(2, P1.UnidadesAtaquesEspeciales);

            // game.xml: bullet tiempo 5 s, in which the world runs at a quarter speed.
            float scroll = cGameParams.escenario.getScrollPos();
            // The "Key:" prefix presses a keyboard key instead of a pad button.
            game.Press("Key:B", 0);
            Assert.Equal(PlayState.BULLET, Play);
            Assert.Equal(1, P1.UnidadesAtaquesEspeciales);
            game.Ticks(5 * Second - 10);
            Assert.Equal(PlayState.BULLET, Play);
            // At 25 scroll units a second at quarter speed, 305 ticks (4.88 s) move the scroll by
            // about 30.5.
            Assert.InRange(cGameParams.escenario.getScrollPos() - scroll, 25f, 35f);
            game.Ticks(12);
            Assert.Equal(PlayState.NORMAL, Play);
            Assert.Equal(1, P1.UnidadesAtaquesEspeciales);
        }

        [Fact]
        public void HitsCostScoreLivesAndContinuesThenGameOverGoesBackToTheMainMenu()
        {
            // Hard: one life and one continue (game.xml), two points a kill.
            Game1 game = StartLevel1(hard: true);
            game.TickUntil(() => P1.player_state == PlayerState.NORMAL, 4 * Second);
            // At two points a kill on hard, 50 kills give 100.
            for (int i = 0; i < 50; i++)
            {
                P1.incrementar_puntos();
            }
            Assert.Equal(100, P1.Puntos);
            Assert.Equal(1, P1.vidas);
            Assert.Equal(1, P1.continues);

            // The first hit costs the only life and 5 points (100 to 95) and starts
            // invulnerability.
            P1.meHanTocado();
            Assert.Equal(0, P1.vidas);
            Assert.Equal(1, P1.continues);
            Assert.Equal(95, P1.Puntos);
            Assert.Equal(PlayerState.INVULNERABLE, P1.player_state);

            // Hit while invulnerable: nothing lost.
            P1.meHanTocado();
            Assert.Equal(95, P1.Puntos);
            game.TickUntil(() => P1.player_state == PlayerState.NORMAL, 4 * Second);

            // No life left: a continue refills the lives and the ship flies in again.
            P1.meHanTocado();
            Assert.Equal(1, P1.vidas);
            Assert.Equal(0, P1.continues);
            Assert.Equal(91, P1.Puntos);
            Assert.Equal(PlayerState.APARECIENDO, P1.player_state);
            // The 6 s cap covers the 2 s fly-in and the 3 s of invulnerability.
            game.TickUntil(() => P1.player_state == PlayerState.NORMAL, 6 * Second);

            P1.meHanTocado();
            // Each later hit takes 4 points here (91 to 87).
            Assert.Equal(87, P1.Puntos);
            game.TickUntil(() => P1.player_state == PlayerState.NORMAL, 4 * Second);

            // Nothing left: out, and with player two out too, game over.
            P1.meHanTocado();
            // With neither lives nor continues, the player drops out and the score is zeroed.
            // Player two never joined, so play goes to GAME_OVER.
            Assert.Equal(PlayerState.INACTIVO, P1.player_state);
            Assert.Equal(0, P1.Puntos);
            Assert.Equal(PlayState.GAME_OVER, Play);
            // One tick lets the game-over screen be drawn before the frame is read.
            game.Ticks(1);
            Assert.Contains("GAME OVER", TextScreen.LastFrame);

            game.Ticks(5 * Second - 10);
            // The game-over screen lasts 5 s: still PLAYING at 305 ticks, and back at the main
            // menu by 317.
            Assert.Equal(GameState.PLAYING, cGameParams.estado_juego.estado_actual);
            game.Ticks(12);
            Assert.Equal(GameState.MENU, cGameParams.estado_juego.estado_actual);
            Assert.Equal(MenuState.MAIN, cGameParams.estado_menu.estado_actual);
            Assert.False(cGameParams.estado_menu.pausa);
        }

        [Fact]
        public void ASecondPlayerJoinsPicksControlsAndShotsFuseWhenTheShipsAreClose()
        {
            Game1 game = StartLevel1();
            Assert.Equal(PlayerState.INACTIVO, P2.player_state);
            // A player alone fires the fused colour; the split colours only appear once player two
            // is in and far away.
            Assert.Equal(ColorDisparo.COLOR_FUSION, P1.color_disparo);
            Assert.Contains("press START", TextScreen.LastFrame);

            // Pad three, past pad two that stays idle.
            game.Press("3:Start", 1);
            // Start binds pad three to player two but only opens the control choice; the player is
            // still out.
            Assert.Equal(PlayerIndex.Three, P2.player_index);
            Assert.Equal(PlayerState.INACTIVO, P2.player_state);
            Assert.Contains("two hands control | one hand control", TextScreen.LastFrame);

            // Ten ticks of stick right select one-hand control, and stick left goes back to two
            // hands.
            game.Hold("3:LeftThumbstickRight", 10);
            Assert.Equal(TipoControl.ONE_HAND, P2.tipo_control);
            game.Hold("3:LeftThumbstickLeft", 10);
            Assert.Equal(TipoControl.TWO_HANDS, P2.tipo_control);
            Assert.Equal(PlayerState.INACTIVO, P2.player_state);

            // Joining splits player one's 3 continues (1 and 2) and costs the joiner one.
            game.Press("3:A", 1);
            Assert.Equal(PlayerState.APARECIENDO, P2.player_state);
            Assert.Equal(1, P1.continues);
            Assert.Equal(1, P2.continues);
            Assert.Contains("Player 2", TextScreen.LastFrame);

            // Apart (1700 > distanciaDeFusion 600): each has their weak colour.
            game.TickUntil(() => P2.player_state == PlayerState.INVULNERABLE, 3 * Second);
            // The extra tick lets the colours update after the state change.
            game.Ticks(1);
            Assert.Equal(ColorDisparo.COLOR_1, P1.color_disparo);
            Assert.Equal(ColorDisparo.COLOR_2, P2.color_disparo);

            // Closing in: both get the fused shot.
            game.Hold("LeftThumbstickRight 3:LeftThumbstickLeft", 25);
            game.Ticks(1);
            Assert.InRange(Vector3.Distance(P1.posicion, P2.posicion), 0f, 600f);
            Assert.Equal(ColorDisparo.COLOR_FUSION, P1.color_disparo);
            Assert.Equal(ColorDisparo.COLOR_FUSION, P2.color_disparo);

            // Steering apart for the same time brings back the separate colours.
            game.Hold("LeftThumbstickLeft 3:LeftThumbstickRight", 25);
            game.Ticks(1);
            Assert.Equal(ColorDisparo.COLOR_1, P1.color_disparo);
            Assert.Equal(ColorDisparo.COLOR_2, P2.color_disparo);
        }

        [Fact]
        public void ShotsThatHitNothingScoreNothing()
        {
            Game1 game = StartLevel1();
            // The first squadron is still far up the screen, out of the shots' reach.
            InputLines.Apply("Key:Space");
            game.Ticks(Second);
            Assert.True(ShotsInFlight() > 0);
            game.Ticks(3 * Second);
            InputLines.Apply("");
            // One more second after release lets the last shots leave before they are counted.
            game.Ticks(Second);

            Assert.Equal(0, ShotsInFlight());
            Assert.Equal(0, P1.Puntos);
            cSquadronIsagoras squadron = Assert.Single(cGameParams.squadrons.squadrons_activos);
            Assert.Equal(2, squadron.ships.Count);
            // Each ship keeps all 5 of its life, so no shot reached it.
            Assert.All(squadron.ships, ship => Assert.Equal(5, ship.life));
        }
    }
}

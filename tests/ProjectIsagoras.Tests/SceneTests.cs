using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Escuadrones;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>
    /// Level 1 as the game loads it (new game, on the loading screen with "continue" shown); the
    /// tests then run its managers frame by frame in the order cGameManager's play states do.
    /// </summary>
    public class SceneTests
    {
        /// <summary>The game's frame time: whole milliseconds of a 1/60 s step.</summary>
        const float Frame = 0.016f;

        /// <summary>update_NORMAL's order for the parts under test.</summary>
        static void Normal(float seconds)
        {
            for (float t = 0; t < seconds; t += Frame)
            {
                cGameParams.Conversaciones.update(Frame);
                cGameParams.cinematicasManager.update(Frame);
                cGameParams.escenario.updateScroll(Frame);
                cGameParams.squadrons.update(Frame);
                cGameParams.explosionManager.update(Frame);
                cGameParams.particleManager.update(Frame);
            }
        }

        /// <summary>The text of one frame with the conversation drawn as render_NORMAL draws it.</summary>
        static string Dialogue(Game1 game)
        {
            cGameParams.Conversaciones.render(Frame);
            game.Tick();
            return TextScreen.LastFrame;
        }

        [Fact]
        public void AShipShotUntilItsLifeRunsOutScoresForTheShooterAndLeavesWithAnExplosion()
        {
            GameHarness.LoadLevel1();
            // squadrons.xml: the first squadron appears at scroll 60 (25 a second); enemigo01 has 5 lives (game.xml).
            Normal(2.5f);
            cSquadronIsagoras squadron = Assert.Single(cGameParams.squadrons.squadrons_activos);
            cShipIsagoras ship = squadron.ships[0];
            BoundingSphere shot = new BoundingSphere(ship.posicion, 20);

            for (int i = 0; i < 4; i++)
            {
                Assert.True(cGameParams.squadrons.collisionDisparo(1, 1, ref shot));
            }
            Assert.Equal(0, cGameParams.player1.Puntos);
            Assert.True(cGameParams.squadrons.collisionDisparo(1, 1, ref shot));
            Assert.Equal(1, cGameParams.player1.Puntos);
            Assert.Equal(0, cGameParams.player2.Puntos);

            Normal(0.6f);
            Assert.DoesNotContain(ship, squadron.ships);
            Assert.Equal(3, cGameParams.particleManager.configuraciones.humoExplosion.ParticleCount);
        }

        [Fact]
        public void AConversationStartsWhenTheScrollPassesItsPosAndEndsAfterItsLines()
        {
            Game1 game = GameHarness.LoadLevel1();
            // conversations.xml: at pos 100, Isagoras then Base, 3 s each.
            Normal(3.9f);
            Assert.True(cGameParams.escenario.getScrollPos() < 100);
            Assert.DoesNotContain("Isagoras", Dialogue(game));

            Normal(0.2f);
            Assert.Contains("Isagoras", Dialogue(game));
            Normal(2.6f);
            Assert.Contains("Isagoras", Dialogue(game));
            Normal(0.4f);
            string text = Dialogue(game);
            Assert.Contains("Base", text);
            Assert.DoesNotContain("Isagoras", text);
            Normal(3.2f);
            text = Dialogue(game);
            Assert.DoesNotContain("Base", text);
            Assert.DoesNotContain("Isagoras", text);
        }

        [Fact]
        public void ARealTimeCinematicPlaysItsTwoCameraShotsThenEnds()
        {
            Game1 game = GameHarness.LoadLevel1();
            game.Press("A", 1);
            // acts.xml: at pos 520 (20,8 s) a cinematic of two 4 s shots, then a video at 700.
            game.TickUntil(() => cGameParams.estado_partida.estado_actual == PlayState.CINEMATIC, 2000);
            Assert.InRange(cGameParams.escenario.getScrollPos(), 520, 522);

            game.Ticks(238);
            Assert.Equal(new Vector3(0, 600, -3500), cGameParams.camera.posicion);
            game.Ticks(25);
            Assert.Equal(new Vector3(3000, 1500, 1500), cGameParams.camera.posicion);
            game.Ticks(225);
            Assert.Equal(PlayState.CINEMATIC, cGameParams.estado_partida.estado_actual);
            game.Ticks(25);
            Assert.Equal(PlayState.NORMAL, cGameParams.estado_partida.estado_actual);

            // Done for good: play goes on past its pos without starting it again.
            game.Ticks(60);
            Assert.Equal(PlayState.NORMAL, cGameParams.estado_partida.estado_actual);
            Assert.False(cGameParams.cinematicasManager.End);
        }
    }
}

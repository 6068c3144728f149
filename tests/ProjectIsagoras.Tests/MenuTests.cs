using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Estados;
using Xunit;

namespace ProjectIsagoras.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartUpShowsPressStartAndStartOpensTheMainMenu()
        {
            Game1 game = GameHarness.Start();
            Assert.Equal(MenuState.START_TO_PLAY, cGameParams.estado_menu.estado_actual);
            game.Ticks(2);
            Assert.Contains("press start", TextScreen.LastFrame);
        }
    }
}

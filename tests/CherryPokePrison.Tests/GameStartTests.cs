using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Locator;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    [Collection("Game")]
    public class GameStartTests
    {
        private readonly GameFixture m_pGameFixture;

        public GameStartTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
        }

        [Fact]
        public void TheGameReachesPressStartAndStartOpensTheMainMenuForThatPlayerAndBackReturns()
        {
            m_pGameFixture.ToMainMenu();
            m_pGameFixture.Send(Buttons.Back);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CStartScreen && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);

            m_pGameFixture.TopScreen.HandleInput(GameFixture.Press(PlayerIndex.Two, Buttons.Start));

            Assert.IsType<CMainMenuScreen>(m_pGameFixture.TopScreen);
            Assert.Equal(PlayerIndex.Two, CServiceLocator.GetPlayerIndex());
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
        }
    }
}

/*
 * Checks the game's opening: the music logo fades in, and the press-start screen hands the main
 * menu to whichever pad pressed Start, driven through the shared game and the fixture's helpers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
        public void TheLogoFadesInAsItGrows()
        {
            CMusicLogoScreen pCMusicLogoScreen = new CMusicLogoScreen { ScreenManager = m_pGameFixture.ScreenManager };
            pCMusicLogoScreen.LoadContent();
            // After 0.375 seconds, the logo's centre texel is compared with pixel 360 * 1280 +
            // 640, which is (640,360) of the 1280x720 picture drawn alone on black; the drawn red
            // should be half the texture's, within 2.
            pCMusicLogoScreen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.375)), false, false);
            Color[] aLogo = new Color[1];
            GameFixture.Field<Texture2D>(pCMusicLogoScreen, "m_pLogoTexture").GetData(0, new Rectangle(640, 360, 1, 1), aLogo, 0, 1);

            Color pDrawn = m_pGameFixture.Picture(pCMusicLogoScreen)[360 * 1280 + 640];
            // Unloading happens before the assertion, so a failed check still frees the screen's
            // content.
            pCMusicLogoScreen.UnloadContent();
            Assert.InRange(pDrawn.R, aLogo[0].R / 2 - 2, aLogo[0].R / 2 + 2);
        }

        [Fact]
        public void TheGameReachesPressStartAndStartOpensTheMainMenuForThatPlayerAndBackReturns()
        {
            m_pGameFixture.ToMainMenu();
            m_pGameFixture.Send(Buttons.Back);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CStartScreen && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);

            // Start on pad Two, sent straight to the start screen without a frame, is expected to
            // push the main menu at once and make Two the player index.
            m_pGameFixture.TopScreen.HandleInput(GameFixture.Press(PlayerIndex.Two, Buttons.Start));

            Assert.IsType<CMainMenuScreen>(m_pGameFixture.TopScreen);
            Assert.Equal(PlayerIndex.Two, CServiceLocator.GetPlayerIndex());
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
        }
    }
}

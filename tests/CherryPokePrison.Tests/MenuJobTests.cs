/*
 * Drives the game's menus through the real screen stack. Each test starts at the main menu,
 * presses gamepad buttons with Send, and waits with RunUntil until the expected screen is on top
 * and Active. The tests cover the music toggle, the other-games and credits entries, the
 * trial-mode purchase screen, the full-game act picker, the pause menu and the crash path.
 * PositionedAct reads the loaded level's script to learn which act play began at. Tests that
 * change shared state, such as Guide.SimulateTrialMode or the game's crash fields, set it back
 * before they end, so later tests in the collection start alike.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Scripts;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// The jobs of the menus, played through the real screens.
    /// </summary>
    [Collection("Game")]
    public class MenuJobTests
    {
        /// <summary>
        /// xUnit injects one shared game host here, not a fresh one for each test, so whatever a
        /// test leaves on it is still there for the next test.
        /// </summary>
        private readonly GameFixture m_pGameFixture;

        public MenuJobTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
            // xUnit builds a new instance of this class for every test, so every test starts from
            // the main menu.
            m_pGameFixture.ToMainMenu();
        }

        private void RunUntilTop<T>()
        {
            // Both checks are needed: a newly added screen is on top while it is still
            // transitioning on, so checking only the type could return before the screen is
            // Active.
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is T && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
        }

        /// <summary>
        /// The act the level script was positioned at: the first act whose entry point is not passed.
        /// </summary>
        private static int PositionedAct()
        {
            // The first command that is not yet complete marks where the script stands. First
            // throws if every command is complete.
            CCommand pCFirstOpen = CModelLocator.GetLevel().ScriptCommandList.First(pCCommand => !pCCommand.IsComplete());
            // Counts the completed GOTO commands that come before that point. Example: GOTOs at
            // indices 0 and 5 are complete and the first open command is at 7, so the result is 2.
            return CModelLocator.GetLevel().ScriptCommandList.Count(pCCommand => pCCommand.Action == ActionType.GOTO && pCCommand.IsComplete()
                && CModelLocator.GetLevel().ScriptCommandList.IndexOf(pCCommand) < CModelLocator.GetLevel().ScriptCommandList.IndexOf(pCFirstOpen));
        }

        [Fact]
        public void TheMainMenuTogglesTheMusic()
        {
            // The menu track must already be playing when the main menu is reached.
            Assert.True(CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"));

            // One DPadDown reaches the second entry, and A turns the music off; both the setting
            // and the playing track are checked.
            m_pGameFixture.Send(Buttons.DPadDown, Buttons.A);
            Assert.False(CAudioRenderer.IsMusicEnabled());
            Assert.False(CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"));

            // The cursor has not moved, so a second A turns the music back on and restarts the
            // track, leaving music as later tests expect it.
            m_pGameFixture.Send(Buttons.A);
            Assert.True(CAudioRenderer.IsMusicEnabled());
            Assert.True(CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"));
        }

        [Theory]
        [InlineData(2, typeof(CPelriLinMenuScreen))]
        [InlineData(3, typeof(CCreditsScreen))]
        public void OtherGamesAndCreditsOpenFromTheMainMenuAndBLeaves(int iEntry, Type pScreenType)
        {
            // iEntry is the number of DPadDown presses from the top entry: 2 reaches the
            // other-games menu and 3 reaches the credits.
            for (int i = 0; i < iEntry; i++)
            {
                m_pGameFixture.Send(Buttons.DPadDown);
            }
            m_pGameFixture.Send(Buttons.A);
            // The exact runtime type is compared instead of using "is", because the expected type
            // arrives as test data.
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen.GetType() == pScreenType && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);

            m_pGameFixture.Send(Buttons.B);
            RunUntilTop<CMainMenuScreen>();
        }

        [Fact]
        public void InTrialTheUnlockEntryShowsThePurchaseScreenWhereNobodyCanBuyAndPlayStartsActOne()
        {
            // In trial mode the fifth entry is the unlock entry. Choosing it plays the purchase
            // sound at once, before the purchase screen has finished transitioning on.
            m_pGameFixture.Send(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.True(CAudioRenderer.IsSoundPlaying("Purchase.CPP"));
            RunUntilTop<CPurchaseScreen>();

            // Trying to buy brings up an alert straight away. A dismisses it and returns to the
            // purchase screen.
            m_pGameFixture.Send(Buttons.X);
            Assert.IsType<CAlertMenu>(m_pGameFixture.TopScreen);
            m_pGameFixture.Send(Buttons.A);
            RunUntilTop<CPurchaseScreen>();
            m_pGameFixture.Send(Buttons.B);
            RunUntilTop<CMainMenuScreen>();
            // Leaving with B must keep trial mode and bring the menu music back.
            Assert.True(Guide.IsTrialMode);
            Assert.True(CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"));

            // Four DPadUp presses return the cursor to the top. DPadRight there does not move play
            // off act 1, as PositionedAct confirms.
            m_pGameFixture.Send(Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadRight, Buttons.A);
            RunUntilTop<CTrailerParkScreen>();
            Assert.Equal(1, PositionedAct());
        }

        [Fact]
        public void TheFullGamePicksTheActAndHasNoUnlockEntry()
        {
            // Full-game mode applies to this test only; the finally block restores the trial mode
            // that every other test expects.
            Guide.SimulateTrialMode = false;
            try
            {
                m_pGameFixture.Frames(30);
                // After the mode change has had frames to take effect, the act menu's private
                // vertical maximum must equal one line height of the MoireExtraBold18SpriteFont
                // font.
                Assert.Equal(CFontFactory.GetInstance().GetGuiFont(m_pGameFixture.Game, GuiFonts.MoireExtraBold18SpriteFont).LineSpacing,
                    GameFixture.Field<int>(m_pGameFixture.TopScreen, "m_iActMenuVerticalMaximum"));
                // In the full game, four DPadDown presses reach credits; in trial mode three do.
                m_pGameFixture.Send(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                RunUntilTop<CCreditsScreen>();
                m_pGameFixture.Send(Buttons.B);
                RunUntilTop<CMainMenuScreen>();

                // Three DPadUp presses go back from credits to the entry where DPadRight and
                // DPadLeft change the act. The frames let the cursor settle first.
                m_pGameFixture.Send(Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadUp);
                m_pGameFixture.Frames(30);
                m_pGameFixture.Send(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadLeft, Buttons.A);
                RunUntilTop<CTrailerParkScreen>();
                Assert.Equal(2, PositionedAct());
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void StartPausesTheMapAndThePauseMenuResumesShowsControlsAndMapAndQuits()
        {
            m_pGameFixture.Send(Buttons.A);
            RunUntilTop<CTrailerParkScreen>();

            // Start opens the pause menu within the same Send, so the type check needs no wait.
            m_pGameFixture.Send(Buttons.Start);
            Assert.IsType<CPauseMenu>(m_pGameFixture.TopScreen);
            m_pGameFixture.Send(Buttons.A);
            RunUntilTop<CTrailerParkScreen>();

            // From the map, Start, DPadDown and A open the controls screen in one sequence.
            m_pGameFixture.Send(Buttons.Start, Buttons.DPadDown, Buttons.A);
            RunUntilTop<CControllerScreen>();
            // Picture renders the screen; the check only requires one specific colour to appear
            // among its pixels.
            Assert.Contains(new Color(153, 27, 15), m_pGameFixture.Picture(m_pGameFixture.TopScreen));
            m_pGameFixture.Send(Buttons.B);
            RunUntilTop<CPauseMenu>();
            // B returns to the pause menu with the cursor still on the controls entry, so one more
            // DPadDown reaches the map entry.
            m_pGameFixture.Send(Buttons.DPadDown, Buttons.A);
            RunUntilTop<CMapScreen>();
            m_pGameFixture.Send(Buttons.B);
            RunUntilTop<CPauseMenu>();

            // The next entry quits. Quitting must remove the map screen from the stack as well as
            // the pause menu.
            m_pGameFixture.Send(Buttons.DPadDown, Buttons.A);
            RunUntilTop<CMainMenuScreen>();
            Assert.DoesNotContain(m_pGameFixture.ScreenManager.GetScreens(), pCGameScreen => pCGameScreen is CTrailerParkScreen);
        }

        [Fact]
        public void AnExceptionInAScreensUpdateShowsTheCrashScreen()
        {
            CThrowingScreen pCThrowingScreen = new CThrowingScreen();
            m_pGameFixture.ScreenManager.AddScreen(pCThrowingScreen);
            // The frame runs the throwing Update. The game must catch the exception and keep it in
            // its private m_pException field instead of letting it leave RunOneFrame.
            m_pGameFixture.Game.RunOneFrame();

            Exception pException = (Exception)typeof(CherryPokePrison).GetField("m_pException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m_pGameFixture.Game);
            Assert.Equal("Broken screen", pException.Message);
            // After the crash the screen is not updated again, so its counter stays at 1 through a
            // second frame.
            m_pGameFixture.Game.RunOneFrame();
            Assert.Equal(1, pCThrowingScreen.m_iUpdateCount);

            // Cleanup for the shared game: removes the screen and clears the private crash flag,
            // so later tests run normally.
            m_pGameFixture.ScreenManager.RemoveScreen(pCThrowingScreen);
            typeof(CherryPokePrison).GetField("m_bCrashOccurred", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m_pGameFixture.Game, false);
        }

        /// <summary>
        /// A screen whose Update counts its calls and then always throws "Broken screen", used to
        /// trigger the game's crash handling.
        /// </summary>
        private class CThrowingScreen : CGameScreen
        {
            public int m_iUpdateCount;

            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                m_iUpdateCount++;
                throw new InvalidOperationException("Broken screen");
            }
        }
    }
}

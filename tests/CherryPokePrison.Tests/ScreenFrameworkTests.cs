/*
 * Checks the screen manager, the loading screen and the input helpers on their own. Each test
 * builds a separate CScreenManager on the shared game and drives it with Frames, which runs one
 * Update and one Draw with a fixed 0.1 second step. CTestScreen counts its input and draw calls
 * and takes one transition time for both directions. The input tests build gamepad states by hand,
 * and the last test pins trial mode as the default for the suite.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.GameStateManagement;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    [Collection("Game")]
    public class ScreenFrameworkTests
    {
        /// <summary>
        /// A screen that only counts how often it gets input and how often it is drawn. The flag
        /// sets IsPopup, and the seconds set both transition times.
        /// </summary>
        private class CTestScreen : CGameScreen
        {
            public int m_iInputCount;
            public int m_iDrawCount;

            public CTestScreen(bool bIsPopup, double dTransitionSeconds)
            {
                IsPopup = bIsPopup;
                TransitionOnTime = TimeSpan.FromSeconds(dTransitionSeconds);
                TransitionOffTime = TimeSpan.FromSeconds(dTransitionSeconds);
            }

            public override void HandleInput(CInputState input) { m_iInputCount++; }

            public override void Draw(GameTime gameTime) { m_iDrawCount++; }
        }

        private readonly CScreenManager m_pCScreenManager;
        /// <summary>
        /// Every frame advances 0.1 seconds, so a 0.2 second transition takes two frames.
        /// </summary>
        private readonly GameTime m_pGameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

        public ScreenFrameworkTests(GameFixture pGameFixture)
        {
            // Kept separate from the fixture's ScreenManager, so these screens never mix with the
            // game's screen stack.
            m_pCScreenManager = new CScreenManager(pGameFixture.Game);
        }

        private void Frames(int iCount)
        {
            for (int i = 0; i < iCount; i++)
            {
                m_pCScreenManager.Update(m_pGameTime);
                m_pCScreenManager.Draw(m_pGameTime);
            }
        }

        [Fact]
        public void APopupKeepsTheScreenBelowDrawnButTakesItsInput()
        {
            CTestScreen pCBelow = new CTestScreen(false, 0);
            CTestScreen pCPopup = new CTestScreen(true, 0);
            m_pCScreenManager.AddScreen(pCBelow);
            Frames(1);
            // A lone screen receives input from its first frame.
            Assert.Equal(1, pCBelow.m_iInputCount);

            m_pCScreenManager.AddScreen(pCPopup);
            Frames(3);

            // Once the popup is on top, only the popup takes input, yet the screen below is still
            // drawn every frame: 1 + 3 = 4 draws.
            Assert.Equal(1, pCBelow.m_iInputCount);
            Assert.Equal(3, pCPopup.m_iInputCount);
            Assert.Equal(4, pCBelow.m_iDrawCount);
            Assert.False(pCBelow.IsActive);
        }

        [Fact]
        public void ACoveredScreenTransitionsOffAndIsHidden()
        {
            // A 0.2 second transition is done well within three 0.1 second frames.
            CTestScreen pCBelow = new CTestScreen(false, 0.2);
            m_pCScreenManager.AddScreen(pCBelow);
            Frames(3);
            Assert.Equal(ScreenState.Active, pCBelow.ScreenState);

            m_pCScreenManager.AddScreen(new CTestScreen(false, 0));
            Frames(1);
            // A non-popup screen on top covers it: after one frame it is transitioning off, and
            // after two more frames, 0.2 seconds in total, it is Hidden.
            Assert.Equal(ScreenState.TransitionOff, pCBelow.ScreenState);
            Frames(2);
            Assert.Equal(ScreenState.Hidden, pCBelow.ScreenState);
            int iDrawCount = pCBelow.m_iDrawCount;
            Frames(1);
            // Once Hidden, the screen is no longer drawn.
            Assert.Equal(iDrawCount, pCBelow.m_iDrawCount);
        }

        [Fact]
        public void ExitScreenRemovesTheScreenOnlyAfterItsTransition()
        {
            CTestScreen pCScreen = new CTestScreen(false, 0.2);
            m_pCScreenManager.AddScreen(pCScreen);
            Frames(3);

            // ExitScreen only starts the transition off. The screen stays in the manager until the
            // transition ends two frames later.
            pCScreen.ExitScreen();
            Frames(1);
            Assert.Contains(pCScreen, m_pCScreenManager.GetScreens());
            Assert.Equal(ScreenState.TransitionOff, pCScreen.ScreenState);
            Frames(2);
            Assert.DoesNotContain(pCScreen, m_pCScreenManager.GetScreens());
        }

        [Fact]
        public void TheLoadingScreenAddsTheNewScreensOnlyAfterTheOldOnesAreGone()
        {
            CTestScreen pCOld = new CTestScreen(false, 0.3);
            CTestScreen pCNew = new CTestScreen(false, 0);
            m_pCScreenManager.AddScreen(pCOld);
            Frames(4);

            // The old screen takes 0.3 seconds, or three frames, to leave. After two frames it is
            // still there, and only once it is gone is the new screen added, which then stands
            // alone.
            CLoadingScreen.Load(m_pCScreenManager, false, pCNew);
            Frames(2);
            Assert.DoesNotContain(pCNew, m_pCScreenManager.GetScreens());
            Frames(3);
            Assert.Equal(new CGameScreen[] { pCNew }, m_pCScreenManager.GetScreens());
        }

        [Fact]
        public void ANewButtonPressIsTrueOnlyInTheFrameTheButtonGoesDown()
        {
            CInputState pCInputState = new CInputState();
            GamePadState pPressed = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.A), new GamePadDPad());
            // Only player two's pad has A down, and the last state is empty.
            pCInputState.CurrentGamePadStates[1] = pPressed;

            Assert.True(pCInputState.IsNewButtonPress(Buttons.A, PlayerIndex.Two));
            // When no player is given, a press on any pad counts.
            Assert.True(pCInputState.IsNewButtonPress(Buttons.A));
            Assert.True(pCInputState.IsMenuSelect(PlayerIndex.Two));
            Assert.False(pCInputState.IsNewButtonPress(Buttons.A, PlayerIndex.One));

            // Once the last state also has A down, it no longer counts as a new press.
            pCInputState.LastGamePadStates[1] = pPressed;
            Assert.False(pCInputState.IsNewButtonPress(Buttons.A, PlayerIndex.Two));
        }

        [Fact]
        public void TheKeyboardMapDrivesPlayerOnesPad()
        {
            // The asserts show the mapping: Up drives the left stick and the D-pad up, L the right
            // stick right, and C the right trigger. Between them, the other keys hold Start, Back,
            // X and LeftShoulder down together, and A is not pressed.
            GamePadState pGamePadState = CKeyboardGamePad.FromKeyboard(new KeyboardState(Keys.Up, Keys.L, Keys.Enter, Keys.Back, Keys.X, Keys.Q, Keys.C));

            Assert.Equal(new Vector2(0, 1), pGamePadState.ThumbSticks.Left);
            Assert.Equal(new Vector2(1, 0), pGamePadState.ThumbSticks.Right);
            Assert.Equal(ButtonState.Pressed, pGamePadState.DPad.Up);
            Assert.True(pGamePadState.IsButtonDown(Buttons.Start | Buttons.Back | Buttons.X | Buttons.LeftShoulder));
            Assert.True(pGamePadState.IsButtonDown(Buttons.LeftThumbstickUp));
            Assert.False(pGamePadState.IsButtonDown(Buttons.A));
            Assert.Equal(1f, pGamePadState.Triggers.Right);

            CInputState pCInputState = new CInputState();
            // Used as player one's pad, the same state counts as menu up and as a pause request.
            pCInputState.CurrentGamePadStates[0] = pGamePadState;
            Assert.True(pCInputState.IsMenuUp(PlayerIndex.One));
            Assert.True(pCInputState.PauseGame);
        }

        [Fact]
        public void TheGameIsInTrialModeUnlessATestSaysOtherwise()
        {
            // Trial mode is the default; tests that turn it off restore it.
            Assert.True(Guide.IsTrialMode);
            Assert.True(VELRALIX.CherryPokePrison.Services.CGuideService.IsTrialMode());
        }
    }
}

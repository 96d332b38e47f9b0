/*
 * Runs the safe-keypad mini game as a screen. The stage is drawn by the trailer renderer, and a
 * thumbstick-driven hand cursor picks keypad actors through CStage.OnClick. Each picked digit is
 * appended to a buffer that DrawLed shows as an LED readout. Update drives a state machine: fade
 * the black overlay out, wait for six digits, then either blink green and report success, or play
 * a rejection alarm and clear the buffer; finally it fades the overlay back in and exits.
 * HandleInput and Update share the digit buffer, the cursor position and the state, and cancelling
 * jumps straight to the fade-out.
 */
using System;
using System.Text;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.Renderers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// Holds a CStage of keypad actors and the CMiniGame whose IsSuccess flag it sets; that flag is
    /// written only when a correct code finishes blinking or when the player cancels.
    /// </summary>
    class CSafeScreen : CGameScreen
    {
        private const float c_fLightTransitionTime = 500f;
        /// <summary>
        /// Number of digits the LED holds. Reaching it makes Update check the code, and HandleInput
        /// accepts no further key presses.
        /// </summary>
        private const int c_iMaximumLedLength = 6;
        /// <summary>
        /// The digit buffer is compared to this as a string. Its length equals c_iMaximumLedLength,
        /// so a match is only possible once the buffer is full.
        /// </summary>
        private const string c_sSuccessCode = "342230";
        private Rectangle m_recButtonB = new Rectangle();
        private Rectangle m_recDotSource = new Rectangle();
        private Rectangle m_recHandSource = new Rectangle();
        private Rectangle m_recLightsOverlay = new Rectangle();
        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        private Texture2D m_pGameplayTexture;
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
        private Color m_pMouseColor = Color.White;
        /// <summary>
        /// The cursor starts at the centre of the 1280x720 screen that the clamping in HandleInput
        /// assumes.
        /// </summary>
        private Vector2 m_vecMousePosition = new Vector2(640, 360);
        /// <summary>
        /// Entered digits, oldest first; emptied after a rejected code.
        /// </summary>
        private StringBuilder m_sbText = new StringBuilder(200);
        /// <summary>
        /// Counts completed lit-then-unlit cycles of the green blink; five end the success
        /// sequence.
        /// </summary>
        private int m_iBlinkCounter;
        /// <summary>
        /// True while the LED digits are in their lit, coloured phase; DrawLed reads it to pick the
        /// text colour.
        /// </summary>
        private bool m_bBlink;
        /// <summary>
        /// Alpha of the full-screen black overlay, where 1 is fully dark and 0 fully lit. Starting
        /// at 1 makes the screen open dark.
        /// </summary>
        private float m_fLightsAlphaOffset = 1f;
        private CStage m_pCStage;
        private CMiniGame m_pCMiniGame;
        private SafeStateEnum m_pSafeStateEnum;

        public CSafeScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            m_pCStage = pCStage;
            m_pCMiniGame = pCMiniGame;

            pCPlayer.Score = 0;

            // There is no screen transition; the visible fade in and out comes from
            // m_fLightsAlphaOffset, which Update steps.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        public override void LoadContent()
        {
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            // Source rectangles are looked up by name in the Gui sprite sheet once and reused on
            // every Draw.
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Square");

            // Tells the game loop not to try to catch up for the time spent loading content.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // On removal, clears the level's robots and bullets and stops controller vibration.
            CModelLocator.GetLevel().ClearRobotList();
            CModelLocator.GetLevel().BulletList.Clear();
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0, 0);
        }

        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.PauseGame)
            {
                CAudioRenderer.PauseVoiceOver();
                ScreenManager.AddScreen(new CPauseMenu());
            }
            else if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
                // OnClick returns the actor under the cursor, or null. A key press is taken only
                // on a hit while the buffer has room. An actor whose name is not one of the ten
                // digit names still plays the tone but appends nothing.
                CActor pCActor = m_pCStage.OnClick(m_vecMousePosition);
                if (pCActor != null && m_sbText.Length < c_iMaximumLedLength)
                {
                    CAudioRenderer.PlaySound("Keypad.Tone");
                    switch (pCActor.Name)
                    {
                        case "One": m_sbText.Append(1); break;
                        case "Two": m_sbText.Append(2); break;
                        case "Three": m_sbText.Append(3); break;
                        case "Four": m_sbText.Append(4); break;
                        case "Five": m_sbText.Append(5); break;
                        case "Six": m_sbText.Append(6); break;
                        case "Seven": m_sbText.Append(7); break;
                        case "Eight": m_sbText.Append(8); break;
                        case "Nine": m_sbText.Append(9); break;
                        case "Zero": m_sbText.Append(0); break;
                    }
                }
            }
            else if (pCInputState.IsMenuCancel(pPlayerIndex))
            {
                // The result, once given, stands.
                if (m_pSafeStateEnum != SafeStateEnum.TurnLightsOff && m_pSafeStateEnum != SafeStateEnum.Exiting)
                    m_pCMiniGame.IsSuccess = false;
                // Cancel starts the fade-out from any state. During BlinkGreen this happens before
                // IsSuccess is set true, so the result stays false.
                m_pSafeStateEnum = SafeStateEnum.TurnLightsOff;
            }
            else
            {
                // Only deflection beyond ±0.4 moves the cursor, at up to 8 pixels per update. For
                // example, X = 0.5 moves it 4 pixels right. The cursor's top-left is clamped so
                // the hand sprite stays inside 1280x720.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                {
                    m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8;
                    if (m_vecMousePosition.X > (1280 - m_recHandSource.Width))
                        m_vecMousePosition.X = (1280 - m_recHandSource.Width);
                    else if (m_vecMousePosition.X < 0)
                        m_vecMousePosition.X = 0;
                }
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
                {
                    // Stick Y is positive upward while screen Y grows downward, hence the
                    // subtraction.
                    m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8;
                    if (m_vecMousePosition.Y > (720 - m_recHandSource.Height))
                        m_vecMousePosition.Y = (720 - m_recHandSource.Height);
                    else if (m_vecMousePosition.Y < 0)
                        m_vecMousePosition.Y = 0;
                }
            }
        }

        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pLevel = CModelLocator.GetLevel();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The state machine advances only while this screen is active, so a pause menu on top
            // freezes fades and blinks.
            if (IsActive && ScreenState == ScreenState.Active)
            {
                switch(m_pSafeStateEnum)
                {
                    case SafeStateEnum.TurnLightsOn:
                        // The overlay alpha falls by 1/30 per update. From 1, the lights are fully
                        // on after 30 updates, which is half a second at 60 updates per second.
                        m_fLightsAlphaOffset -= 1f / 30f;
                        if (m_fLightsAlphaOffset <= 0)
                        {
                            m_fLightsAlphaOffset = 0;
                            m_pSafeStateEnum = SafeStateEnum.WaitingForInput;
                        }
                        break;
                    case SafeStateEnum.WaitingForInput:
                        // The cursor turns black while over a keypad actor, as hover feedback.
                        if (m_pCStage.OnClick(m_vecMousePosition) != null)
                            m_pMouseColor = Color.Black;
                        else
                            m_pMouseColor = Color.White;

                        // The code is checked only once the buffer is full: a match goes to
                        // BlinkGreen, anything else to BlinkRed. Only the green path resets the
                        // blink counter.
                        if (m_sbText.Length >= c_iMaximumLedLength)
                        {
                            if (m_sbText.ToString() == c_sSuccessCode)
                            {
                                m_bBlink = false;
                                m_iBlinkCounter = 0;
                                m_tsBlinkTimerDelay = TimeSpan.Zero;
                                m_pSafeStateEnum = SafeStateEnum.BlinkGreen;
                            }
                            else
                            {
                                m_bBlink = false;
                                m_tsBlinkTimerDelay = TimeSpan.Zero;
                                m_pSafeStateEnum = SafeStateEnum.BlinkRed;
                            }
                        }
                        break;
                    case SafeStateEnum.BlinkGreen:
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
                        // Every 300 ms the LED toggles. The beep plays on each switch to lit, and
                        // the counter rises on each return to unlit, so five counts take ten
                        // toggles, a little over three seconds.
                        if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300d))
                        {
                            if (m_bBlink)
                            {
                                m_iBlinkCounter++;
                                m_bBlink = false;
                            }
                            else
                            {
                                CAudioRenderer.PlaySound("Beep");
                                m_bBlink = true;
                            }
                            m_tsBlinkTimerDelay = TimeSpan.Zero;
                        }
                        if (m_iBlinkCounter >= 5)
                        {
                            // The buffer is full and HandleInput cannot change it here, so this
                            // recheck matches the test that entered BlinkGreen.
                            if (m_sbText.ToString() == c_sSuccessCode)
                            {
                                m_pCMiniGame.IsSuccess = true;
                                m_pSafeStateEnum = SafeStateEnum.TurnLightsOff;
                            }
                        }
                        break;
                    case SafeStateEnum.BlinkRed:
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
                        // After 300 ms the LED turns red and the rejection alarm starts. m_bBlink
                        // then stays true, so the alarm is not started again.
                        if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300d))
                        {
                            if (!m_bBlink)
                                CAudioRenderer.PlaySound("Alarm.Code.Rejected", false, 1f);
                            m_bBlink = true;
                        }
                        // When the alarm has finished, the buffer is emptied and input resumes, so
                        // the player can retry any number of times.
                        if (m_bBlink && !CAudioRenderer.IsSoundPlaying("Alarm.Code.Rejected"))
                        {
                            m_bBlink = false;
                            m_sbText.Length = 0;
                            m_pSafeStateEnum = SafeStateEnum.WaitingForInput;
                        }
                        break;
                    case SafeStateEnum.TurnLightsOff:
                        // Mirrors TurnLightsOn: 30 updates take the overlay from 0 back to fully
                        // dark before exiting.
                        m_fLightsAlphaOffset += 1f / 30f;
                        if (m_fLightsAlphaOffset >= 1f)
                        {
                            m_fLightsAlphaOffset = 1f;
                            m_pSafeStateEnum = SafeStateEnum.Exiting;
                        }
                        break;
                    case SafeStateEnum.Exiting:
                        // Clears the level's mini-game flag before the screen is removed.
                        pLevel.IsMiniGameOpen = false;
                        ExitScreen();
                        break;
                }
            }
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // The stage and LED are tinted by the screen's TransitionAlpha, while the overlay uses
            // its own alpha.
            Color pLightsAlpha = Color.White * TransitionAlpha;
            Color pLightsOffAlpha = Color.Black * m_fLightsAlphaOffset;

            Vector2 vecUserInterfacePosition = new Vector2();
            Vector2 vecUserInterfaceOrigin = new Vector2();

            CTrailerRenderer pTrailerRenderer = CViewLocator.GetTrailerRenderer();
            pTrailerRenderer.Draw(pSpriteBatch, pLightsAlpha, m_pCStage, pGameTime);

            DrawLed(pSpriteBatch);

            vecUserInterfacePosition.X = 128.0f;
            // The B button icon sits 72 pixels above the bottom of the 720-high screen, 128 pixels
            // from the left.
            vecUserInterfacePosition.Y = 720 - (m_recButtonB.Height + 72);
            pSpriteBatch.Draw(m_pGameplayTexture, vecUserInterfacePosition, m_recButtonB, Color.White);

            vecUserInterfacePosition.X += m_recButtonB.Width + 5;
            // Centres the EXIT label vertically on the icon.
            vecUserInterfacePosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
            // An origin of -1,-1 shifts the black copy one pixel down and right, giving a drop
            // shadow under the white text drawn next.
            vecUserInterfaceOrigin.X = -1;
            vecUserInterfaceOrigin.Y = -1;
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecUserInterfacePosition, Color.Black, 0, vecUserInterfaceOrigin, 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecUserInterfacePosition, Color.White);

            pSpriteBatch.Draw(m_pGameplayTexture, m_vecMousePosition, m_recHandSource, m_pMouseColor * TransitionAlpha);

            // The overlay is drawn last across the whole screen, so it darkens the stage, LED,
            // cursor and label alike.
            pSpriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, pLightsOffAlpha);
        }
        /// <summary>
        /// Draws the digits right to left from x = 610, 30 pixels apart, so the newest digit always
        /// sits at the right end. For example, with "12" the 2 is drawn at 610 and the 1 at 580.
        /// </summary>
        private void DrawLed(SpriteBatch pSpriteBatch)
        {
            Color pTextColor = Color.Black * TransitionAlpha;
            Color pBlinkingTextColor = Color.White * TransitionAlpha;
            Vector2 vecAlphaLedFontPosition = new Vector2();
            Vector2 vecAlphaLedFontOrigin = new Vector2();

            // In the blink states, the lit colour is green for the success code and red otherwise;
            // outside them it stays white.
            if ((m_pSafeStateEnum == SafeStateEnum.BlinkGreen || m_pSafeStateEnum == SafeStateEnum.BlinkRed))
            {
                if (m_sbText.ToString() == c_sSuccessCode)
                    pBlinkingTextColor = new Color(0, 255, 0) * TransitionAlpha;
                else
                    pBlinkingTextColor = Color.Red * TransitionAlpha;
            }

            vecAlphaLedFontPosition.X = 610;
            vecAlphaLedFontPosition.Y = 231;
            for (int iScan = Math.Min(c_iMaximumLedLength, m_sbText.Length); iScan > 0; iScan--)
            {
                // An origin of half the glyph width and the full line height centres each digit on
                // its x and puts the bottom of its line at y = 231.
                vecAlphaLedFontOrigin.Y = m_pMoireExtraBold36SpriteFont.LineSpacing;
                vecAlphaLedFontOrigin.X = m_pMoireExtraBold36SpriteFont.MeasureString(m_sbText[iScan - 1].ToString()).X * 0.5f;
                if (!m_bBlink)
                    pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_sbText[iScan - 1].ToString(), vecAlphaLedFontPosition, pTextColor, 0, vecAlphaLedFontOrigin, 1, SpriteEffects.None, 0);
                else
                    pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_sbText[iScan - 1].ToString(), vecAlphaLedFontPosition, pBlinkingTextColor, 0, vecAlphaLedFontOrigin, 1, SpriteEffects.None, 0);

                vecAlphaLedFontPosition.X -= 30;
            }
        }
        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
        {
            float fAngle = 0.1f;
            for (float fScan = 0; fScan < 2 * Math.PI; fScan += fAngle)
            {
                try
                {
                    Vector2 tempVec = new Vector2() { X = (float)(iRadius * Math.Cos(fScan)), Y = (float)(iRadius * Math.Sin(fScan)) } + vecCentrePosition;
                }
                catch (Exception e)
                {
                    m_sbText.Length = 0;
                    m_sbText.Append(e.Message);
                    m_sbText.Append(" - ");
                    m_sbText.Append(e.StackTrace);
                }
            }
        }
    }
}

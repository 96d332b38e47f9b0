/*
 * Runs the toilet safe mini-game, in which the player steers a thumbstick cursor onto arrows to
 * turn three numbered dials until they read a fixed combination. HandleInput only records the
 * request, either a dial and a direction or a cancel. Update carries it out through a state
 * machine held in m_pToiletSafeStateEnum: lights fade on, the screen waits, a dial turns one
 * degree per update, the code is checked, lights fade off, and finally the cell is hidden and the
 * screen closes. Dial angles live on actors in the shared level from CModelLocator, while the
 * clickable arrows are found through the CStage passed in. IsSuccess on the CMiniGame carries the
 * outcome back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Audio;


namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    class CToiletSafeScreen : CGameScreen
    {
        private const float c_fLightTransitionTime = 500;
        private const int c_iMaximumLedButtons = 5;

        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        private Texture2D m_pGameplayTexture;

        private Rectangle m_recButtonB = new Rectangle();
        private Rectangle m_recDotSource = new Rectangle();
        private Rectangle m_recHandSource = new Rectangle();
        private Rectangle m_recLightsOverlay = new Rectangle();

        private Color m_pMouseColor = Color.White;
       
        /// <summary>
        /// The cursor starts at the middle of the fixed 1280x720 layout that HandleInput clamps to
        /// and Draw covers.
        /// </summary>
        private Vector2 m_vecMousePosition = new Vector2(640, 360);

        private StringBuilder m_sbText = new StringBuilder(200);

        private CStage m_pCStage;
        private CMiniGame m_pCMiniGame;
        private ToiletSafeStateEnum m_pToiletSafeStateEnum;

        private TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        private List<int> m_iButtonPressList = new List<int>();

        /// <summary>
        /// Holds the degrees still to turn on the current dial: positive means clockwise and
        /// negative counterclockwise. RotateDial counts it toward zero.
        /// </summary>
        private int m_iTargetIncrementAngle = 0;
        /// <summary>
        /// Holds the level actor id of the dial being turned, as an EntitiesEnum value. HandleInput
        /// sets it before RotateDial reads it.
        /// </summary>
        private int m_iSelectedDial;

        /// <summary>
        /// Sets the opacity of the black overlay drawn over the whole screen: 1 is fully dark and 0
        /// fully lit. It starts dark.
        /// </summary>
        private float m_fLightsAlphaOffset = 1.0f;
        //------------------------------------------------------------------------------
        public CToiletSafeScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            // When this mini-game is opened we need to pass in the references
            this.m_pCStage = pCStage;
            this.m_pCMiniGame = pCMiniGame;

            // reset the dials
            CActor pCActor = pCLevel.FindActor((int)EntitiesEnum.RedDial);
            // Each dial starts at angle 0 whenever the screen opens, so a previous attempt's
            // positions do not carry over. The level must contain all three dial actors.
            pCActor.Angle = 0;
            pCActor = pCLevel.FindActor((int)EntitiesEnum.GreenDial);
            pCActor.Angle = 0;
            pCActor = pCLevel.FindActor((int)EntitiesEnum.BlueDial);
            pCActor.Angle = 0;

            // Zero transition times make the screen appear and leave at once; the visible fade
            // comes from the lights overlay instead.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        //------------------------------------------------------------------------------
        public override void LoadContent()
        {
            // With no dead zone the raw stick values come through, and HandleInput applies its own
            // 0.2 threshold on each axis.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.None);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            Game game = ScreenManager.Game;
            //
            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonTv);
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "Square");

            // ResetElapsedTime stops the game loop from running catch-up updates for the time
            // spent loading.
            game.ResetElapsedTime();

            return;
        }

        //------------------------------------------------------------------------------
        public override void UnloadContent()
        {
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();

            // Both motors are zeroed on unload so no rumble outlasts the mini-game.
            CInputState.SetVibration(pCPlayerIndex, 0f, 0f);
        }

        //------------------------------------------------------------------------------
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();

            // Pause this game
            if (pCInputState.PauseGame)
            {
                // Voice-over is paused before the pause menu is pushed on top, and this screen's
                // state is left untouched.
                CAudioRenderer.PauseVoiceOver();
                ScreenManager.AddScreen(new CPauseMenu());
                return;
            }

            // Handle the mouse command input
            if ( pCInputState.IsMenuSelect(pCPlayerIndex) )
            {
                // Selects in any other state, such as mid-turn or during a fade, are ignored. A
                // dial can't be turned again until the previous turn and its check have finished.
                if(m_pToiletSafeStateEnum == ToiletSafeStateEnum.WaitingForInput)
                {
                    // Was any of the dial arrows clicked?
                    CActor pCActor = m_pCStage.OnClick(m_vecMousePosition);
                    if (pCActor != null)
                    {
                        switch (pCActor.Name)
                        {
                            case "Red Dial Arrow - Left":
                            case "Red Dial Arrow - Right":
                                // Play dialing sound
                                CAudioRenderer.PlaySound("Safe.Dial.Turning");

                                m_iSelectedDial = (int)EntitiesEnum.RedDial;
                                // The arrow's name decides the direction: a name containing "Left"
                                // turns the dial counterclockwise, anything else clockwise.
                                m_pToiletSafeStateEnum = pCActor.Name.Contains("Left") ? ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize : ToiletSafeStateEnum.RotateDialClockwiseInitialize;
                                break;

                            case "Green Dial Arrow - Left":
                            case "Green Dial Arrow - Right":
                                // Play dialing sound
                                CAudioRenderer.PlaySound("Safe.Dial.Turning");

                                m_iSelectedDial = (int)EntitiesEnum.GreenDial;
                                m_pToiletSafeStateEnum = pCActor.Name.Contains("Left") ? ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize : ToiletSafeStateEnum.RotateDialClockwiseInitialize;
                                break;

                            case "Blue Dial Arrow - Left":
                            case "Blue Dial Arrow - Right":
                                // Play dialing sound
                                CAudioRenderer.PlaySound("Safe.Dial.Turning");

                                m_iSelectedDial = (int)EntitiesEnum.BlueDial;
                                m_pToiletSafeStateEnum = pCActor.Name.Contains("Left") ? ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize : ToiletSafeStateEnum.RotateDialClockwiseInitialize;
                                break;
                        }

                        return;
                    }
                }
            }
            // Is a command to exit this screen had?
            else if (pCInputState.IsMenuCancel(pCPlayerIndex))
            {
                // The result, once given, stands.
                if (m_pToiletSafeStateEnum != ToiletSafeStateEnum.TurnLightsOff && m_pToiletSafeStateEnum != ToiletSafeStateEnum.Exiting)
                {
                    m_pCMiniGame.IsSuccess = false;
                }
                // Any cancel, even in the middle of a turn, jumps straight to the fade-out, which
                // then exits the screen.
                m_pToiletSafeStateEnum = ToiletSafeStateEnum.TurnLightsOff;
            }
            else
            {
                // Handle the input of the GamePad
                {
                    // Track the X axis
                    if (Math.Abs(pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.X) > 0.2f)
                    {
                        // The cursor moves by 8 pixels times the stick deflection, so at most 8
                        // per update on each axis. It only moves on updates with no select or
                        // cancel.
                        m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.X * 8;

                        // Keep the mouse within the screens viewport
                        if (m_vecMousePosition.X > 1280 - m_recHandSource.Width)
                        {
                            // Clamping to 1280 minus the hand sprite's width keeps the whole
                            // cursor on screen. For example, a 64-wide sprite stops at X = 1216.
                            m_vecMousePosition.X = 1280 - m_recHandSource.Width;
                        }
                        else if (m_vecMousePosition.X < 0)
                        {
                            m_vecMousePosition.X = 0;
                        }
                    }

                    // Track the Y axis
                    if (Math.Abs(pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.Y) > 0.2f)
                    {
                        // The stick reports up as positive while screen Y grows downward, hence
                        // the subtraction.
                        m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.Y * 8;

                        // Keep the mouse within the screens viewport
                        if (m_vecMousePosition.Y > 720 - m_recHandSource.Height)
                        {
                            m_vecMousePosition.Y = 720 - m_recHandSource.Height;
                        }
                        else if (m_vecMousePosition.Y < 0)
                        {
                            m_vecMousePosition.Y = 0;
                        }
                    }
                }
            }

            return;
        }
        //------------------------------------------------------------------------------
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The state machine only steps while this screen is active and fully on, so it halts
            // while another screen such as the pause menu has focus.
            if (IsActive && ScreenState == VELRALIX.CherryPokePrison.GameStateManagement.ScreenState.Active)
            {
                switch (m_pToiletSafeStateEnum)
                {
                    case ToiletSafeStateEnum.TurnLightsOn:
                        // Fading is per update, not per elapsed time: 30 steps of 1/30 take the
                        // overlay from fully dark to clear.
                        m_fLightsAlphaOffset -= 1.0f / 30.0f;
                        if (m_fLightsAlphaOffset <= 0.0f)
                        {
                            m_fLightsAlphaOffset = 0.0f;
                            m_pToiletSafeStateEnum = ToiletSafeStateEnum.WaitingForInput;
                        }
                        break;

                    case ToiletSafeStateEnum.WaitingForInput:
                        // Was any of the dial arrows clicked?
                        if (m_pCStage.OnClick(m_vecMousePosition) != null)
                        {
                            m_pMouseColor = Color.Black;

                        }
                        else
                        {
                            m_pMouseColor = Color.White;
                        }
                        break;

                    #region Rotate Clockwise
                    case ToiletSafeStateEnum.RotateDialClockwiseInitialize:
                        // One press turns the dial 36 degrees, a tenth of a full turn, so each
                        // dial has ten positions.
                        m_iTargetIncrementAngle = 36;
                        m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDial;
                        break;

                    case ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize:
                        m_iTargetIncrementAngle = -36;
                        m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDial;
                        break;

                    case ToiletSafeStateEnum.RotateDial:
                        if (m_iTargetIncrementAngle > 0)
                        {
                            --m_iTargetIncrementAngle;
                            // The dial moves one degree per update, so a press takes 36 updates.
                            // An angle pushed above 360 drops back by 360, and one below 0 is
                            // raised by 360.
                            if ((pCLevel.FindActor(m_iSelectedDial).Angle += 1) > 360)
                            {
                                pCLevel.FindActor(m_iSelectedDial).Angle -= 360;
                            }
                        }
                        else if (m_iTargetIncrementAngle < 0)
                        {
                            ++m_iTargetIncrementAngle;
                            if ((pCLevel.FindActor(m_iSelectedDial).Angle -= 1) < 0)
                            {
                                pCLevel.FindActor(m_iSelectedDial).Angle += 360;
                            }
                        }
                        else
                        {
                            // The code is checked after every completed turn, so no separate
                            // confirm input is needed.
                            m_pToiletSafeStateEnum = ToiletSafeStateEnum.ValidatingCode;
                        }
                        break;
                    #endregion

                    // Each dial's digit is round((360 - angle) / 36). Red turned counterclockwise
                    // 7 times from 0 ends at 360 - 252 = 108, and (360 - 108) / 36 = 7; three
                    // clockwise turns also reach 108. Green needs angle 324 to read 1, and blue
                    // needs 216 to read 4. Angle 0 reads as 10 and angle 360 as 0.
                    case ToiletSafeStateEnum.ValidatingCode:
                        // Check if the triumvirate of dials is alligned correctly
                        if( ( Math.Round((360.0f - pCLevel.FindActor((int)EntitiesEnum.RedDial).Angle) / 36.0f) == 7.0 ) &&
                            ( Math.Round((360.0f - pCLevel.FindActor((int)EntitiesEnum.GreenDial).Angle) / 36.0f) == 1.0 ) &&
                            ( Math.Round((360.0f - pCLevel.FindActor((int)EntitiesEnum.BlueDial).Angle) / 36.0f) == 4.0 ) )
                        {
                            // Success is stored before the lights fade, so a cancel during the
                            // fade leaves it true.
                            m_pCMiniGame.IsSuccess = true;

                            // Play toilet sound
                            CAudioRenderer.PlaySound("Toilet.Flushing", false, 1.0f);

                            m_pToiletSafeStateEnum = ToiletSafeStateEnum.TurnLightsOff;
                        }
                        else
                        {
                            // A wrong combination just returns to waiting, with the dials left
                            // where they are.
                            m_pToiletSafeStateEnum = ToiletSafeStateEnum.WaitingForInput;
                        }
                        break;

                    case ToiletSafeStateEnum.TurnLightsOff:
                        // Mirrors TurnLightsOn: 30 updates take the overlay from clear to fully
                        // dark, after which Exiting runs.
                        m_fLightsAlphaOffset += 1.0f / 30.0f;
                        if (m_fLightsAlphaOffset >= 1.0f)
                        {
                            m_fLightsAlphaOffset = 1.0f;
                            m_pToiletSafeStateEnum = ToiletSafeStateEnum.Exiting;
                        }
                        break;

                    case ToiletSafeStateEnum.Exiting:
                        // Hide and disable the toilet cell entities
                        for (int i = (int)EntitiesEnum.ToiletCell; i <= (int)EntitiesEnum.ToiletCellExit; ++i)
                        {
                            // Each actor id from ToiletCell through ToiletCellExit inclusive is
                            // hidden and disabled. These EntitiesEnum values must therefore be
                            // contiguous, and each one must exist in the level.
                            CModelLocator.GetLevel().FindActor(i).Visible = false;
                            CModelLocator.GetLevel().FindActor(i).Enabled = false;
                        }

                        // remove this from the list of open mini-games
                        pCLevel.IsMiniGameOpen = false;

                        // The level's mini-game flag is cleared before the screen removes itself.
                        ExitScreen();
                        break;
                }
            }

            return;
        }

        //------------------------------------------------------------------------------
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color color = new Color(255, 255, 255) * TransitionAlpha;
            // The overlay is black scaled only by m_fLightsAlphaOffset, not by TransitionAlpha, so
            // the lights fade alone decides how dark the screen is.
            Color lightOffColor = new Color(0,0,0) * m_fLightsAlphaOffset;

            // Draw prison cell with trailer logic
            CViewLocator.GetTrailerRenderer().Draw(spriteBatch, color, m_pCStage, pGameTime);

            // The EXIT hint sits 128 pixels from the left and 72 above the bottom of the 1280x720
            // layout. Its label is vertically centred against the B-button icon.
            Vector2 position = new Vector2(128, 720 - (m_recButtonB.Height + 72));
            spriteBatch.Draw(m_pGameplayTexture, position, m_recButtonB, Color.White);
            position.X += m_recButtonB.Width + 5;
            position.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
            // An origin of (-1,-1) shifts the black copy one pixel right and down, giving the
            // white text drawn over it a drop shadow.
            Vector2 vecOrigin = new Vector2(-1, -1);
            spriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", position, Color.Black, 0.0f, vecOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", position, Color.White);

            // Draw the cursor
            spriteBatch.Draw(m_pGameplayTexture, m_vecMousePosition, m_recHandSource, m_pMouseColor * TransitionAlpha);

            // Draw light overlay
            spriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, lightOffColor);
        }
    }
}

/*
 * Runs a memory mini-game as a popup screen. A sequence of randomly chosen buttons, the actors
 * with ids 151 to 155, is flashed one at a time. The player repeats it by steering a hand cursor
 * with the left thumbstick and selecting buttons on the stage. HandleInput only records the chosen
 * button and sets m_pVendingStateEnum; Update advances that state machine with timers, plays
 * sounds and toggles actor visibility; Draw renders the stage, an exit prompt, the cursor and a
 * darkening overlay. The sequence length equals the level, which rises from 1 to 5 with each
 * cleared round and falls back to 1 on a wrong press; clearing level 5 marks the CMiniGame a
 * success and exits, while cancelling marks it failed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.Utilities;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    internal partial class CVendingMachineScreen : CGameScreen
    {
        #region Constants

        private const float c_fLightTransitionTime = 500.0f;
        /// <summary>
        /// Added to the base of 150, this gives 155, the highest id ValidatingButtonPress accepts.
        /// </summary>
        private const int c_iMaximumLedButtons = 5;

        #endregion

        #region Fields

        SpriteFont m_pMoire24SpriteFont;
        SpriteFont m_pMoireExtraBold36SpriteFont;
        Texture2D m_pGameplayTexture;

        /// <summary>
        /// Opacity of the full-screen black overlay drawn last in Draw: 0 leaves the scene
        /// untouched and 1 hides it; it starts at 0.
        /// </summary>
        float m_fLightsAlphaOffset;

        /// <summary>
        /// Toggled every 250 ms during the victory blink; true means the next toggle turns all
        /// buttons on.
        /// </summary>
        bool m_bBlink;
        /// <summary>
        /// Actor id of the button the player last selected, set in HandleInput.
        /// </summary>
        int m_iButtonPress;
        /// <summary>
        /// One-based position in m_iButtonPressList of the button being flashed.
        /// </summary>
        int m_iSequence;

        Rectangle m_recButtonB = new Rectangle();
        Rectangle m_recDotSource = new Rectangle();
        Rectangle m_recHandSource = new Rectangle();
        Rectangle m_recLightsOverlay = new Rectangle();

        TimeSpan m_tsButtonPressDelay = TimeSpan.Zero;
        TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
        TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        Color m_pMouseColor = Color.White;

        CStage m_pCStage;
        CMiniGame m_pCMiniGame;
        /// <summary>
        /// Starts with the pause before the first sequence.
        /// </summary>
        VendingStateEnum m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;

        /// <summary>
        /// Ids still to be pressed, in order; a correct press removes the head, so index 0 is the
        /// next expected button.
        /// </summary>
        List<int> m_iButtonPressList = new List<int>();
        /// <summary>
        /// Also the length of each generated sequence; it runs from 1 to 5.
        /// </summary>
        int m_iLevel;

        /// <summary>
        /// The cursor starts at the centre of the screen, at (640, 360).
        /// </summary>
        Vector2 m_vecMousePosition = new Vector2(1280 * 0.5f, 720 * 0.5f);
        StringBuilder m_sbText = new StringBuilder(200);

        #endregion

        #region Initializers

        public CVendingMachineScreen(CStage pCStage, CMiniGame pCMiniGame)
            : base()
        {
            //Set State
            this.IsPopup = true;
            this.m_pCStage = pCStage;
            this.m_pCMiniGame = pCMiniGame;

            //Set Level
            this.m_iLevel = 1;

            // Zero transition times give this popup no fade-in or fade-out.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.0f);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.0f);
        }

        public override void LoadContent()
        {
            // Stick values use a circular dead zone, applied to the stick's combined X and Y
            // magnitude.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            this.m_pMoire24SpriteFont = Views.Factory.CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            this.m_pMoireExtraBold36SpriteFont = Views.Factory.CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            this.m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gameplay);

            //Turn cube on
            for (int i = 151; i < 156; i++)
                CModelLocator.GetLevel().FindActor(i).Enabled = true;

            // Source rectangles are looked up by name in the gameplay sprite sheet; Draw and the
            // cursor clamping in HandleInput use their sizes.
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Square");

            // Drops the time spent loading, so the first Update after loading does not get a large
            // elapsed time.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Sets both vibration motors to zero for the active player when the screen unloads.
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
        }

        #endregion

        #region HandleInput

        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex ePlayerIndex = CServiceLocator.GetPlayerIndex();

            // Pause is checked first, so a frame with pause and another button only opens the
            // pause menu.
            if (pCInputState.PauseGame)
            {
                CAudioRenderer.PauseVoiceOver();

                this.ScreenManager.AddScreen(new CPauseMenu());
            }
            else if (pCInputState.IsMenuSelect(ePlayerIndex))
            {
                // Selection only counts in WaitingForInput, not while the sequence is shown or a
                // press is being checked.
                if (m_pVendingStateEnum == VendingStateEnum.WaitingForInput)
                {
                    // Hit-tests the stage under the cursor; the count check means a press is only
                    // taken while an entry is left to match.
                    CActor pCActor = this.m_pCStage.OnClick(m_vecMousePosition);
                    if (pCActor != null && m_iButtonPressList.Count > 0)
                    {
                        // Maps the actor's name to its button id; any other actor name leaves the
                        // state unchanged.
                        switch (pCActor.Name)
                        {
                            case "Red":
                                m_iButtonPress = 151;
                                this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                            case "Orange":
                                m_iButtonPress = 152;
                                this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                            case "Pink":
                                m_iButtonPress = 153;
                                this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                            case "Blue":
                                m_iButtonPress = 154;
                                this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                            case "Green":
                                m_iButtonPress = 155;
                                this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                        }
                    }
                }
            }
            else if (pCInputState.IsMenuCancel(ePlayerIndex))
            {
                // Cancel works in every state: it marks the mini-game failed, and the Exiting
                // state then removes the screen.
                this.m_pCMiniGame.IsSuccess = false;
                this.m_pVendingStateEnum = VendingStateEnum.Exiting;
            }
            else
            {
                // Deflection beyond 0.2 moves the cursor up to 8 pixels per update; a deflection
                // of 0.5, for example, moves it 4 pixels.
                if (Math.Abs(pCInputState.CurrentGamePadStates[(int)ePlayerIndex].ThumbSticks.Left.X) > 0.2f)
                {
                    m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)ePlayerIndex].ThumbSticks.Left.X * 8.0f;

                    // Clamped so the whole hand sprite stays inside the 1280 pixel width.
                    if (m_vecMousePosition.X > 1280 - m_recHandSource.Width)
                    {
                        m_vecMousePosition.X = 1280 - m_recHandSource.Width;
                    }
                    else if (m_vecMousePosition.X < 0)
                    {
                        m_vecMousePosition.X = 0;
                    }
                }

                if (Math.Abs(pCInputState.CurrentGamePadStates[(int)ePlayerIndex].ThumbSticks.Left.Y) > 0.2f)
                {
                    // Subtracted because pushing the stick up gives a positive value while screen
                    // Y grows downward.
                    m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)ePlayerIndex].ThumbSticks.Left.Y * 8.0f;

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
        #endregion

        #region Update

        /// <summary>
        /// Calls base.Update first, then takes at most one step of the state machine per call, and
        /// only while this screen is active and in ScreenState.Active.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (this.IsActive && this.ScreenState == ScreenState.Active)
            {
                switch (m_pVendingStateEnum)
                {
                    // Each update moves the overlay 1/30 toward transparent; at the game's 60 Hz
                    // fixed step, a full fade from 1 takes 30 updates, or half a second.
                    case VendingStateEnum.TurnLightsOn:
                        m_fLightsAlphaOffset -= 1.0f / 30.0f;
                        if (m_fLightsAlphaOffset <= 0.0f)
                        {
                            m_fLightsAlphaOffset = 0.0f;

                            m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                        }
                        break;
                    // Waits just over 2 seconds of game time before building the next sequence.
                    case VendingStateEnum.ChooseFlashSequenceInitialize:

                        this.m_tsButtonPressDelay += pGameTime.ElapsedGameTime;
                        if (this.m_tsButtonPressDelay > TimeSpan.FromSeconds(2.0f))
                        {
                            m_tsButtonPressDelay = TimeSpan.Zero;
                            m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceProcess;
                        }
                        break;
                    // Builds a fresh sequence of m_iLevel ids, each a truncated random value added
                    // to 151, the lowest button id; level 3, for example, yields three ids, which
                    // may repeat.
                    case VendingStateEnum.ChooseFlashSequenceProcess:

                        this.m_iButtonPressList.Clear();
                        for (int i = 0; i < m_iLevel; i++)
                        {
                            int iRandom = 151 + (int)CRandonUtility.RandomBetween(0.0f, 5.0f);
                            this.m_iButtonPressList.Add(iRandom);
                        }

                        m_iSequence = 1;
                        this.m_tsButtonPressDelay = TimeSpan.Zero;
                        m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceInitialize;
                        break;
                    case VendingStateEnum.FlashButtonSequenceInitialize:

                        m_tsButtonPressDelay = TimeSpan.Zero;
                        CAudioRenderer.PlaySound("Keypad.Tone");
                        // Lights the current entry; the Process state turns it off again.
                        pCLevel.FindActor(this.m_iButtonPressList[m_iSequence - 1]).Visible = true;
                        this.m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceProcess;
                        break;
                    // Each button stays lit for just over a second. With three entries m_iSequence
                    // runs 1, 2, 3 and then becomes 4, which exceeds the count and hands over to
                    // WaitingForInput.
                    case VendingStateEnum.FlashButtonSequenceProcess:
                        m_tsButtonPressDelay += pGameTime.ElapsedGameTime;

                        if (this.m_tsButtonPressDelay > TimeSpan.FromSeconds(1.0f))
                        {
                            pCLevel.FindActor(this.m_iButtonPressList[m_iSequence - 1]).Visible = false;
                            m_iSequence++;

                            if (m_iSequence > m_iButtonPressList.Count)
                            {
                                m_pVendingStateEnum = VendingStateEnum.WaitingForInput;
                            }
                            else
                            {
                                m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceInitialize;
                            }
                        }
                        break;
                    // Only changes the cursor colour: black while it is over an actor the stage
                    // reports, white otherwise.
                    case VendingStateEnum.WaitingForInput:
                        CActor pCActor = this.m_pCStage.OnClick(m_vecMousePosition);

                        if (pCActor != null)
                        {
                            this.m_pMouseColor = Color.Black;
                        }
                        else
                        {
                            this.m_pMouseColor = Color.White;
                        }
                        break;
                    case VendingStateEnum.DisplayButtonPressInitialize:

                        // The sound is chosen against the head of the list before validation, so a
                        // wrong press sounds the reject alarm while it is still lit.
                        if (this.m_iButtonPressList[0] == this.m_iButtonPress)
                        {
                            CAudioRenderer.PlaySound("Keypad.Tone");
                        }
                        else
                        {
                            CAudioRenderer.PlaySound("Alarm.Code.Rejected");
                        }
                        pCLevel.FindActor(this.m_iButtonPress).Visible = true;
                        this.m_tsButtonPressDelay = TimeSpan.Zero;
                        this.m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressProcess;
                        break;
                    case VendingStateEnum.DisplayButtonPressProcess:

                        this.m_tsButtonPressDelay += pGameTime.ElapsedGameTime;
                        // The pressed button stays lit for just over a second before the press is
                        // judged.
                        if (this.m_tsButtonPressDelay > TimeSpan.FromSeconds(1.0f))
                        {
                            pCLevel.FindActor(this.m_iButtonPress).Visible = false;
                            this.m_tsButtonPressDelay = TimeSpan.Zero;
                            this.m_pVendingStateEnum = VendingStateEnum.ValidatingButtonPress;
                        }
                        break;
                    case VendingStateEnum.ValidatingButtonPress:

                        // Ids above 150 plus c_iMaximumLedButtons end in an exception.
                        if (this.m_iButtonPress > c_iMaximumLedButtons + 150)
                        {
                            throw new Exception("Error: Button Exceeds the Maximum!");
                        }
                        else if (this.m_iButtonPressList[0] == this.m_iButtonPress)
                        {
                            // A correct press consumes the head; if entries remain the player
                            // presses again, and an empty list finishes the round.
                            this.m_iButtonPressList.RemoveAt(0);
                            if (m_iButtonPressList.Count > 0)
                            {
                                this.m_pVendingStateEnum = VendingStateEnum.WaitingForInput;
                            }
                            else
                            {
                                // Level 5 is the last round; below it the level rises by one, and
                                // a longer sequence follows after the 2 second pause.
                                if (m_iLevel == 5)
                                {
                                    this.m_pVendingStateEnum = VendingStateEnum.VictoryFlashStart;
                                }
                                else
                                {
                                    m_iLevel += 1;
                                    this.m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                                }
                            }
                        }
                        else
                        {
                            // A wrong press restarts the game from a one-button sequence.
                            m_iLevel = 1;
                            this.m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                        }
                        break;
                    case VendingStateEnum.VictoryFlashStart:

                        this.m_pVendingStateEnum = VendingStateEnum.VictoryFlashProcess;
                        CAudioRenderer.PlaySound("Alarm.Code.Accepted");
                        break;
                    case VendingStateEnum.VictoryFlashProcess:

                        // The 4 second total and the 250 ms blink interval are timed separately;
                        // all five buttons toggle together, about sixteen times, before success is
                        // reported.
                        this.m_tsValidatingTimerDelay += pGameTime.ElapsedGameTime;
                        this.m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                        if (this.m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(250.0f))
                        {
                            if (m_bBlink == true)
                            {
                                for (int i = 151; i < 156; i++)
                                {
                                    CModelLocator.GetLevel().FindActor(i).Visible = true;
                                }
                                m_bBlink = false;
                            }
                            else
                            {
                                for (int i = 151; i < 156; i++)
                                {
                                    CModelLocator.GetLevel().FindActor(i).Visible = false;
                                }
                                m_bBlink = true;
                            }
                            this.m_tsBlinkTimerDelay = TimeSpan.Zero;
                        }

                        if (this.m_tsValidatingTimerDelay > TimeSpan.FromMilliseconds(4000.0f))
                        {
                            this.m_pCMiniGame.IsSuccess = true;
                            this.m_pVendingStateEnum = VendingStateEnum.Exiting;
                        }

                        break;
                    // Counterpart of TurnLightsOn: it darkens the overlay to fully opaque over 30
                    // updates and then exits.
                    case VendingStateEnum.TurnLightsOff:

                        this.m_fLightsAlphaOffset += 1.0f / 30.0f;
                        if (this.m_fLightsAlphaOffset >= 1.0f)
                        {
                            this.m_fLightsAlphaOffset = 1.0f;
                            this.m_pVendingStateEnum = VendingStateEnum.Exiting;
                        }
                        break;
                    case VendingStateEnum.Exiting:

                        //Turn cube off
                        for (int i = 151; i < 156; i++)
                        {
                            // Hidden and disabled, undoing the enabling done in LoadContent.
                            CModelLocator.GetLevel().FindActor(i).Visible = false;
                            CModelLocator.GetLevel().FindActor(i).Enabled = false;
                        }

                        // Cleared before ExitScreen, so the level no longer treats a mini-game as
                        // open.
                        pCLevel.IsMiniGameOpen = false;
                        base.ExitScreen();
                        break;
                }
            }
        }
        #endregion

        #region Draw

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = base.ScreenManager.SpriteBatch;
            Color pColor = new Color(255, 255, 255) * base.TransitionAlpha;
            Color pColorLightOverlay = new Color(0, 0, 0) * m_fLightsAlphaOffset;

            Vector2 origin = new Vector2(0, 0);
            Vector2 v2Position = new Vector2(0, 0);

            // The stage, with the button actors whose visibility Update toggles, is drawn first,
            // under the prompt and cursor.
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, pColor, m_pCStage, pGameTime);

            v2Position.X = 128;
            // The B button icon sits 128 pixels from the left and 72 pixels above the bottom edge.
            v2Position.Y = 720 - (m_recButtonB.Height + 72);

            pSpriteBatch.Draw(this.m_pGameplayTexture, v2Position, m_recButtonB, Color.White);

            v2Position.X += m_recButtonB.Width + 5;
            // Centres the text vertically on the icon, using half the difference between the icon
            // height and the font's line spacing.
            v2Position.Y += ((m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f);

            // An origin of (-1, -1) shifts the black copy one pixel right and down, giving the
            // white text drawn next a drop shadow.
            origin = new Vector2(-1.0f, -1.0f);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", v2Position, Color.Black, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", v2Position, Color.White);

            // The cursor is drawn after the prompt so it lies on top of it, tinted with the hover
            // colour.
            pSpriteBatch.Draw(this.m_pGameplayTexture, m_vecMousePosition, m_recHandSource, this.m_pMouseColor * base.TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            // The overlay covers the whole screen last, with its alpha taken from
            // m_fLightsAlphaOffset, so at 0 it is invisible.
            pSpriteBatch.Draw(this.m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, pColorLightOverlay, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
        }
        #endregion
    }
}

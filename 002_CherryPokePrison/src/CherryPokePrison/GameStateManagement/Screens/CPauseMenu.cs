/*
 * Runs the pause popup as a small state machine. While Processing, it moves the selection and
 * fires entries. Choosing Quit switches to FadingToBlack, which darkens the whole screen over
 * about half a second. Exiting then removes every screen above the main menu, this one included.
 * Because this is a popup, the paused screen below is still drawn behind a partial fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The popup menu over the paused map, stage or mini-game: resume, the controls, the map, or quit to the main menu.
    /// </summary>
    internal class CPauseMenu : CMenuScreen
    {
        #region Fields

        private PauseMenuStateEnum m_pPauseMenuStateEnum = PauseMenuStateEnum.Processing;
        /// <summary>
        /// Alpha of the final black cover; it stays 0 until Quit is chosen and grows to 1 during
        /// the fade.
        /// </summary>
        private float m_fFadeAlpha;

        #endregion Fields

        #region Initialization

        public CPauseMenu() : base("PAUSED")
        {
            IsPopup = true;
            // Shorter than the 0.5-second default of CMenuScreen, so the pause menu opens and
            // closes quickly.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            CMenuEntryLabel lResumeMenuEntryLabel = new CMenuEntryLabel("Resume", false);
            CMenuEntryLabel lControlsMenuEntryLabel = new CMenuEntryLabel("Controls", false);
            CMenuEntryLabel lMapMenuEntryLabel = new CMenuEntryLabel("Map", false);
            CMenuEntryLabel lQuitMenuEntryLabel = new CMenuEntryLabel("Quit", false);

            // Entry indexes follow the order of the adds below: Resume 0, Controls 1, Map 2, Quit
            // 3.
            lResumeMenuEntryLabel.Selected += (sender, e) => OnCancel();
            lControlsMenuEntryLabel.Selected += (sender, e) => ScreenManager.AddScreen(new CControllerScreen(true));
            lMapMenuEntryLabel.Selected += (sender, e) => ScreenManager.AddScreen(new CMapScreen(CModelLocator.GetLevel().GetPlayer().Location));
            lQuitMenuEntryLabel.Selected += (sender, e) => m_pPauseMenuStateEnum = PauseMenuStateEnum.FadingToBlack;

            MenuEntryList.Add(lResumeMenuEntryLabel);
            MenuEntryList.Add(lControlsMenuEntryLabel);
            MenuEntryList.Add(lMapMenuEntryLabel);
            MenuEntryList.Add(lQuitMenuEntryLabel);
        }

        #endregion Initialization

        #region HandleInput Method

        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex lPlayerIndex = CServiceLocator.GetPlayerIndex();

            // Once Quit has been chosen, input is ignored, so nothing else can be selected during
            // the fade.
            if (m_pPauseMenuStateEnum != PauseMenuStateEnum.Processing)
            {
                return;
            }

            // The selection stops at the first and last entries instead of wrapping round.
            if (pCInputState.IsMenuUp(lPlayerIndex) && m_iSelectedEntry > 0)
            {
                m_iSelectedEntry--;
                CAudioRenderer.PlaySound("Beer.Bottle.Open");
            }
            else if (pCInputState.IsMenuDown(lPlayerIndex) && m_iSelectedEntry < m_pIMenuEntry.Count - 1)
            {
                m_iSelectedEntry++;
                CAudioRenderer.PlaySound("Beer.Bottle.Open");
            }
            else if (pCInputState.IsNewButtonPress(Buttons.B, lPlayerIndex) || pCInputState.IsNewButtonPress(Buttons.Start, lPlayerIndex))
            {
                // B or Start resumes play by exiting this screen over its 0.2-second transition.
                OnCancel();
            }
            else if (pCInputState.IsNewButtonPress(Buttons.A, lPlayerIndex))
            {
                OnSelectEntry(m_iSelectedEntry);
            }
        }

        #endregion HandleInput Method

        #region Update Method

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (m_pPauseMenuStateEnum == PauseMenuStateEnum.FadingToBlack)
            {
                // Two alpha units a second, so reaching 1 takes about 0.5 s, for example ten 50 ms
                // frames.
                m_fFadeAlpha += (float)gameTime.ElapsedGameTime.TotalSeconds * 2;

                if (m_fFadeAlpha >= 1)
                {
                    m_pPauseMenuStateEnum = PauseMenuStateEnum.Exiting;
                }
            }
            else if (m_pPauseMenuStateEnum == PauseMenuStateEnum.Exiting)
            {
                // Removes this screen as well, since it is not a main menu screen, so this branch
                // runs only once.
                ScreenManager.ExitToMainMenu();
            }
        }

        #endregion Update Method

        #region Draw Method

        public override void Draw(GameTime pGameTime)
        {
            SpriteFont pSpriteFont = ScreenManager.Font;
            Vector2 vecPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.5f, 220);

            // Darkens the screens drawn below, up to two thirds black when the menu is fully on.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The title is centred on its width, one and a half line spacings above y = 220.
            ScreenManager.SpriteBatch.DrawString(pSpriteFont, "PAUSED", vecPosition - new Vector2(pSpriteFont.MeasureString("PAUSED").X * 0.5f, pSpriteFont.LineSpacing * 1.5f), Color.White * TransitionAlpha);

            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                IMenuEntry menuEntry = m_pIMenuEntry[i];

                // The position moves down before each entry is drawn, so the first entry lands
                // below 220 rather than on it.
                vecPosition.Y += menuEntry.GetHeight(this) * 1.25f;
                menuEntry.Draw(this, vecPosition - new Vector2(menuEntry.GetWidth(this) * 0.5f, 0), IsActive && i == m_iSelectedEntry, false, pGameTime);
            }

            // Drawn last so that it covers the menu as well; at 0 it has no effect.
            ScreenManager.FadeBackBufferToBlack(m_fFadeAlpha);
        }

        #endregion Draw Method
    }
}

/*
 * Shows a full-screen purchase advertisement with an exit prompt, and swaps the background music
 * for a dedicated sound while it is up. LoadContent fetches the font, background texture and
 * back-button sprite rectangle, then starts that sound. Draw and DrawMenu use those assets to
 * paint the background and the prompt. HandleInput closes the screen on cancel, Back or A, and
 * starts the purchase flow on X. Update also closes the screen once the game is no longer in trial
 * mode. The closing paths in HandleInput and Update stop the sound and resume the music before
 * calling ExitScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Managers;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Locator;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    class CPurchaseScreen : CGameScreen
    {
        #region Constructor

        public CPurchaseScreen() 
        {
            // Half-second fades in both directions drive TransitionAlpha, which every draw call
            // here multiplies into its colour.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
        }

        #endregion

        #region LoadContent

        /// <summary>
        /// Load the game's content.
        /// </summary>
        public override void LoadContent()
        {
            // The null check reuses an existing manager; UnloadContent nulls it, so a later load
            // builds a fresh one.
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(this.ScreenManager.Game.Services, "Content");
            }

            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            //Get fonts
            m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);

            // This texture loads through the game's shared content manager rather than this
            // screen's own, so UnloadContent does not release it.
            m_pStarchonTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures/Backgrounds/Ad-CPPPurchase");

            // Only the source rectangle is kept; DrawMenu fetches the matching sheet texture each
            // frame.
            m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.HUD_SpriteSheet, "xbox - Controller - Button Back");

            // The close branches in HandleInput and Update stop this sound and resume the music.
            CAudioRenderer.PauseXactMusic();
            CAudioRenderer.PlaySoundInstance("Purchase.CPP", false, 1.0f);

            //Clear the update frames
            this.ScreenManager.Game.ResetElapsedTime();
        }

        #endregion

        #region UnloadContent

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Nulling after Unload lets the check in LoadContent recreate the manager if the
            // screen loads again.
            m_pContentManager.Unload();
            m_pContentManager = null;
        }
        #endregion

        #region HandleInput

        /// <summary>
        /// Responds to user input, leaving the screen or opening the marketplace.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            //Every screen is working off the main players index, use it.
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();

            // We cancel the current menu screen if the user presses the back button.
            if (pCInputState.IsMenuCancel(pCPlayerIndex))
            {
                CAudioRenderer.StopSound("Purchase.CPP");
                CAudioRenderer.ResumeXactMusic();
                ExitScreen();
                return;
            }

            // Requiring pressed now and released last frame fires once per press, so holding Back
            // does not repeat; the player index doubles as the array slot.
            if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].Buttons.Back == ButtonState.Pressed &&
                pCInputState.LastGamePadStates[(int)pCPlayerIndex].Buttons.Back == ButtonState.Released)
            {
                CAudioRenderer.StopSound("Purchase.CPP");
                CAudioRenderer.ResumeXactMusic();
                ExitScreen();
                return;
            }

            // A closes the screen exactly as Back does.
            if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].Buttons.A == ButtonState.Pressed &&
                pCInputState.LastGamePadStates[(int)pCPlayerIndex].Buttons.A == ButtonState.Released)
            {
                CAudioRenderer.StopSound("Purchase.CPP");
                CAudioRenderer.ResumeXactMusic();
                ExitScreen();
                return;
            }

            // X keeps the screen open and hands off to BuyGame.
            if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].Buttons.X == ButtonState.Pressed &&
                 pCInputState.LastGamePadStates[(int)pCPlayerIndex].Buttons.X == ButtonState.Released)
            {
                BuyGame();
                return;
            }

            if (pCInputState.IsMenuDown(pCPlayerIndex))
            {
                return;
            }

            if (pCInputState.IsMenuUp(pCPlayerIndex))
            {
                return;
            }

            if (pCInputState.IsMenuSelect(pCPlayerIndex))
            {
                return;
            }
        }

        /// <summary>
        /// Unlike the HandleInput exits, this path calls ExitScreen without stopping the sound or
        /// resuming the music.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }

        #endregion

        #region Private

        private void BuyGame()
        {
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();

            // If the check passes, the marketplace opens for this player; otherwise an alert
            // screen is pushed on top and this screen stays underneath.
            if (pCPlayerIndex.CanBuyGame())
            {
                Guide.ShowMarketplace(pCPlayerIndex);
            }
            else
            {
                ScreenManager.AddScreen(new CAlertMenu("IN ORDER TO UNLOCK THE FULL\nVERSION OF THIS GAME, YOU\nMUST BE LOGGED INTO XBOX\nLIVE WITH A GAMERTAG THAT\nIS ABLE TO MAKE PURCHASES."));
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first so IsActive and ScreenState reflect this frame before the
            // trial check.
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Leave once the full game has been bought.
            if (IsActive && ScreenState == ScreenState.Active &&
                Guide.IsTrialMode == false)
            {
                // This runs only while the screen is active and fully transitioned on, so it
                // cannot fire mid-fade.
                CAudioRenderer.StopSound("Purchase.CPP");
                CAudioRenderer.ResumeXactMusic();

                ExitScreen();
            }
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            //Get the common variables
            SpriteBatch pCSpriteBatch = ScreenManager.SpriteBatch;

            pCSpriteBatch.Draw(m_pStarchonTexture, Vector2.Zero,
                Color.White * TransitionAlpha);

            DrawMenu(pGameTime);
        }

        private void DrawMenu(GameTime pGameTime)
        {
            //Get the common variables
            SpriteBatch pCSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 pCPosition = new Vector2();
            Vector2 pCDropShadowOffset = new Vector2(1f, 1f);

            Texture2D pCSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.HUD_SpriteSheet);

            //draw the back button image
            pCPosition.X = 126f;
            // The button's bottom edge sits at y 648; a 40-pixel-tall button would have its top at
            // 608.
            pCPosition.Y = 648 - m_recBackButton.Height;

            pCSpriteBatch.Draw(pCSpriteSheetTexture, pCPosition, m_recBackButton, Color.White * TransitionAlpha);

            // The label starts 5 pixels right of the icon.
            pCPosition.X += m_recBackButton.Width + 5f;
            // Text height is subtracted, then 2 added, so a 30-pixel label starts at 620 and ends
            // at 650, just below the icon's bottom edge.
            pCPosition.Y = 648 - m_pCMoireExtraBold24SpriteFont.MeasureString("EXIT").Y + 2f;

            // The origin of -(1,1) shifts the black copy one pixel right and down, and the white
            // text drawn next sits on top as a drop shadow.
            pCSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", pCPosition, Color.Black * TransitionAlpha, 0, -pCDropShadowOffset, 1.0000f, SpriteEffects.None, 0);
            pCSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", pCPosition, Color.White * TransitionAlpha);
        }

        #endregion

        #region Variables

        private SpriteFont m_pCMoireExtraBold24SpriteFont;
        private ContentManager m_pContentManager;
        private PlayerIndex m_pPlayerIndex;
        private Texture2D m_pStarchonTexture;

        Rectangle m_recBackButton = Rectangle.Empty;

        #endregion
    }
}

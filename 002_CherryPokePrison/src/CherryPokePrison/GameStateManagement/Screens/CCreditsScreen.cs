/*
 * Shows a column of centred text lines over the title picture, and exits when the player named by
 * the service locator confirms or cancels. The parameterless constructor shows the fixed credits;
 * the protected one lets a derived screen show other lines the same way.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Factory;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The game's credits; A, B or Back leaves.
    /// </summary>
    internal class CCreditsScreen : CGameScreen
    {
        #region Fields

        private static readonly string[] m_aCredits = { "CREDITS", "", "CHERRY POKE PRISON", "A VELRALIX GAME", "", "THANK YOU FOR PLAYING!" };
        private string[] m_aLines;
        private Texture2D m_pTitleTexture;

        #endregion Fields

        #region Initialization

        public CCreditsScreen() : this(m_aCredits)
        {
        }

        /// <summary>
        /// A screen of lines of text over the title picture.
        /// </summary>
        protected CCreditsScreen(string[] aLines)
        {
            m_aLines = aLines;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            m_pTitleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures\\Backgrounds\\Title.Screen");
        }

        #endregion Initialization

        #region Implementation

        public override void HandleInput(CInputState pCInputState)
        {
            // Input is read for this one player only, not for all four.
            PlayerIndex lPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.IsNewButtonPress(Buttons.A, lPlayerIndex) || pCInputState.IsMenuCancel(lPlayerIndex))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont pSpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            // Lines start 160 pixels down, centred on the middle of the viewport.
            Vector2 vecPosition = new Vector2(pViewport.Width * 0.5f, 160);

            pSpriteBatch.Draw(m_pTitleTexture, new Rectangle(0, 0, pViewport.Width, pViewport.Height), Color.White * TransitionAlpha);

            foreach (string sLine in m_aLines)
            {
                // Each line is shifted left by half its measured width, which centres it.
                pSpriteBatch.DrawString(pSpriteFont, sLine, vecPosition - new Vector2(pSpriteFont.MeasureString(sLine).X * 0.5f, 0), Color.White * TransitionAlpha);
                // The step is taken for empty lines too, so they leave blank rows; with a line
                // spacing of 40, lines fall 50 pixels apart, and the sixth lands at 410.
                vecPosition.Y += pSpriteFont.LineSpacing * 1.25f;
            }
        }

        #endregion Implementation
    }
}

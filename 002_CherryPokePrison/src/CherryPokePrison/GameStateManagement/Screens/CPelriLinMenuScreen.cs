using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Factory;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The "Other Games" screen; B or Back leaves.
    /// </summary>
    internal class CPelriLinMenuScreen : CGameScreen
    {
        #region Fields

        private Texture2D m_pTitleTexture;

        #endregion Fields

        #region Initialization

        public CPelriLinMenuScreen()
        {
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
            if (pCInputState.IsMenuCancel(CServiceLocator.GetPlayerIndex()))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont pSpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;

            pSpriteBatch.Draw(m_pTitleTexture, new Rectangle(0, 0, pViewport.Width, pViewport.Height), Color.White * TransitionAlpha);
            pSpriteBatch.DrawString(pSpriteFont, "OTHER GAMES", new Vector2((pViewport.Width - pSpriteFont.MeasureString("OTHER GAMES").X) * 0.5f, 200), Color.White * TransitionAlpha);
        }

        #endregion Implementation
    }
}

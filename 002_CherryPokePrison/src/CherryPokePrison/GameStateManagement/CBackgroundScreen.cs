/*
 * Draws the title picture stretched over the whole viewport as the bottom layer of the stack, and
 * loads that picture when the screen manager adds the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The title picture behind the screens above it.
    /// </summary>
    public class CBackgroundScreen : CGameScreen
    {
        #region Fields

        private Texture2D m_pTitleTexture;

        #endregion Fields

        #region Implementation

        public override void LoadContent()
        {
            m_pTitleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures\\Backgrounds\\Title.Screen");
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;

            // The white tint times TransitionAlpha fades the picture in and out with the screen's
            // transition; the sprite batch is already open.
            ScreenManager.SpriteBatch.Draw(m_pTitleTexture, new Rectangle(0, 0, pViewport.Width, pViewport.Height), Color.White * TransitionAlpha);
        }

        #endregion Implementation
    }
}

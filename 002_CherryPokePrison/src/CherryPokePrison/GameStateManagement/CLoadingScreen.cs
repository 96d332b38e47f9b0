/*
 * Switches between sets of screens: Load asks every current screen to exit and pushes a loading
 * screen. That screen waits in Update until it is the only one left, then swaps itself for the
 * screens to load. While it waits, it may show a centred LOADING... text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Views.Factory;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// Lets the screens there are transition off, then adds the screens to load.
    /// </summary>
    public class CLoadingScreen : CGameScreen
    {
        #region Fields

        private bool m_bLoadingIsSlow;
        private CGameScreen[] m_pCScreensToLoad;

        #endregion Fields

        #region Initialization

        private CLoadingScreen(bool bLoadingIsSlow, CGameScreen[] pCScreensToLoad)
        {
            m_bLoadingIsSlow = bLoadingIsSlow;
            m_pCScreensToLoad = pCScreensToLoad;
        }

        public static void Load(CScreenManager pCScreenManager, bool bLoadingIsSlow, params CGameScreen[] pCScreensToLoad)
        {
            // GetScreens returns a copy, so screens with no off transition can remove themselves
            // during this loop.
            foreach (CGameScreen pCGameScreen in pCScreenManager.GetScreens())
            {
                pCGameScreen.ExitScreen();
            }

            pCScreenManager.AddScreen(new CLoadingScreen(bLoadingIsSlow, pCScreensToLoad));
        }

        #endregion Initialization

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // One screen left means every other screen has finished transitioning off and been
            // removed.
            if (ScreenManager.GetScreens().Length == 1)
            {
                ScreenManager.RemoveScreen(this);

                foreach (CGameScreen pCGameScreen in m_pCScreensToLoad)
                {
                    ScreenManager.AddScreen(pCGameScreen);
                }

                // Keeps the time spent waiting and loading from counting as the next frame's
                // elapsed time.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (m_bLoadingIsSlow)
            {
                SpriteFont pSpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
                Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
                // Centres the text: with a 1280x720 viewport and a 300x40 string, the position is
                // (490, 340).
                Vector2 vecPosition = (new Vector2(pViewport.Width, pViewport.Height) - pSpriteFont.MeasureString("LOADING...")) / 2;

                ScreenManager.SpriteBatch.DrawString(pSpriteFont, "LOADING...", vecPosition, Color.White * TransitionAlpha);
            }
        }

        #endregion Update and Draw
    }
}

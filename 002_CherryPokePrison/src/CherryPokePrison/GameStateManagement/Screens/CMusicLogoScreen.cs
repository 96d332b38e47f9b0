/*
 * Shows a centered logo that grows and fades in during the transition. After 2600 ms of fully
 * active time it hands over to a loading screen for the background and start screens. The screen
 * owns a private ContentManager, created in LoadContent and disposed with the logo in
 * UnloadContent, so the logo lives only as long as this screen.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    #region Using Statements

    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    #endregion Using Statements

    internal class CMusicLogoScreen : CGameScreen
    {
        #region Fields

        /// <summary>
        /// The delay in milliseconds, compared against m_pElapsedTimeSpan, which only accumulates
        /// while the screen is active.
        /// </summary>
        protected long m_lFrameDelay = 2600;
        protected TimeSpan m_pElapsedTimeSpan = TimeSpan.Zero;
        private Microsoft.Xna.Framework.Content.ContentManager m_pContentManager;
        private Microsoft.Xna.Framework.Graphics.Texture2D m_pLogoTexture;
        private float m_fScale;
        private float m_fAngle;
        #endregion Fields

        #region Initialization
        #endregion Initialization

        public CMusicLogoScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.75);
            TransitionOffTime = TimeSpan.FromSeconds(0.75);
        }

        #region LoadContent Method

        public override void LoadContent()
        {
            if (m_pContentManager == null)
            {
                // A private content manager, so disposing it in UnloadContent frees only what this
                // screen loaded.
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            m_pLogoTexture = m_pContentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures//Backgrounds//Dragon Logo");

            // Resetting the elapsed time stops the time spent loading from showing up as one long
            // first frame.
            ScreenManager.Game.ResetElapsedTime();
        }

       #endregion LoadContent Method

        #region UnloadContent Method

        public override void UnloadContent()
        {
            m_pLogoTexture.Dispose();
            m_pLogoTexture = null;

            m_pContentManager.Dispose();
            m_pContentManager = null;
        }

       #endregion UnloadContent Method

        #region Update Method

        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (this.IsActive && this.ScreenState == ScreenState.Active)
            {
                // Time only accumulates once the screen is fully on. With the 0.75 s fade-in, the
                // hand-over happens about 3.35 s after the screen appears.
                m_pElapsedTimeSpan += pGameTime.ElapsedGameTime;

                // The comparison is strict, so the hand-over happens on the first frame after more
                // than 2600 ms have built up.
                if (m_pElapsedTimeSpan > TimeSpan.FromMilliseconds(m_lFrameDelay))
                {
                    // Go directly to the main menu
                    CLoadingScreen.Load(ScreenManager, false, new CBackgroundScreen(), new CStartScreen());
                    ScreenManager.Game.ResetElapsedTime();
                }
            }
        }
        #endregion Update Method

        #region Draw Method

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color tColor = new Color(255, 255, 255) * TransitionAlpha;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 vecPosition = viewportSize / 2;
           
            // The scale equals TransitionAlpha, so the logo grows from 0 to full size while it
            // fades in, and shrinks while it fades out.
            m_fScale = TransitionAlpha;
            m_fAngle = 0;

            // A 1280x720 source region with origin (640, 360), its own center, so the logo stays
            // centered on the viewport at every scale.
            spriteBatch.Draw(m_pLogoTexture, vecPosition, new Rectangle(0, 0, 1280, 720), tColor, m_fAngle, new Vector2(640, 360), m_fScale, SpriteEffects.None, 0.0f);
        }
       #endregion Draw Method
    }
}

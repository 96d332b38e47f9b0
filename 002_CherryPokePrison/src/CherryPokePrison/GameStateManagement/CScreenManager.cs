/*
 * Runs the screen stack as a drawable game component, with the list's last element as the top
 * screen. Each Update reads the input once, then walks a copy of the list from the top down,
 * telling each screen whether a screen above has taken the focus or covers it. Draw walks the list
 * from the bottom up, so upper screens paint over lower ones. AddScreen and RemoveScreen load and
 * unload a screen's content once the manager is initialised.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Views.Factory;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// Holds the stack of screens: reads the input once a frame, updates the screens from the top down
    /// and draws them from the bottom up. The game begins the sprite batch before it draws the components
    /// and ends it after them, so every screen draws into that open batch.
    /// </summary>
    public class CScreenManager : DrawableGameComponent
    {
        #region Fields

        private List<CGameScreen> m_pCScreenList = new List<CGameScreen>();
        /// <summary>
        /// Scratch list for one Update pass; screens added during the pass are not updated until
        /// the next frame.
        /// </summary>
        private List<CGameScreen> m_pCScreensToUpdateList = new List<CGameScreen>();
        private CInputState m_pCInputState = new CInputState();
        private SpriteBatch m_pSpriteBatch;
        private SpriteFont m_pSpriteFont;
        private Texture2D m_pBlankTexture;
        private bool m_bIsInitialized;

        #endregion Fields

        #region Properties

        public SpriteBatch SpriteBatch
        {
            get { return m_pSpriteBatch; }
        }

        /// <summary>
        /// The font of the menu entries.
        /// </summary>
        public SpriteFont Font
        {
            get { return m_pSpriteFont; }
        }

        #endregion Properties

        #region Initialization

        public CScreenManager(Game pGame)
            : base(pGame)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // Set after base.Initialize, so screens added earlier are loaded by the loop in
            // LoadContent, not a second time in AddScreen.
            m_bIsInitialized = true;
        }

        protected override void LoadContent()
        {
            m_pSpriteBatch = new SpriteBatch(GraphicsDevice);
            // Registered as a service so other code can fetch the same batch from Game.Services.
            Game.Services.AddService(typeof(SpriteBatch), m_pSpriteBatch);
            m_pSpriteFont = CFontFactory.GetInstance().GetGuiFont(Game, GuiFonts.MoireExtraBold30SpriteFont);
            // A 1x1 white pixel; stretched and tinted, it gives a solid rectangle in any colour.
            m_pBlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            m_pBlankTexture.SetData(new[] { Color.White });

            foreach (CGameScreen pCGameScreen in m_pCScreenList)
            {
                pCGameScreen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (CGameScreen pCGameScreen in m_pCScreenList)
            {
                pCGameScreen.UnloadContent();
            }
        }

        #endregion Initialization

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            m_pCInputState.Update();

            m_pCScreensToUpdateList.Clear();
            m_pCScreensToUpdateList.AddRange(m_pCScreenList);

            bool bOtherScreenHasFocus = false;
            bool bCoveredByOtherScreen = false;

            while (m_pCScreensToUpdateList.Count > 0)
            {
                CGameScreen pCGameScreen = m_pCScreensToUpdateList[m_pCScreensToUpdateList.Count - 1];
                m_pCScreensToUpdateList.RemoveAt(m_pCScreensToUpdateList.Count - 1);

                pCGameScreen.Update(gameTime, bOtherScreenHasFocus, bCoveredByOtherScreen);

                // Only a screen that is on or transitioning on can take the focus or cover the
                // ones below. Example: with the stack [gameplay, pause popup], the pause menu gets
                // the input, and gameplay is then updated with the focus taken but not covered, so
                // it stays drawn but inactive.
                if (pCGameScreen.ScreenState == ScreenState.TransitionOn || pCGameScreen.ScreenState == ScreenState.Active)
                {
                    if (!bOtherScreenHasFocus)
                    {
                        pCGameScreen.HandleInput(m_pCInputState);
                        bOtherScreenHasFocus = true;
                    }

                    // A full screen covers every screen below it: they transition off to Hidden
                    // and stop being drawn.
                    if (!pCGameScreen.IsPopup)
                    {
                        bCoveredByOtherScreen = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draws from a copy, so a screen can add or remove screens while drawing without
            // breaking the loop.
            foreach (CGameScreen pCGameScreen in m_pCScreenList.ToArray())
            {
                if (pCGameScreen.ScreenState != ScreenState.Hidden)
                {
                    pCGameScreen.Draw(gameTime);
                }
            }
        }

        #endregion Update and Draw

        #region Public Methods

        public void AddScreen(CGameScreen pCGameScreen)
        {
            pCGameScreen.ScreenManager = this;
            // Clears the flag so that a screen which was exiting starts afresh when it is added
            // back.
            pCGameScreen.IsExiting = false;

            if (m_bIsInitialized)
            {
                pCGameScreen.LoadContent();
            }

            m_pCScreenList.Add(pCGameScreen);
        }

        /// <summary>
        /// Removes the screen at once; ExitScreen lets it transition off first.
        /// </summary>
        public void RemoveScreen(CGameScreen pCGameScreen)
        {
            if (m_bIsInitialized)
            {
                pCGameScreen.UnloadContent();
            }

            m_pCScreenList.Remove(pCGameScreen);
            // Also dropped from the pass in progress, so a screen removed during Update is not
            // updated later in that frame.
            m_pCScreensToUpdateList.Remove(pCGameScreen);
        }

        public CGameScreen[] GetScreens()
        {
            return m_pCScreenList.ToArray();
        }

        /// <summary>
        /// Removes the screens above the main menu; the start screen below it stays.
        /// </summary>
        public void ExitToMainMenu()
        {
            // Stops at the topmost main menu screen and keeps it and everything below; with no
            // main menu in the list, every screen is removed.
            for (int i = m_pCScreenList.Count - 1; i >= 0 && !(m_pCScreenList[i] is CMainMenuScreen); i--)
            {
                RemoveScreen(m_pCScreenList[i]);
            }
        }

        /// <summary>
        /// Darkens what has been drawn so far, behind a popup.
        /// </summary>
        public void FadeBackBufferToBlack(float fAlpha)
        {
            Viewport pViewport = GraphicsDevice.Viewport;

            // Drawn into the open batch, it covers whatever has been drawn so far this frame; an
            // alpha of 0 leaves the picture unchanged.
            m_pSpriteBatch.Draw(m_pBlankTexture, new Rectangle(0, 0, pViewport.Width, pViewport.Height), Color.Black * fAlpha);
        }

        #endregion Public Methods
    }
}

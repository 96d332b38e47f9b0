/*
 * Shows the title screen while loading shared resources one step at a time, then waits for Start.
 * Update runs one loading step only after Draw has counted five frames since the previous step, so
 * the LOADING message is drawn between blocking loads. The steps load audio and menu music,
 * textures, sprite sheets, the gamer services component and the trailer renderer, registering each
 * factory or renderer with CViewLocator for later screens to fetch. Once the state reaches
 * Processing, input is accepted: Start records which controller pressed it and opens the main
 * menu, and Back exits the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System;
using System.Text;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Views.Renderers;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.Audio;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    class CStartScreen : CGameScreen
    {
        /// <summary>
        /// Frames Draw must count before Update runs the next loading step.
        /// </summary>
        private const int c_iLoadFrame = 5;
        private const string c_sLoadingMessage = "LOADING...";
        private const string c_sNotSignedInMessage = "YOU MUST BE SIGNED IN\nWITH A VALID XBOX 360\nGAMERTAG IN ORDER TO PLAY\nCHERRY POKE PRISON.";

        private Viewport m_pViewport;
        private ContentManager m_pContentManager;
        private Texture2D m_pGuiTexture;
        private Texture2D m_pTitleTexture;
        private SpriteFont m_pCMoireExtraBold24SpriteFont;
        private SpriteFont m_pCMoireExtraBold36SpriteFont;
        private Rectangle m_recBackButton = Rectangle.Empty;
        private Rectangle m_recStartButton = Rectangle.Empty;
        /// <summary>
        /// Frames drawn since the last loading step; Update resets it when a step runs.
        /// </summary>
        private int m_iDrawCounter;
        private StringBuilder m_sbStart = new StringBuilder("PRESS START");
        private Vector2 m_vecOrigin = Vector2.Zero;
        private Vector2 m_vecPosition = Vector2.Zero;
        /// <summary>
        /// Negated and used as a draw origin, it shifts the black text copy one pixel down and
        /// right as a shadow.
        /// </summary>
        private Vector2 m_vecShadowOffset = new Vector2(1, 1);
        /// <summary>
        /// Ramps from 0 to 1 once Processing begins, easing in the pulse of the prompt.
        /// </summary>
        private float m_fSelectionFade;
        /// <summary>
        /// Loading begins with audio. Processing is the final state and the only one in which input
        /// is handled.
        /// </summary>
        private StartScreenEnum m_pStartScreenEnum = StartScreenEnum.LoadingAudio;

        public CStartScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            if (TransitionOnTime == TimeSpan.Zero)
                TransitionPosition = 0;
        }

        public override void LoadContent()
        {
            // Created once and handed to the trailer renderer in the last loading step.
            if (m_pContentManager == null)
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            m_pViewport = ScreenManager.GraphicsDevice.Viewport;

            m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);
            m_pCMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            // Loaded here because Draw uses it from the first frame, before any loading step has
            // run.
            m_pTitleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures\\Backgrounds\\Title.Screen");

            base.LoadContent();
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Removes the trailer renderer that the last loading step registered.
            CViewLocator.UnregisterTrailerRenderer();

            base.UnloadContent();
        }

        public override void HandleInput(CInputState pCInputState)
        {
            // Input is ignored until every loading step has run.
            if (m_pStartScreenEnum != StartScreenEnum.Processing)
                return;

            if (pCInputState.IsNewButtonPress(Buttons.Start))
            {
                PlayerIndex pPlayerIndex = PlayerIndex.One;
                // Finds the first of players One to Four with a new Start press. If none matches,
                // PlayerIndex.One is kept.
                for (PlayerIndex pScanPlayerIndex = PlayerIndex.One; pScanPlayerIndex <= PlayerIndex.Four; pScanPlayerIndex++)
                {
                    if (pCInputState.IsNewButtonPress(Buttons.Start, pScanPlayerIndex))
                    {
                        pPlayerIndex = pScanPlayerIndex;
                        break;
                    }
                }

                // Registers that controller so later screens can read it through
                // CServiceLocator.GetPlayerIndex, as the safe screen does.
                CServiceLocator.Register(pPlayerIndex);
                ScreenManager.AddScreen(new CMainMenuScreen());
            }
            else if (pCInputState.IsNewButtonPress(Buttons.Back))
                ScreenManager.Game.Exit();
        }
        private void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        public override void Update(GameTime pGameTime, bool bOtherScreenHasFocus, bool bCoveredByOtherScreen)
        {
            // A step runs only after Draw has counted at least five frames. Resetting the counter
            // here makes the next step wait another five.
            if (IsActive && ScreenState == ScreenState.Active && m_pStartScreenEnum != StartScreenEnum.Processing && m_iDrawCounter >= c_iLoadFrame)
            {
                m_iDrawCounter = 0;

                switch (m_pStartScreenEnum)
                {
                    case StartScreenEnum.LoadingAudio:
                        CAudioRenderer.LoadSounds();
                        // Music starts only if it is not already playing, so a running track is
                        // not restarted.
                        if (!CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"))
                            CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100.0f);
                        m_pStartScreenEnum = StartScreenEnum.LoadingTextures;
                        break;
                    case StartScreenEnum.LoadingTextures:
                        CTextureFactory pCTextureFactory = new CTextureFactory();
                        pCTextureFactory.Initialize(ScreenManager.Game);
                        CViewLocator.Register(pCTextureFactory);
                        m_pStartScreenEnum = StartScreenEnum.LoadingSpriteSheets;
                        break;
                    case StartScreenEnum.LoadingSpriteSheets:
                        CSpriteSheetFactory pCSpriteSheetFactory = new CSpriteSheetFactory();
                        pCSpriteSheetFactory.Initialize(ScreenManager.Game);
                        CViewLocator.Register(pCSpriteSheetFactory);
                        // The Start and Back rectangles come from the sheet just registered, so
                        // they stay empty until this step. Draw uses them only in Processing.
                        m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);
                        m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button Back");
                        m_recStartButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button Start");
                        m_pStartScreenEnum = StartScreenEnum.ConnectingComponentServices;
                        break;
                    case StartScreenEnum.ConnectingComponentServices:
                        // Adds the gamer services component to the game's components.
                        ScreenManager.Game.Components.Add(new GamerServicesComponent(ScreenManager.Game));
                        m_pStartScreenEnum = StartScreenEnum.LoadingMisc;
                        break;
                    case StartScreenEnum.LoadingMisc:
                        CTrailerRenderer pCTrailerRenderer = new CTrailerRenderer(ScreenManager.Game.GraphicsDevice, m_pContentManager);
                        CViewLocator.Register(pCTrailerRenderer);
                        // Last step: from now on HandleInput responds and Draw shows the prompt.
                        m_pStartScreenEnum = StartScreenEnum.Processing;
                        break;
                }
            }

            base.Update(pGameTime, bOtherScreenHasFocus, bCoveredByOtherScreen);
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // Counts frames only while loading, which paces Update's steps.
            if (m_pStartScreenEnum != StartScreenEnum.Processing)
                m_iDrawCounter++;
            pSpriteBatch.Draw(m_pTitleTexture, m_pViewport.Bounds, Color.White * TransitionAlpha);
            if (m_pStartScreenEnum == StartScreenEnum.Processing)
            {
                double dTime = pGameTime.TotalGameTime.TotalSeconds;
                // The sine of six times the elapsed seconds, shifted into 0..2, pulses about once
                // per second. At full fade the zoom swings between 1.0 and 1.1.
                float fPulsate = (float)Math.Sin(dTime * 6) + 1;

                // The fade rises by 4 per second, so the pulse reaches full strength in a quarter
                // second; at 60 fps each frame adds about 0.067.
                float fFade = (float)pGameTime.ElapsedGameTime.TotalSeconds * 4;
                m_fSelectionFade = Math.Min(m_fSelectionFade + fFade, 1);
                float fZoom = 1 + fPulsate * 0.05f * m_fSelectionFade;

                m_vecPosition.X = m_pViewport.Width * 0.5f;
                m_vecPosition.Y = m_pViewport.Height * 0.5f - 20;
                m_vecOrigin.Y = 0.0f;
                // Using half the text width as the origin centres the prompt horizontally, and the
                // zoom scales about that point.
                m_vecOrigin.X = m_pCMoireExtraBold36SpriteFont.MeasureString(m_sbStart).X * 0.5f;

                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, m_sbStart, m_vecPosition, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, fZoom, SpriteEffects.None, 0);

                m_vecOrigin.Y = 0.0f;
                m_vecOrigin.X = m_recStartButton.Width * 0.5f;
                // The Start icon is centred one line below the prompt.
                m_vecPosition.Y += m_pCMoireExtraBold36SpriteFont.LineSpacing;
                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recStartButton, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0);

                m_vecPosition = new Vector2(126, m_pViewport.Height - 72 - m_recBackButton.Height);
                m_vecPosition.X = 126;
                // Places the Back icon so its bottom is at y = 648, which is 72 pixels above the
                // bottom of a 720-high screen.
                m_vecPosition.Y = 648 - m_recBackButton.Height;
                m_vecOrigin = new Vector2(0, m_recBackButton.Height);
                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recBackButton, Color.White * TransitionAlpha);

                m_vecPosition.X += m_recBackButton.Width + 5;
                // The top of EXIT is set one text height above 648, then moved 2 pixels down.
                m_vecPosition.Y = 648 - m_pCMoireExtraBold24SpriteFont.MeasureString("EXIT").Y + 2;
                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", m_vecPosition, Color.Black * TransitionAlpha, 0.0f, -m_vecShadowOffset, 1.0f, SpriteEffects.None, 0);
                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", m_vecPosition, Color.White * TransitionAlpha);
            }
            else
            {
                // The LOADING text ends 10% of the viewport in from the right edge, and its bottom
                // sits 10% up from the bottom edge.
                m_vecPosition.X = m_pViewport.Width - (m_pCMoireExtraBold36SpriteFont.MeasureString(c_sLoadingMessage).X + m_pViewport.Width * 0.1f);
                m_vecPosition.Y = m_pViewport.Height - (m_pCMoireExtraBold36SpriteFont.LineSpacing + m_pViewport.Height * 0.1f);

                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, c_sLoadingMessage, m_vecPosition, Color.Black * TransitionAlpha, 0.0f, -m_vecShadowOffset, 1.0f, SpriteEffects.None, 0);
                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, c_sLoadingMessage, m_vecPosition, Color.White * TransitionAlpha);
            }
        }
    }
}

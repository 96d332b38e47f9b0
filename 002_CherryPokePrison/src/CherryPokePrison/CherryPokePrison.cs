/*
 * Hosts the game: sets up a fixed 60 Hz, 1280x720 XNA loop, registers settings and audio services,
 * and hands per-frame updating and drawing to a screen manager component. A few frames after
 * start-up, Update pushes the music logo screen onto that manager, once Draw has counted enough
 * frames. An exception caught in Update, Draw or Dispose is stored through EnableCrashState. From
 * then on Update stops advancing the game, and Draw renders a text screen with the exception
 * message and stack trace, word-wrapped with the console font loaded in LoadContent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using VELRALIX.CherryPokePrison.GameStateManagement;
using System.Text;

namespace VELRALIX.CherryPokePrison
{
    public class CherryPokePrison : Microsoft.Xna.Framework.Game
    {
        #region Constants

        private const int c_iScreenWidth = 1280;
        private const int c_iScreenHeight = 720;
        /// <summary>
        /// Number of Draw calls that must pass before Update queues the logo screen, so a few black
        /// frames are rendered first.
        /// </summary>
        private const int c_iLoadFrame = 5;

        #endregion

        #region Fields

        /// <summary>
        /// Counts Draw calls only until logo loading starts; Update compares it with c_iLoadFrame.
        /// </summary>
        private int m_iDrawCounter;
        private Microsoft.Xna.Framework.GraphicsDeviceManager m_pGraphicsDeviceManager;
        /// <summary>
        /// Set by EnableCrashState and never cleared here, so once true the game stays on the error
        /// screen.
        /// </summary>
        private bool m_bCrashOccurred;
        /// <summary>
        /// Keeps the logo screen from being added more than once and stops the draw counter.
        /// </summary>
        private bool m_bLogoLoading;
        private GameStateManagement.CScreenManager m_pCScreenManager;

        private Viewport m_pViewport;
        private System.Text.StringBuilder m_sbText = new StringBuilder(100);

        //For Debug
        private Exception m_pException;
        /// <summary>
        /// Used both to wrap and to draw the crash text, so the crash screen relies on LoadContent
        /// having loaded it.
        /// </summary>
        private SpriteFont m_pConsoleSpriteFont;
        private Color m_pGreenColor = new Color(115, 238, 149);

        #endregion

        #region Initialization

        public CherryPokePrison()
            : base()
        {
            try
            {
                this.m_pGraphicsDeviceManager = new Microsoft.Xna.Framework.GraphicsDeviceManager(this);
                this.m_pGraphicsDeviceManager.PreferredBackBufferWidth = c_iScreenWidth;
                this.m_pGraphicsDeviceManager.PreferredBackBufferHeight = c_iScreenHeight;

                this.Content.RootDirectory = "Content";
                this.IsFixedTimeStep = true;
                TargetElapsedTime = TimeSpan.FromSeconds(1 / 60.0);

                // As a component, the screen manager is driven by base.Update and base.Draw; Draw
                // below also borrows its SpriteBatch.
                m_pCScreenManager = new GameStateManagement.CScreenManager(this);
                this.Components.Add(m_pCScreenManager);

                this.ResetElapsedTime();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected override void Initialize()
        {
            global::VELRALIX.CherryPokePrison.Services.CServiceLocator.Register(new Models.Storage.CSettings());

            //Create Media Player Manager
            Views.Audio.CAudioComponent pCAudioComponent = new Views.Audio.CAudioComponent(this);
            pCAudioComponent.Initialize();
            // Stored as a service rather than a component, so it is found by type lookup and
            // initialized by the explicit call above.
            this.Services.AddService(typeof(Views.Audio.CAudioComponent), pCAudioComponent);

            //Create Audio Renderer
            Views.Audio.CAudioRenderer.Initialize(this);

            // Discards the time spent setting up, so the first Update does not see one long
            // elapsed step.
            this.ResetElapsedTime();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            try
            {
                m_pViewport = GraphicsDevice.Viewport;
                m_pConsoleSpriteFont = Content.Load<SpriteFont>("Textures\\Fonts\\Moire-12");


                base.LoadContent();

                //Reset time, in case we hold up the load screen.
                this.ResetElapsedTime();

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// An exception during disposal is routed into crash state instead of propagating.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);

                this.m_pGraphicsDeviceManager = null;
            }
            catch (Exception e)
            {
                this.EnableCrashState(e);
            }
        }

        #endregion

        #region Crash State

        /// <summary>
        /// Records the exception for the error screen; Update then skips all game work and Draw
        /// switches to its crash branch.
        /// </summary>
        public void EnableCrashState(Exception pException)
        {
            this.m_pException = pException;
            this.m_bCrashOccurred = true;
        }

        #endregion

        #region Update and Render

        /// <summary>
        /// Greedy word wrap on single spaces: words join the current line until the line with the
        /// next word would measure past iWidth, and then the line is flushed with a newline. With a
        /// width that fits two words, "a b c" becomes "a b " then a newline then "c ", and each
        /// line keeps a trailing space. A word wider than iWidth stays unbroken; if it is the first
        /// word, the result begins with an empty line.
        /// </summary>
        private string ParseText(string text, int iWidth)
        {
            String strLine = string.Empty;
            String strReturn = string.Empty;
            foreach (String strWord in text.Split(' '))
            {
                if (m_pConsoleSpriteFont.MeasureString(strLine + strWord).Length() > iWidth)
                {
                    strReturn = strReturn + strLine + '\n';
                    strLine = string.Empty;
                }
                strLine = strLine + strWord + ' ';
            }

            return strReturn + strLine;
        }

        protected override void Update(GameTime pGameTime)
        {
            try
            {
                //When the crashstate is on, don’t run through the update method because there is no need to
                if (!m_bCrashOccurred)
                {

                    //Begin load for logo
                    if ((!m_bLogoLoading) && (m_iDrawCounter >= c_iLoadFrame))
                    {
                        // Set before AddScreen, so the logo screen is queued exactly once.
                        m_bLogoLoading = true;
                        this.m_pCScreenManager.AddScreen(new CMusicLogoScreen());
                    }
                    base.Update(pGameTime);
                }
            }
            catch (Exception e)
            {
                this.EnableCrashState(e);
            }

        }

        protected override void Draw(GameTime pGameTime)
        {
            if (!m_bCrashOccurred)
            {
                try
                {
                    //Begin load for logo
                    if ((!m_bLogoLoading))
                    {
                        m_iDrawCounter++;
                    }

                    // The batch is opened before base.Draw so that components drawing through the
                    // screen manager's SpriteBatch share this Begin/End pair.
                    m_pCScreenManager.SpriteBatch.Begin();

                    m_pGraphicsDeviceManager.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);

                    //Call Base Function
                    base.Draw(pGameTime);

                    this.m_pCScreenManager.SpriteBatch.End();
                }
                catch (Exception e)
                {
                    this.EnableCrashState(e);
                }
                finally
                {
                    // If an exception skipped the End in the try block, this call closes the
                    // batch; if that End already ran, this second call throws and the empty catch
                    // absorbs it.
                    try
                    {
                        //Ensure the end function is always called
                        this.m_pCScreenManager.SpriteBatch.End();
                    }
                    catch { }
                }
            }
            else
            {
                // Crash screen: text starts at (128, 72), and each later block sits 10 pixels
                // below the one before it.
                Vector2 v2Position = new Vector2();

                this.m_pCScreenManager.SpriteBatch.Begin();
                this.m_pGraphicsDeviceManager.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);

                v2Position = new Vector2(128.0f, 72.0f);
                this.m_pCScreenManager.SpriteBatch.DrawString(this.m_pConsoleSpriteFont, "PLEASE CONTACT 'WWW.STUDIO.EXAMPLE'", v2Position, Color.White);

                v2Position.Y += ((this.m_pConsoleSpriteFont.LineSpacing * 1.0f) + 10.0f);
                this.m_pCScreenManager.SpriteBatch.DrawString(this.m_pConsoleSpriteFont, "ERROR DETAILS:", v2Position, m_pGreenColor);

                v2Position.Y += ((this.m_pConsoleSpriteFont.LineSpacing * 1.0f) + 10.0f);
                // The message is wrapped to 1024 pixels, so with the 128 pixel left offset it ends
                // near x 1152 of the 1280 pixel width.
                this.m_pCScreenManager.SpriteBatch.DrawString(this.m_pConsoleSpriteFont, this.ParseText(this.m_pException.Message, 1024), v2Position, Color.White);

                // The wrapped message is measured again, so a message of several lines pushes the
                // stack trace down by its full height.
                v2Position.Y += ((this.m_pConsoleSpriteFont.MeasureString(this.ParseText(this.m_pException.Message, 1024)).Y * 1.0f) + 10.0f);
                this.m_pCScreenManager.SpriteBatch.DrawString(this.m_pConsoleSpriteFont, this.ParseText(this.m_pException.StackTrace, 1024), v2Position, m_pGreenColor);

                this.m_pCScreenManager.SpriteBatch.End();
            }
        }

        #endregion
    }
}

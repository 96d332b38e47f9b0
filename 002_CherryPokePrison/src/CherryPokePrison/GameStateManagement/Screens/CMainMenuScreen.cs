/*
 * Runs the title menu: Play, a music toggle, Other Games and Credits, plus an Unlock Full Version
 * entry that appears only while CGuideService reports trial mode. Selecting an entry pushes
 * another screen onto the ScreenManager or toggles music. In the full version, while Play (entry
 * 0) is selected, Update slides an ACT I–III row open 4 px per frame, up to one line of the 18-pt
 * font. DrawMenu pushes the later entries down by the same offset and draws the act names only
 * once the row is fully open. HandleInput accepts left/right to change the act only in that fully
 * open state. Update also restarts the menu music when it has stopped and drops the purchase entry
 * once the trial ends. LoadContent must run before Draw, because it supplies the fonts, textures
 * and slide maximum.
 */
using System;
using System.Text;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Locator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    internal class CMainMenuScreen : CMenuScreen
    {
        #region Fields

        private Viewport m_pViewport;
        private Texture2D m_pGuiTexture;
        private Texture2D m_pTitleTexture;
        private Rectangle m_recFullScreen = Rectangle.Empty;
        private Rectangle m_recBackButton = Rectangle.Empty;
        private CMenuEntryLabel m_pMusicMenuEntryLabel;
        private SpriteFont m_pCMoireExtraBold18SpriteFont;
        private SpriteFont m_pCMoireExtraBold24SpriteFont;
        /// <summary>
        /// Set in LoadContent to the 18-pt font's LineSpacing. The act row counts as open only when
        /// m_iActMenuVerticalPosition has reached this value.
        /// </summary>
        private int m_iActMenuVerticalMaximum = 0;
        /// <summary>
        /// The current slide offset of the act row, in pixels, kept between 0 and the maximum.
        /// Update changes it by 4 each frame.
        /// </summary>
        private int m_iActMenuVerticalPosition = 0;
        /// <summary>
        /// The chosen act, kept between 1 and 3 by HandleInput. In the full version it is passed to
        /// CTrailerParkScreen.
        /// </summary>
        private int m_iSelectedAct = 1;
        /// <summary>
        /// Reused on every frame to hold the act label being drawn and measured, instead of
        /// building new strings.
        /// </summary>
        private StringBuilder m_sbText = new StringBuilder(200);
        /// <summary>
        /// Always created and subscribed, but added to the menu only in trial mode. Update removes
        /// it and sets it to null when the trial ends.
        /// </summary>
        private CMenuEntryLabel m_pCPurchaseMenuEntryLabel = null;
        /// <summary>
        /// Caches the trial state from construction. Update compares it with CGuideService each
        /// frame to notice the switch to the full version exactly once.
        /// </summary>
        private bool m_bTrailMode = true;

        #endregion Fields

        #region Initialization

        public CMainMenuScreen() : base("MAIN MENU")
        {
            // Both transitions are zero, so the menu appears and disappears at once until
            // CompanyMenuEntrySelected changes the off time.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0);
  
            // Create our menu entries.
            CMenuEntryLabel lPlayPrisonGameMenuEntryLabel = new CMenuEntryLabel("Play", false);
            // The label shows the music state at construction time. MusicMenuEntrySelected
            // rebuilds the same text after each toggle.
            this.m_pMusicMenuEntryLabel = new CMenuEntryLabel("Music [" + (CAudioRenderer.IsMusicEnabled() == true ? "on" : "off") + "]", false);
            CMenuEntryLabel lCompanyMenuEntryLabel = new CMenuEntryLabel("Other Games", false);
            CMenuEntryLabel lCreditsMenuEntryLabel = new CMenuEntryLabel("Credits", false);

            // Hook up menu event handlers.
            lPlayPrisonGameMenuEntryLabel.Selected += PlayGameMenuEntrySelected;
            lCompanyMenuEntryLabel.Selected += CompanyMenuEntrySelected;
            this.m_pMusicMenuEntryLabel.Selected += MusicMenuEntrySelected;
            lCreditsMenuEntryLabel.Selected += CreditsMenuEntrySelected;

            // Add entries to the menu.
            MenuEntryList.Add(lPlayPrisonGameMenuEntryLabel);
            // The order of the Add calls sets the indexes. The act-row logic in HandleInput,
            // Update and DrawMenu depends on Play being index 0.
            MenuEntryList.Add(this.m_pMusicMenuEntryLabel);
            MenuEntryList.Add(lCompanyMenuEntryLabel);
            MenuEntryList.Add(lCreditsMenuEntryLabel);

            m_bTrailMode = CGuideService.IsTrialMode();
            this.m_pCPurchaseMenuEntryLabel = new CMenuEntryLabel("Unlock Full Version", false);
            this.m_pCPurchaseMenuEntryLabel.Selected += BuyMenuEntrySelected;

            // The purchase entry goes last, at index 4, so removing it later does not shift the
            // indexes of the other entries.
            if (m_bTrailMode == true)
            {
                MenuEntryList.Add(this.m_pCPurchaseMenuEntryLabel);
            }
        }

       #endregion Initialization

        #region Implementation

        #region LoadContent Method

        public override void LoadContent()
        {
            this.m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);
            this.m_pCMoireExtraBold18SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold18SpriteFont);
            // The gamepad dead-zone mode is set through a static CInputState method when this
            // screen loads its content.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.IndependentAxes);

            // The slide ends at one text line of height. For example, with a LineSpacing of 30 the
            // offset goes 4, 8, …, 28, then 32 is clamped to 30, so the row opens over 8 updates.
            this.m_iActMenuVerticalMaximum = this.m_pCMoireExtraBold18SpriteFont.LineSpacing;
            this.m_pViewport = ScreenManager.GraphicsDevice.Viewport;
            this.m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DragonGame);
            // A rectangle the size of the viewport, used in Draw to stretch the title texture
            // across the whole screen.
            this.m_recFullScreen = new Rectangle(0, 0, this.m_pViewport.Width, this.m_pViewport.Height);
            this.m_pTitleTexture = ScreenManager.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures\\Backgrounds\\Title.Screen");
            this.m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DragonGame, "xbox - Controller - Button Back");

            base.LoadContent();
        }

       #endregion LoadContent Method

        #region HandleInput Method

        /// <summary>
        /// Steps run in this order: the Back button, up/down selection, left/right act change, then
        /// select or cancel. The selection stays within 0 to Count-1 and does not wrap.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex lPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState == null)
            {
                throw new ArgumentNullException("input");
            }

            // The Back button exits directly. This is separate from the cancel check at the end,
            // which exits through OnCancel.
            if (pCInputState.IsNewButtonPress(Buttons.Back, lPlayerIndex))
            {
                ExitScreen();
            }

            // Move to the previous menu entry?
            if (pCInputState.IsMenuUp(lPlayerIndex))
            {
                if (this.m_iSelectedEntry > 0)
                {
                    this.m_iSelectedEntry--;

                    CAudioRenderer.PlaySound("Beer.Bottle.Open");
                 }
            }
            // Move to the next menu entry?
            else if (pCInputState.IsMenuDown(lPlayerIndex))
            {
                if (this.m_iSelectedEntry < m_pIMenuEntry.Count - 1)
                {
                    this.m_iSelectedEntry++;
                    CAudioRenderer.PlaySound("Beer.Bottle.Open");
                }
            }
            
            // Left/right changes the act only while Play is selected and the row is fully open. In
            // trial mode Update never advances the offset, so act changes stay disabled as long as
            // the maximum is positive.
            if ((this.m_iActMenuVerticalPosition >= this.m_iActMenuVerticalMaximum) && (this.m_iSelectedEntry == 0))
            {
                // Move to the next act?
                if (pCInputState.IsMenuRight(lPlayerIndex))
                {
                    this.m_iSelectedAct++;
                    if (this.m_iSelectedAct > 3)
                    {
                        this.m_iSelectedAct = 3;
                    }
                }
                // Move to the previous act?
                else if (pCInputState.IsMenuLeft(lPlayerIndex))
                {
                    this.m_iSelectedAct--;
                    if (this.m_iSelectedAct < 1)
                    {
                        this.m_iSelectedAct = 1;
                    }
                }
            }

            // Accept or cancel the menu?
            if (pCInputState.IsMenuSelect(lPlayerIndex))
            {
                // The selected index is only passed to OnSelectEntry when it is within
                // MenuEntryList, which raises the Selected event of that entry.
                if (this.m_iSelectedEntry < MenuEntryList.Count)
                {
                    this.OnSelectEntry(this.m_iSelectedEntry);
                }
            }
            else if (pCInputState.IsMenuCancel(lPlayerIndex))
            {
                this.OnCancel();
            }
        }

       #endregion HandleInput Method

        #region PlayGameMenuEntrySelected Method

        /// <summary>
        /// In the full version the game screen opens with the chosen act. In trial mode the
        /// parameterless constructor is used and the act selection plays no part.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, EventArgs e)
        {
            if (m_bTrailMode == false)
            {
                if (m_iSelectedAct <= 3)
                {
                    CAudioRenderer.PlaySound("Sheep.Baa");
                    ScreenManager.AddScreen(new CTrailerParkScreen(m_iSelectedAct));
                }
            }
            else
            {
                CAudioRenderer.PlaySound("Sheep.Baa");
   
                ScreenManager.AddScreen(new CTrailerParkScreen());
            }
        }

        #endregion PlayGameMenuEntrySelected Method

        #region CompanyMenuEntrySelected Method

        void CompanyMenuEntrySelected(object sender, EventArgs e)
        {
            // This screen keeps a 0.5 s off-transition from here on, in place of the zero set in
            // the constructor.
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.ScreenManager.AddScreen(new CPelriLinMenuScreen());
        }

        #endregion CompanyMenuEntrySelected Method

        #region CreditsMenuEntrySelected Method

        void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            this.ScreenManager.AddScreen(new CCreditsScreen());
        }

        #endregion CreditsMenuEntrySelected Method

        #region MusicMenuEntrySelected Method

        void MusicMenuEntrySelected(object sender, EventArgs e)
        {
            // Flips the current music setting, then reads the new state back to set the label text
            // and to start or stop the track.
            CAudioRenderer.EnableMusic(!CAudioRenderer.IsMusicEnabled());

            this.m_pMusicMenuEntryLabel.Text = "Music [" + (CAudioRenderer.IsMusicEnabled() == true ? "on" : "off") + "]";

            if (CAudioRenderer.IsMusicEnabled() == true)
            {
                // Checking whether the track is already playing avoids restarting it if it is
                // already running.
                if (CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music") != true)
                {
                    CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100);
                }
            }
            else
            {
                CAudioRenderer.StopXactMusic();
            }
        }

        #endregion MusicMenuEntrySelected Method

        #region BuyMenuEntrySelected Method

        /// <summary>
        /// Event handler for when the Unlock Full Version menu entry is selected.
        /// </summary>
        void BuyMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new CPurchaseScreen());
        }

        #endregion BuyMenuEntrySelected Method

        #region OnCancel Method

        /// <summary>
        /// When the user cancels the main menu, exit the screen.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        #endregion OnCancel Method

        #region Update Method

        /// <summary>
        /// The base update runs first. The rest only runs while the screen is active and fully in
        /// the Active state.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus,  coveredByOtherScreen);

            if (this.IsActive)
            {
                if (this.ScreenState == ScreenState.Active)
                {
                    // Checked every frame, so whenever music is enabled and the menu track is
                    // found not playing, it is started again.
                    if (CAudioRenderer.IsMusicEnabled() == true)
                    {
                        if (CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music") != true)
                        {
                            CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100);
                        }
                    }

                    // Everytime the game is not in Trail mode, just remove the purchase menuentry.
                    if (CGuideService.IsTrialMode() == false)
                    {
                        // Runs once on the switch to the full version. The selection resets to 0
                        // because the removed entry may have been the selected one, which would
                        // leave the index out of range.
                        if (m_bTrailMode == true)
                        {
                            m_bTrailMode = false;
                            this.m_iSelectedEntry = 0;
                            MenuEntryList.Remove(this.m_pCPurchaseMenuEntryLabel);
                            this.m_pCPurchaseMenuEntryLabel = null;
                        }
                    }

                    // The act row only slides in the full version, so in trial mode the offset
                    // stays at 0 and the row never opens.
                    if (m_bTrailMode == false)
                    {
                        if (m_iSelectedEntry == 0)
                        {
                            // The row opens 4 px per frame while Play is selected, and the offset
                            // is clamped at the maximum.
                            this.m_iActMenuVerticalPosition += 4;
                            if (this.m_iActMenuVerticalPosition > this.m_iActMenuVerticalMaximum)
                            {
                                m_iActMenuVerticalPosition = this.m_iActMenuVerticalMaximum;
                                // Can't go in 2 directions, right?
                                return;
                            }
                        }
                        else
                        {
                            // When any other entry is selected, the row closes 4 px per frame,
                            // down to 0.
                            this.m_iActMenuVerticalPosition -= 4;

                            if (this.m_iActMenuVerticalPosition < 0)
                            {
                                m_iActMenuVerticalPosition = 0;
                            }
                        }
                    }
                }
            }
        }
        #endregion Update Method

        #region Draw Method

        public override void Draw(GameTime pGameTime)
        {
            #region generic draw items

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 lPosition = new Vector2();
            Vector2 lShadowOffset = new Vector2(1.0f, 1.0f);
            Vector2 lButtonOffset = new Vector2();

            #endregion generic draw items

            // Order of drawing: the title image stretched over the full screen, then the menu
            // entries, then the back-button prompt at the bottom-left.
            spriteBatch.Draw(m_pTitleTexture, m_recFullScreen, Color.White * TransitionAlpha);
     
            this.DrawMenu(pGameTime);

            lPosition.X = 126;
            // Positions use a fixed height of 720 rather than the viewport height. The icon's
            // bottom sits 72 px above y = 720; for example, an icon 40 px tall is drawn at y =
            // 608.
            lPosition.Y = 720 - 72 - m_recBackButton.Height;
            lButtonOffset.X = 0.0f;
            lButtonOffset.Y = m_recBackButton.Height;

            spriteBatch.Draw(m_pGuiTexture, lPosition, m_recBackButton, Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            lPosition.X = lPosition.X + (m_recBackButton.Width + 5.0f);
            // The text is 5 px to the right of the icon. Its top is one text height above the 720
            // - 72 line, moved down 2 px.
            lPosition.Y = 720f - 72f - this.m_pCMoireExtraBold24SpriteFont.MeasureString("NEW PROFILE").Y + 2;
            // The black copy uses the negated shadow offset as origin, which shifts it 1 px right
            // and down so it shows as a shadow under the white copy.
            spriteBatch.DrawString(this.m_pCMoireExtraBold24SpriteFont, "NEW PROFILE", lPosition, Color.Black * TransitionAlpha, 0.0f, -lShadowOffset, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(this.m_pCMoireExtraBold24SpriteFont, "NEW PROFILE", lPosition, Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
        }

        #endregion Draw Method

        #region DrawMenu Method

        /// <summary>
        /// Each entry is centered horizontally by subtracting half its width from the viewport
        /// center. The stack starts 20 px above the vertical center and moves down after each
        /// entry.
        /// </summary>
        private void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color lUnSelectedColor = new Color(255, 255, 255) * TransitionAlpha;
            Color lShadowColor = new Color(0, 0, 0) * TransitionAlpha;
            Color lMenuOptionColor = new Color();
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 lOffset = viewportSize / 2;
            Vector2 lEntryOffset = new Vector2();
            Vector2 lShadowOffset = new Vector2(1.0f, 1.0f);


            Vector2 lMoveLocation = lOffset;

            lMoveLocation.Y -= 20;


            // Draw each menu entry in turn.
            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                IMenuEntry menuEntry = m_pIMenuEntry[i];

                // An entry counts as selected only while this screen is active, so nothing shows
                // as selected while another screen has focus.
                bool isSelected = IsActive && (i == m_iSelectedEntry);
                lMoveLocation.X = viewport.Width * 0.5f;
                lEntryOffset.X = menuEntry.GetWidth(this) * 0.5f;

                // Make the main menu not hilight selected items
                if (i == 0)
                {
                    menuEntry.Draw(this, lMoveLocation - lEntryOffset, isSelected, false, pGameTime);
                }
                else
                {
                    menuEntry.Draw(this, lMoveLocation - lEntryOffset, isSelected, isSelected, pGameTime);
                }

                if (i == 0)
                {
                    // The act row is drawn one entry height below Play. The origin of half a line
                    // moves the act text up by half of the 18-pt LineSpacing.
                    lMoveLocation.Y += menuEntry.GetHeight(this) * 1.0f;
                    Vector2 lOffsetLocation = new Vector2();
                    lOffsetLocation.X = 0;
                    lOffsetLocation.Y = (m_pCMoireExtraBold18SpriteFont.LineSpacing * 0.5f);

                    // The act names are drawn only when the row is fully open. While it is
                    // sliding, only the gap grows.
                    if (m_iActMenuVerticalPosition >= m_iActMenuVerticalMaximum)
                    {
                        // Centers the row, counting each label width plus a 20 px gap. For
                        // example, widths of 60, 70 and 80 on a 1280 px viewport give (1280 - 270)
                        // / 2 = 505. The trailing gap is included, so the row sits 10 px left of
                        // true center.
                        lMoveLocation.X = (viewport.Width - (m_pCMoireExtraBold18SpriteFont.MeasureString("ACT I").X + 20 + m_pCMoireExtraBold18SpriteFont.MeasureString("ACT II").X + 20 + m_pCMoireExtraBold18SpriteFont.MeasureString("ACT III").X + 20)) * 0.5f;

                        // handle act I
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT I");
                        if (m_iSelectedAct == 1)
                        {
                            // The selected act is drawn once in the shadow color with no shadow.
                            // An unselected act gets a black shadow 1 px down-right, then white
                            // text on top.
                            lMenuOptionColor = lShadowColor;
                        }
                        else
                        {
                            spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lShadowColor, 0.0f, lOffsetLocation - lShadowOffset, 1.0f, SpriteEffects.None, 0.0f);
                            lMenuOptionColor = lUnSelectedColor;
                        }

                        spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lMenuOptionColor, 0.0f, lOffsetLocation, 1.0f, SpriteEffects.None, 0.0f);
                        // The next label starts after this label's measured width plus the same 20
                        // px gap used in the centering sum.
                        lMoveLocation.X = lMoveLocation.X + (m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // handle act II
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT II");
                        if (m_iSelectedAct == 2)
                        {
                            lMenuOptionColor = lShadowColor;
                        }
                        else
                        {
                            spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lShadowColor, 0.0f, lOffsetLocation - lShadowOffset, 1.0f, SpriteEffects.None, 0.0f);
                            lMenuOptionColor = lUnSelectedColor;
                        }

                        spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lMenuOptionColor, 0.0f, lOffsetLocation, 1.0f, SpriteEffects.None, 0.0f);
                        lMoveLocation.X = lMoveLocation.X + (m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // handle act III
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT III");

                        if (m_iSelectedAct == 3)
                        {
                            lMenuOptionColor = lShadowColor;
                        }
                        else
                        {
                            spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lShadowColor, 0.0f, lOffsetLocation - lShadowOffset, 1.0f, SpriteEffects.None, 0.0f);
                            lMenuOptionColor = lUnSelectedColor;
                        }

                        spriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, lMoveLocation, lMenuOptionColor, 0.0f, lOffsetLocation, 1.0f, SpriteEffects.None, 0.0f);
                        lMoveLocation.X = lMoveLocation.X + (m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);
                    }

                    // After Play the step totals 1.25 entry heights plus the slide offset, so the
                    // entries below move down as the row opens. The other entries step 1.25
                    // heights each.
                    lMoveLocation.Y += (menuEntry.GetHeight(this) * 1.25f) - menuEntry.GetHeight(this);
                    lMoveLocation.Y += m_iActMenuVerticalPosition;
                }
                else
                {
                    lMoveLocation.Y += (menuEntry.GetHeight(this) * 1.25f);
                }
            }
        }

       #endregion DrawMenu Method

        #endregion Implementation
    }
}

using System;
using System.Collections.Generic;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.ParticleSystem;
using VELRALIX.Utilities;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    internal class CBeerLifterScreen : CGameScreen
    {
        #region Declaration Section

        private const float c_fLightTransitionTime = 500;

        private ContentManager m_pContentManager;

        private SpriteFont m_pMoire24SpriteFont;

        private Texture2D m_pGameplayTexture;

        private Rectangle m_recButtonB;
        private Rectangle m_recDotSource;
        private Rectangle m_recLightsOverlay;

        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        private TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
        private TimeSpan m_tsInputDelay = TimeSpan.Zero;
        private TimeSpan m_tsBeerPositionTimerDelay = TimeSpan.Zero;

        private Vector2 m_vecMousePosition;

        private float m_fLightsAlphaOffset = 1;

        private bool m_bBlink;

        private StringBuilder m_sbText = new StringBuilder(200);

        private CStage m_pCStage;
        private CMiniGame m_pCMiniGame;

        private BeerLifterStateEnum m_pBeerLifterStateEnum;

        private float m_fRotation;

        private Vector2 m_vecBeerPosition = new Vector2(0, 620);

        private Color m_pMouseColor = Color.White;

        private int m_iNextLine;

        private List<CTarget> m_pCBeerTargetsList = new List<CTarget>();

        private List<Vector2> m_vecLinePointList = new List<Vector2>()
        {
            new Vector2(-339, -78),
            new Vector2(-328, -111),
            new Vector2(-318, -128),
            new Vector2(-300, -143),
            new Vector2(-267, -162),
            new Vector2(-228, -174),
            new Vector2(-201, -175),
            new Vector2(-170, -170),
            new Vector2(-133, -154),
            new Vector2(-102, -133),
            new Vector2(-72, -100),
            new Vector2(-71, -37),
            new Vector2(-64, -20),
            new Vector2(-54, -12),
            new Vector2(-30, 0),
            new Vector2(0, 0),
            new Vector2(30, 0),
            new Vector2(54, -12),
            new Vector2(64, -20),
            new Vector2(71, -37),
            new Vector2(72, -100),
            new Vector2(102, -133),
            new Vector2(133, -154),
            new Vector2(170, -170),
            new Vector2(201, -175),
            new Vector2(228, -174),
            new Vector2(267, -162),
            new Vector2(300, -143),
            new Vector2(318, -128),
            new Vector2(328, -111),
            new Vector2(339, -78)
        };

        #endregion Declaration Section

        #region Constructor

        public CBeerLifterScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            m_iNextLine = m_vecLinePointList.Count / 2 + 1;

            m_pCStage = pCStage;
            m_pCMiniGame = pCMiniGame;

            IsPopup = true;

            pCPlayer.Score = 0;

            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            if (TransitionOnTime == TimeSpan.Zero)
            {
                TransitionPosition = 0;
            }
        }

        #endregion Constructor

        #region Load/Unload Content Section

        public override void LoadContent()
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;

            m_vecMousePosition.X = pViewport.Width * 0.5f;
            m_vecMousePosition.Y = pViewport.Height * 0.5f;

            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);

            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gameplay);

            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Dot");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Square");

            CImage pCImageBeerBronzeTotal = pCLevel.FindImage(78);
            CImage pCImageBeerSilverTotal = pCLevel.FindImage(79);
            CImage pCImageBeerGoldTotal = pCLevel.FindImage(83);
            CImage pCImageBeerBronzeQuantity = pCLevel.FindImage(80);
            CImage pCImageBeerSilverQuantity = pCLevel.FindImage(81);
            CImage pCImageBeerGoldQuantity = pCLevel.FindImage(84);

            if (pCImageBeerBronzeTotal != null && pCImageBeerSilverTotal != null && pCImageBeerGoldTotal != null && pCImageBeerBronzeQuantity != null && pCImageBeerSilverQuantity != null && pCImageBeerGoldQuantity != null)
            {
                Vector2 vecPosition = new Vector2();

                for (int i = 0; i < 20; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerBronzeTotal, vecPosition, KegColorEmum.Green, 1);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }

                for (int i = 0; i < 15; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerSilverTotal, vecPosition, KegColorEmum.Green, 2);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }

                for (int i = 0; i < 5; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerGoldTotal, vecPosition, KegColorEmum.Green, 5);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }

                for (int i = 0; i < 20; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerBronzeQuantity, vecPosition, KegColorEmum.Red, 1);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }

                for (int i = 0; i < 15; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerSilverQuantity, vecPosition, KegColorEmum.Red, 2);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }

                for (int i = 0; i < 5; i++)
                {
                    CTarget pCBeerTarget = new CTarget();

                    vecPosition.X = CRandonUtility.RandomBetween(0, pViewport.Width);
                    vecPosition.Y = CRandonUtility.RandomBetween(0, pViewport.Height);

                    pCBeerTarget.Initialize(pCImageBeerGoldQuantity, vecPosition, KegColorEmum.Red, 5);

                    m_pCBeerTargetsList.Add(pCBeerTarget);

                    pCBeerTarget.Position = vecPosition;
                }
            }
            else
            {
                throw new Exception("Error: Unable To Find Actor by Name");
            }

            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            pCLevel.BulletList.Clear();

            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
        }

        #endregion Load/Unload Content Section

        #region Input Section

        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            GamePadState pGamePadState = pCInputState.CurrentGamePadStates[(int) pPlayerIndex];

            if (pCInputState.PauseGame)
            {
                // Pause the voice-over.
                CAudioRenderer.PauseVoiceOver();

                ScreenManager.AddScreen(new CPauseMenu());
            }
            else if (pCInputState.IsMenuCancel(pPlayerIndex))
            {
                // The result, once given, stands.
                if (m_pBeerLifterStateEnum != BeerLifterStateEnum.ValidatingCode && m_pBeerLifterStateEnum != BeerLifterStateEnum.TurnLightsOff && m_pBeerLifterStateEnum != BeerLifterStateEnum.Exiting)
                {
                    m_pCMiniGame.IsSuccess = false;
                }

                m_pBeerLifterStateEnum = BeerLifterStateEnum.Exiting;
            }
            else
            {
                switch (m_pBeerLifterStateEnum)
                {
                    case BeerLifterStateEnum.WaitingForDrinkingBeerInput:

                        if (pCInputState.IsMenuSelect(pPlayerIndex))
                        {
                            CBullet pCBullet = new CBullet(m_vecMousePosition);
                            pCBullet.Initialize();

                            pCLevel.BulletList.Add(pCBullet);

                            CAudioRenderer.PlaySound("Shotgun.Fire");
                        }

                        if (pGamePadState.ThumbSticks.Left.X > 0.2f 
                            || pGamePadState.ThumbSticks.Left.X < -0.2f)
                        {
                            m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X * 12;

                            if (m_vecMousePosition.X > pViewport.Width)
                            {
                                m_vecMousePosition.X = pViewport.Width;
                            }
                            else if (m_vecMousePosition.X < 0)
                            {
                                m_vecMousePosition.X = 0;
                            }
                        }

                        if (pGamePadState.ThumbSticks.Left.Y < -0.2f 
                            || pGamePadState.ThumbSticks.Left.Y > 0.2f)
                        {
                            m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks .Left.Y* 12;

                            if (m_vecMousePosition.Y > pViewport.Height)
                            {
                                m_vecMousePosition.Y = pViewport.Height;
                            }
                            else if (m_vecMousePosition.Y < 0)
                            {
                                m_vecMousePosition.Y = 0;
                            }
                        }

                        if (pGamePadState.Buttons.LeftShoulder == ButtonState.Pressed
                            && pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Triggers.Right >= 0.8f)
                        {
                            m_pBeerLifterStateEnum = BeerLifterStateEnum.ProcessingWin;
                        }

                        break;
                }
            }
        }

        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }
        #endregion Input Section

        #region Methods

        private Boolean IsCorrect()
        {
            for (int i = 0; i < 19; i++)
            {
                if (m_pCMiniGame.TileArray[i + 1].OID < m_pCMiniGame.TileArray[i].OID)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Methods

        #region Update And Draw Section

        public override void Update(GameTime pGameTime, Boolean otherScreenHasFocus, Boolean coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive && ScreenState == ScreenState.Active)
            {
                switch (m_pBeerLifterStateEnum)
                {
                    case BeerLifterStateEnum.TurnLightsOn:
                        m_fLightsAlphaOffset -= 0.033333335f;

                        if (m_fLightsAlphaOffset <= 0)
                        {
                            m_fLightsAlphaOffset = 0;

                            m_pBeerLifterStateEnum = BeerLifterStateEnum.WaitingForDrinkingBeerInput;
                        }

                        break;

                    case BeerLifterStateEnum.WaitingForDrinkingBeerInput:

                        m_tsBeerPositionTimerDelay += pGameTime.ElapsedGameTime;

                        for (int i = m_pCBeerTargetsList.Count - 1; i >= 0; --i)
                        {
                            if (m_pCBeerTargetsList[i].IsDead)
                            {
                                m_pCBeerTargetsList.RemoveAt(i);

                                continue;
                            }

                            // Update target
                            m_pCBeerTargetsList[i].Update(pGameTime);
                        }

                        m_pCMiniGame.ConsumeBeer();

                        UpdateBullet(pGameTime);

                        // determine Winning/losing
                        float  fAngle = m_pCMiniGame.LitersInRightKeg - m_pCMiniGame.LitersInLeftKeg;

                        m_fRotation += fAngle * 0.033333335f;

                        if (m_fRotation > 0)
                        {
                            m_fRotation += 0.0025000002f;
                        }
                        else if (m_fRotation < 0)
                        {
                            m_fRotation -= 0.0025000002f;
                        }

                        if (m_pCMiniGame.LitersInLeftKeg <= 0 && m_pCMiniGame.LitersInRightKeg <= 0)
                        {
                            m_pBeerLifterStateEnum = BeerLifterStateEnum.ProcessingWin;
                        }
                        // is losing
                        else if (m_fRotation > 25 || m_fRotation < -25)
                        {
                            // Play Clyde's scream of anguish when he's dropped.
                            CAudioRenderer.PlaySound("Scream.Of.Anguish");

                            // ahhhh dropped!
                            m_pBeerLifterStateEnum = BeerLifterStateEnum.ProcessingLoss;
                        }

                        break;

                    case BeerLifterStateEnum.ProcessingWin:
                        if (m_fRotation >= 0)
                        {
                            m_fRotation--;

                            if (m_fRotation < 0)
                            {
                                m_fRotation = 0;

                                CAudioRenderer.PlaySoundInstance("Victory", false, 1f);

                                m_pCMiniGame.IsSuccess = true;

                                m_pBeerLifterStateEnum = BeerLifterStateEnum.ValidatingCode;
                            }
                        }
                        else if (m_fRotation < 0)
                        {
                            m_fRotation++;

                            if (m_fRotation > 0)
                            {
                                m_fRotation = 0;

                                CAudioRenderer.PlaySoundInstance("Victory", false, 1f);

                                m_pCMiniGame.IsSuccess = true;

                                m_pBeerLifterStateEnum = BeerLifterStateEnum.ValidatingCode;
                            }
                        }

                        break;

                    case BeerLifterStateEnum.ProcessingLoss:
                        if (m_fRotation >= 0)
                        {
                            ++m_fRotation;

                            if (m_fRotation > 90)
                            {
                                m_fRotation = 90;

                                CAudioRenderer.PlaySound("Fall.To.Floor");

                                m_pCMiniGame.IsSuccess = false;

                                m_pBeerLifterStateEnum = BeerLifterStateEnum.ValidatingCode;
                            }
                        }
                        else if (m_fRotation < 0)
                        {
                            --m_fRotation;

                            if (m_fRotation < -90)
                            {
                                m_fRotation = -90;

                                CAudioRenderer.PlaySound("Fall.To.Floor");

                                m_pCMiniGame.IsSuccess = false;

                                m_pBeerLifterStateEnum = BeerLifterStateEnum.ValidatingCode;
                            }
                        }

                        break;

                    case BeerLifterStateEnum.ValidatingCode:

                        m_tsValidatingTimerDelay += pGameTime.ElapsedGameTime;
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                        if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(400))
                        {
                            if (m_bBlink)
                            { 
                                m_bBlink = false;
                            }
                            else
                            {
                                m_bBlink = true;
                            }

                            m_tsBlinkTimerDelay = TimeSpan.Zero;
                        }

                        if (m_tsValidatingTimerDelay > TimeSpan.FromMilliseconds(4000))
                        {
                            m_pBeerLifterStateEnum = BeerLifterStateEnum.TurnLightsOff;
                        }

                        break;

                    case BeerLifterStateEnum.TurnLightsOff:

                        m_fLightsAlphaOffset += 0.033333335f;

                        if (m_fLightsAlphaOffset >= 1)
                        {
                            m_fLightsAlphaOffset = 1;

                            m_pBeerLifterStateEnum = BeerLifterStateEnum.Exiting;
                        }

                        break;

                    case BeerLifterStateEnum.Exiting:

                        pCLevel.IsMiniGameOpen = false;

                        ExitScreen();

                        break;
                }
            }
        }

        private void UpdateBullet(GameTime pGameTime)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            for (int i = pCLevel.BulletList.Count - 1; i >= 0; --i)
            {
                if (pCLevel.BulletList[i].IsDead)
                {
                    pCLevel.BulletList.RemoveAt(i);

                    continue;
                }

                pCLevel.BulletList[i].Update(pGameTime);

                for (int j = 0; j < m_pCBeerTargetsList.Count; j++)
                {
                    if (!m_pCBeerTargetsList[j].IsDead)
                    {
                        foreach (CCircle pCCircle in m_pCBeerTargetsList[j].CircleList)
                        {
                            pCCircle.CalcTransformedPosition(m_pCBeerTargetsList[j].Position, MathHelper.ToRadians(0.0f));
                        }

                        if (pCLevel.BulletList[i].Scale == 0 && m_pCBeerTargetsList[j].Intersects(pCLevel.BulletList[i].Position))
                        {
                            // Bullet hit
                            CParticleRenderer pCParticleRenderer = CViewLocator.GetParticleRenderer();
                            pCParticleRenderer.AddSmallSmoke(pCLevel.BulletList[i].Position);

                            m_pCMiniGame.QueueBeer(m_pCBeerTargetsList[j].Quantity, m_pCBeerTargetsList[j].KegColorEmum);

                            m_pCBeerTargetsList[j].IsDead = true;

                            CAudioRenderer.PlaySound("Bullet.Impacts.Metal");
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime pGameTime)
        {
            Single fTargetScale = 0.2f;
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;

            Color pForeground = new Color(255, 255, 255) * TransitionAlpha;
            Color pLightsOverlayColor = new Color(0, 0, 0) * m_fLightsAlphaOffset;

            CLevel pCLevel = CModelLocator.GetLevel();

            Vector2 vecStringPos = new Vector2();
            Vector2 vecOrigin = new Vector2();

            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, pForeground, m_pCStage, pGameTime);

            DrawClyde(pGameTime);
            DrawStats(pGameTime);

            vecStringPos.X = 128;
            vecStringPos.Y = 720 - (m_recButtonB.Height + 72);

            pSpriteBatch.Draw(m_pGameplayTexture, vecStringPos, m_recButtonB, Color.White);

            vecStringPos.X += (m_recButtonB.Width + 5);
            vecStringPos.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

            vecOrigin.X = -1;
            vecOrigin.Y = -1;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecStringPos, Color.Black, 0, vecOrigin, 1f, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecStringPos, Color.White);

            DrawTargets(pGameTime);

            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.MiniGame);

            Rectangle recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Bullet");

            vecOrigin.X = recSource.Width * 0.5f;
            vecOrigin.Y = recSource.Height * 0.5f;

            foreach (CBullet pCBullet in pCLevel.BulletList)
            {
                if(pCBullet.IsDead)
                {
                    continue;
                }

                if (pCBullet.Scale > fTargetScale)
                {
                    pSpriteBatch.Draw(pTexture, pCBullet.Position, recSource, pForeground, 0, vecOrigin, pCBullet.Scale, SpriteEffects.None, 0);
                }
                else
                {
                    pSpriteBatch.Draw(pTexture, pCBullet.Position, recSource, pForeground, 0, vecOrigin, fTargetScale, SpriteEffects.None, 0);
                }
            }

            recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Crosshair");

            vecOrigin.X = recSource.Width * 0.5f;
            vecOrigin.Y = recSource.Height * 0.5f;

            pSpriteBatch.Draw(pTexture, m_vecMousePosition, recSource, m_pMouseColor * TransitionAlpha, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            if (m_pBeerLifterStateEnum == BeerLifterStateEnum.ValidatingCode)
            {
                if (m_pCMiniGame.IsSuccess)
                {
                    m_sbText.Length = 0;
                    m_sbText.Append("GLORIOUS VICTORY ACHIEVED!");
                }
                else
                {
                    m_sbText.Length = 0;
                    m_sbText.Append("YOU HAVE FAILED TO ACHIEVE GLORIOUS VICTORY!");
                }

                vecStringPos.X = (pViewport.Width - m_pMoire24SpriteFont.MeasureString(m_sbText).X) * 0.5f;
                vecStringPos.Y = (pViewport.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                if (m_bBlink)
                {
                    vecOrigin.X = -1;
                    vecOrigin.Y = -1;

                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPos, Color.Black, 0, vecOrigin, 1f, SpriteEffects.None, 0);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPos, Color.Green * TransitionAlpha);
                }
                else
                {
                    vecOrigin.X = -1;
                    vecOrigin.Y = -1;

                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPos, Color.Black, 0, vecOrigin, 1f, SpriteEffects.None, 0);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPos, Color.White * TransitionAlpha);
                }
            }

            pSpriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, pLightsOverlayColor, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        private void DrawClyde(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 vecOrigin = new Vector2();
            Vector2 vecLowerBodyPosition = new Vector2();
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.MiniGame);
            Texture2D pHelmetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Inventory);

            Rectangle recSource = new Rectangle();
            Rectangle recHelmetSource = new Rectangle();
            Rectangle recKegHolderLabelSource = new Rectangle();
            Rectangle recKegHoldStrawSource = new Rectangle();
            Rectangle recKegSource = new Rectangle();

            // identify the correct body
            if (m_pCMiniGame.CalcWeight() <= 25)
            {
                recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Clyde-Beer.Lifter.Lower.Body.1");
                m_vecBeerPosition.Y = 780;
            }
            else if (m_pCMiniGame.CalcWeight() < 160.5f)
            {
                recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Clyde-Beer.Lifter.Lower.Body.2");

                m_vecBeerPosition.Y = 730;
            }
            else if (m_pCMiniGame.CalcWeight() < 240.75f)
            {
                recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Clyde-Beer.Lifter.Lower.Body.3");

                m_vecBeerPosition.Y = 680;
            }
            else
            {
                recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Clyde-Beer.Lifter.Lower.Body.4");
            }

            vecOrigin.X = recSource.Width * 0.5f;
            vecOrigin.Y = recSource.Height;
            vecLowerBodyPosition.X = pViewport.Width * 0.5f;
            vecLowerBodyPosition.Y = pViewport.Height * 0.3f + (recSource.Height * 0.5f) + 550;

            // draw the lower block
            pSpriteBatch.Draw(pTexture, vecLowerBodyPosition, recSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            Rectangle recLowerBodySource = recSource;

            recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Clyde-Beer.Lifter.Upper.Body");

            vecOrigin.X = recSource.Width * 0.5f;
            vecOrigin.Y = recSource.Height;

            Vector2 vecUpperBodyPosition = CVectorUtility.CalculateAdjustedPosition(vecLowerBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(2, recLowerBodySource.Height - 40));

            // draw the upper body
            pSpriteBatch.Draw(pTexture, vecUpperBodyPosition, recSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            recKegHolderLabelSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Label-Green");

            vecOrigin.X = recKegHolderLabelSource.Width * 0.5f;
            vecOrigin.Y = recKegHolderLabelSource.Height * 0.5f;

            Vector2 vecBeerHolderLabelPosition = CVectorUtility.CalculateAdjustedPosition(vecLowerBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(-367, recLowerBodySource.Height + (recSource.Height * 0.5f)));

            // draw the keg
            pSpriteBatch.Draw(pTexture, vecBeerHolderLabelPosition, recKegHolderLabelSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            recKegHolderLabelSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Label-Red");

            vecOrigin.X = recKegHolderLabelSource.Width * 0.5f;
            vecOrigin.Y = recKegHolderLabelSource.Height * 0.5f;

            vecBeerHolderLabelPosition = CVectorUtility.CalculateAdjustedPosition(vecLowerBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(367, recLowerBodySource.Height + (recSource.Height* 0.5f)));

            // draw the keg
            pSpriteBatch.Draw(pTexture, vecBeerHolderLabelPosition, recKegHolderLabelSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            recHelmetSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Inventory, "Beer.Helmet");

            vecOrigin.X = recHelmetSource.Width * 0.5f;
            vecOrigin.Y = recHelmetSource.Height * 0.5f;

            Vector2 vecHelmetPos = CVectorUtility.CalculateAdjustedPosition(vecUpperBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(-6, recSource.Height - 62));

            // draw the helmet on the body
            pSpriteBatch.Draw(pHelmetTexture, vecHelmetPos, recHelmetSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            if (m_pCMiniGame.QueueFromRightKeg > 0)
            {
                recKegHoldStrawSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Straw-Right.Full");
            }
            else
            {
                recKegHoldStrawSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Straw-Right.Empty");
            }

            vecOrigin.X = recKegHoldStrawSource.Width * 0.5f;
            vecOrigin.Y = recKegHoldStrawSource.Height * 0.5f;

            Vector2 vecBeerHolderStrawPosition = CVectorUtility.CalculateAdjustedPosition(vecUpperBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(204, recSource.Height - 11));

            // draw the straw on the body
            pSpriteBatch.Draw(pTexture, vecBeerHolderStrawPosition, recKegHoldStrawSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            if (m_pCMiniGame.QueueFromLeftKeg > 0)
            {
                recKegHoldStrawSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Straw-Left.Full");
            }
            else
            {
                recKegHoldStrawSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Keg.Straw-Left.Empty");
            }

            vecOrigin.X = recKegHoldStrawSource.Width * 0.5f;
            vecOrigin.Y = recKegHoldStrawSource.Height * 0.5f;

            vecBeerHolderStrawPosition = CVectorUtility.CalculateAdjustedPosition(vecUpperBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(-214, recSource.Height - 11));

            // draw the straw on the body
            pSpriteBatch.Draw(pTexture, vecBeerHolderStrawPosition, recKegHoldStrawSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            // check if there is any beer left in the Keg
            if (m_pCMiniGame.QueueFromRightKeg > 0)
            {
                recKegSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Beer.Staw-Right.Full");
            }
            else
            {
                recKegSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Beer.Staw-Right.Empty");
            }

            vecOrigin.X = recKegSource.Width * 0.5f;
            vecOrigin.Y = recKegSource.Height * 0.5f;

            Vector2 vecBeerPosition = CVectorUtility.CalculateAdjustedPosition(vecUpperBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(36, recSource.Height - 130));

            // draw the keg on the body
            pSpriteBatch.Draw(pTexture, vecBeerPosition, recKegSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);

            // check if there is any beer left in the Keg
            if (m_pCMiniGame.QueueFromLeftKeg > 0)
            {
                recKegSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Beer.Staw-Left.Full");
            }
            else
            {
                recKegSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.MiniGame, "Beer.Staw-Left.Empty");
            }

            vecOrigin.X = recKegSource.Width * 0.5f;
            vecOrigin.Y = recKegSource.Height * 0.5f;

            vecBeerPosition = CVectorUtility.CalculateAdjustedPosition(vecUpperBodyPosition, MathHelper.ToRadians(m_fRotation), new Vector2(-40, recSource.Height - 130));

            // draw the keg on the body
            pSpriteBatch.Draw(pTexture, vecBeerPosition, recKegSource, Color.White * TransitionAlpha, MathHelper.ToRadians(m_fRotation), vecOrigin, 1f, SpriteEffects.None, 0);
        }

        private void DrawTargets(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 vecOrigin = new Vector2();
            Vector2 vecPosition = new Vector2();
            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.MiniGame);
            Rectangle recSource = new Rectangle();

            foreach (CTarget pCTarget in m_pCBeerTargetsList)
            {
                if (pCTarget.IsDead)
                {
                    continue;
                }

                recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(pCTarget.Image.SpriteSheet, pCTarget.FileName);

                vecPosition = pCTarget.Position;

                vecOrigin.X = recSource.Width * 0.5f;
                vecOrigin.Y = recSource.Height * 0.5f;

                pSpriteBatch.Draw(pTexture, vecPosition, recSource, Color.White * TransitionAlpha, 0f, vecOrigin, 1f, SpriteEffects.None, 0);
            }
        }

        private void DrawStats(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 vecOrigin = new Vector2();
            Vector2 vecStringPosition = new Vector2();
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;

            vecStringPosition.Y = 72;
            vecStringPosition.X = pViewport.Width * 0.2f;

            m_sbText.Length = 0;
            m_sbText.Append("LITRES");

            vecOrigin.X = -1 + m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = -1;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.Black, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecOrigin.X = m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = 0;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.White, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecStringPosition.Y += m_pMoire24SpriteFont.LineSpacing;

            m_sbText.Length = 0;
            m_sbText.Concat(m_pCMiniGame.LitersInLeftKeg, 2);

            vecOrigin.X = -1 + m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = -1;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.Black, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecOrigin.X = m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = 0;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.White, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecStringPosition.Y = 72;
            vecStringPosition.X = pViewport.Width * 0.8f;

            m_sbText.Length = 0;
            m_sbText.Append("LITRES");

            vecOrigin.X = -1 + m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = -1;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.Black, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecOrigin.X = m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = 0;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.White, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecStringPosition.Y += m_pMoire24SpriteFont.LineSpacing;

            m_sbText.Length = 0;
            m_sbText.Concat(m_pCMiniGame.LitersInRightKeg, 2);

            vecOrigin.X = -1 + m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = -1;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.Black, 0f, vecOrigin, 1f, SpriteEffects.None, 0);

            vecOrigin.X = m_pMoire24SpriteFont.MeasureString(m_sbText).X * 0.5f;
            vecOrigin.Y = 0;

            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecStringPosition, Color.White, 0f, vecOrigin, 1f, SpriteEffects.None, 0);
        }

        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
        {
            Vector2 vecPosition = Vector2.Zero;
            float fIncrement = 0.1F;
            for (float theta = 0; theta < (2 * Math.PI); theta += fIncrement)
            {
                try
                {
                    vecPosition.X = (float)(iRadius * Math.Cos(theta));
                    vecPosition.Y = (float)(iRadius * Math.Sin(theta));

                    vecPosition += vecCentrePosition;

                    pSpriteBatch.Draw(m_pGameplayTexture, vecPosition, m_recDotSource, Color.White * TransitionAlpha);
                }
                catch (Exception pCException)
                {
#if DEBUG
                    throw  pCException;
#else
                   
#endif
                }
            }
        }

        #endregion Update And Draw Section
    }
}

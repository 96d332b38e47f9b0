using VELRALIX.CherryPokePrison.Controllers;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Locator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
  internal class CToasterPuzzleScreen : CGameScreen
  {
    private const float c_fLightTransitionTime = 500f;
    private ContentManager m_pContentManager;
    private SpriteFont m_pMoire24SpriteFont;
    private Texture2D m_pGameplayTexture;
    private Rectangle m_recButtonB = new Rectangle();
    private float m_fLightsAlphaOffset;
    private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
    private int m_iBlinkCounter;
    private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsInputDelay = TimeSpan.Zero;
    private bool m_bBlink;
    private Rectangle m_recDotSource = new Rectangle();
    private Rectangle m_recHandSource = new Rectangle();
    private Rectangle m_recLightsOverlay = new Rectangle();
    private CStage m_pCStage;
    private CMiniGame m_pCMiniGame;
    private CActor m_pCSelectedTile;
    private Effect m_pLinearBurn;
    private Color m_pMouseColor = Color.White;
    private Vector2 m_vecMousePosition = new Vector2(640f, 360f);
    private Vector2 m_vecOriginalPosition = new Vector2();
    private ToasterPuzzleStateEnum m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;

    public CToasterPuzzleScreen(CStage pCStage, CMiniGame pCMiniGame)
    {
      CLevel level = CModelLocator.GetLevel();
      CPlayer player1 = level.GetPlayer();
      this.m_pCStage = pCStage;
      this.m_pCMiniGame = pCMiniGame;
      this.IsPopup = true;
      player1.Score = 0.0f;
      this.TransitionOnTime = TimeSpan.FromSeconds(0.0);
      this.TransitionOffTime = TimeSpan.FromSeconds(0.0);
      int num1 = this.TransitionOnTime == TimeSpan.Zero ? 1 : 0;
      if (num1 == 0)
        return;
      this.TransitionPosition = 0.0f;
    }

    public override void LoadContent()
    {
      if (this.m_pContentManager == null)
        this.m_pContentManager = new ContentManager((IServiceProvider) this.ScreenManager.Game.Services, "Content");
      CInputState.SetGamePadDeadZone(GamePadDeadZone.None);
      this.m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.Moire24SpriteFont);
      this.m_pLinearBurn = this.m_pContentManager.Load<Effect>("LinearBurn");
      this.m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonHUD);
      this.m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "xbox - Controller - Button B");
      this.m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Dot");
      this.m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Hud - Mouse");
      this.m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Square");
      this.ScreenManager.Game.ResetElapsedTime();
    }

    public override void UnloadContent()
    {
      CModelLocator.GetLevel().ClearRobotList();
      CModelLocator.GetLevel().BulletList.Clear();
      CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
    }

    public override void HandleInput(CInputState pCInputState)
    {
      CLevel level = CModelLocator.GetLevel();
      CPlayer player = level.GetPlayer();
      Vector2 zero = Vector2.Zero;
      PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
      if (pCInputState.PauseGame)
      {
        CAudioRenderer.PauseVoiceOver();
        this.ScreenManager.AddScreen((CGameScreen) new CPauseMenu());
      }
      else if (pCInputState.IsMenuCancel(new PlayerIndex?(pPlayerIndex)))
      {
        this.m_pCMiniGame.IsSuccess = false;
        this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.Exiting;
      }
      else
      {
        if ((double) pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X > 0.400000005960464 || (double) pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X < -0.400000005960464)
        {
          this.m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X * 8f;
          if ((double) this.m_vecMousePosition.X > 1280.0 - (double) this.m_recHandSource.Width)
            this.m_vecMousePosition.X = 1280f - (float) this.m_recHandSource.Width;
          else if ((double) this.m_vecMousePosition.X < 0.0)
            this.m_vecMousePosition.X = 0.0f;
        }
        if ((double) pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y < -0.400000005960464 || (double) pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y > 0.400000005960464)
        {
          this.m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y * 8f;
          if ((double) this.m_vecMousePosition.Y > 720.0 - (double) this.m_recHandSource.Height)
            this.m_vecMousePosition.Y = 720f - (float) this.m_recHandSource.Height;
          else if ((double) this.m_vecMousePosition.Y < 0.0)
            this.m_vecMousePosition.Y = 0.0f;
        }
        switch (this.m_pToasterPuzzleStateEnum)
        {
          case ToasterPuzzleStateEnum.WaitingForSelectInput:
            if (pCInputState.IsMenuSelect(new PlayerIndex?(pPlayerIndex)))
            {
              CActor actorClicked = this.m_pCStage.OnClick(this.m_vecMousePosition);
              if (actorClicked != null && this.m_pCMiniGame.IsMoveable(actorClicked))
              {
                this.m_vecMousePosition = actorClicked.Position;
                this.m_pCSelectedTile = actorClicked;
                this.m_vecOriginalPosition = actorClicked.Position;
                this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForMovementInput;
              }
            }
            if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Buttons.LeftShoulder != ButtonState.Pressed || pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Triggers.Right < 0.800000011920929)
              return;
            this.m_iBlinkCounter = 0;
            this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ValidatingCode;
            return;
          case ToasterPuzzleStateEnum.WaitingForMovementInput:
            if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Buttons.A == ButtonState.Released)
            {
              this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ResetingTile;
              return;
            }
            CActor pCEmptyTile = (CActor) null;
            for (int index = 0; index < 20; ++index)
            {
              if (!this.m_pCMiniGame.TileArray[index].Enabled)
                pCEmptyTile = this.m_pCMiniGame.TileArray[index];
            }
            float fStickX = pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X;
            float fStickY = pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y;
            bool bHorizontal = fStickX > 0.4f || fStickX < -0.4f;
            bool bVertical = fStickY > 0.4f || fStickY < -0.4f;
            if (pCEmptyTile.Position.X > this.m_pCSelectedTile.Position.X)
            {
              if (bHorizontal)
              {
                zero.X = fStickX * 8f;
                this.m_pCSelectedTile.Position += zero;
                if (this.m_pCSelectedTile.Position.X > pCEmptyTile.Position.X)
                  this.SwapTiles(this.m_pCSelectedTile, pCEmptyTile);
                else if (this.m_pCSelectedTile.Position.X < this.m_vecOriginalPosition.X)
                  this.m_pCSelectedTile.Position = this.m_vecOriginalPosition;
                else if (!CAudioRenderer.IsSoundPlaying("Slide"))
                  CAudioRenderer.PlaySoundInstance("Slide", false, 0.2f);
                this.m_vecMousePosition = this.m_pCSelectedTile.Position;
              }
            }
            else if (this.m_pCSelectedTile.Position.X > pCEmptyTile.Position.X)
            {
              if (bHorizontal)
              {
                zero.X = fStickX * 8f;
                this.m_pCSelectedTile.Position += zero;
                if (this.m_pCSelectedTile.Position.X < pCEmptyTile.Position.X)
                  this.SwapTiles(this.m_pCSelectedTile, pCEmptyTile);
                else if (this.m_pCSelectedTile.Position.X > this.m_vecOriginalPosition.X)
                  this.m_pCSelectedTile.Position = this.m_vecOriginalPosition;
                else if (!CAudioRenderer.IsSoundPlaying("Slide"))
                  CAudioRenderer.PlaySoundInstance("Slide", false, 0.2f);
                this.m_vecMousePosition = this.m_pCSelectedTile.Position;
              }
            }
            if (pCEmptyTile.Position.Y > this.m_pCSelectedTile.Position.Y)
            {
              if (!bVertical)
                return;
              zero.Y = -(fStickY * 8f);
              this.m_pCSelectedTile.Position += zero;
              if (this.m_pCSelectedTile.Position.Y > pCEmptyTile.Position.Y)
                this.SwapTiles(this.m_pCSelectedTile, pCEmptyTile);
              else if (this.m_pCSelectedTile.Position.Y < this.m_vecOriginalPosition.Y)
                this.m_pCSelectedTile.Position = this.m_vecOriginalPosition;
              else if (!CAudioRenderer.IsSoundPlaying("Slide"))
                CAudioRenderer.PlaySoundInstance("Slide", false, 0.2f);
              this.m_vecMousePosition = this.m_pCSelectedTile.Position;
            }
            else if (this.m_pCSelectedTile.Position.Y > pCEmptyTile.Position.Y)
            {
              if (!bVertical)
                return;
              zero.Y = -(fStickY * 8f);
              this.m_pCSelectedTile.Position += zero;
              if (this.m_pCSelectedTile.Position.Y < pCEmptyTile.Position.Y)
                this.SwapTiles(this.m_pCSelectedTile, pCEmptyTile);
              else if (this.m_pCSelectedTile.Position.Y > this.m_vecOriginalPosition.Y)
                this.m_pCSelectedTile.Position = this.m_vecOriginalPosition;
              else if (!CAudioRenderer.IsSoundPlaying("Slide"))
                CAudioRenderer.PlaySoundInstance("Slide", false, 0.2f);
              this.m_vecMousePosition = this.m_pCSelectedTile.Position;
            }
            return;
          default:
            return;
        }
      }
    }


    protected virtual void OnCancel()
    {
      this.ExitScreen();
    }

    protected void OnCancel(object sender, EventArgs e)
    {
      this.OnCancel();
    }

    private bool IsCorrect()
    {
      for (int index = 0; index < 19; ++index)
      {
        if (this.m_pCMiniGame.TileArray[index + 1].OID < this.m_pCMiniGame.TileArray[index].OID)
          return false;
      }
      return true;
    }

    private void SwapTiles(CActor pCSelectedTile, CActor pCEmptyTile)
    {
      int index1 = 0;
      int num = 0;
      for (int index2 = 0; index2 < 20; ++index2)
      {
        if (pCSelectedTile == this.m_pCMiniGame.TileArray[index2])
        {
          index1 = index2;
          break;
        }
      }
      for (int index2 = 0; index2 < 20; ++index2)
      {
        if (this.m_pCMiniGame.TileArray[index2] == pCEmptyTile)
        {
          num = index2;
          break;
        }
      }
      pCSelectedTile.Position = pCEmptyTile.Position;
      pCEmptyTile.Position = this.m_vecOriginalPosition;
      this.m_pCMiniGame.TileArray[index1] = pCEmptyTile;
      this.m_pCMiniGame.TileArray[num] = pCSelectedTile;
      this.m_vecOriginalPosition = pCSelectedTile.Position;
    }

    public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      CLevel level = CModelLocator.GetLevel();
      CPlayer player = level.GetPlayer();
      base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);
      if (!this.IsActive || this.ScreenState != ScreenState.Active)
        return;
      switch (this.m_pToasterPuzzleStateEnum)
      {
        case ToasterPuzzleStateEnum.TurnLightsOn:
          this.m_fLightsAlphaOffset -= 0.0333333351f;
          if ((double) this.m_fLightsAlphaOffset > 0.0)
            break;
          this.m_fLightsAlphaOffset = 0.0f;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;
          break;
        case ToasterPuzzleStateEnum.WaitingForSelectInput:
          int num1 = this.m_pCStage.OnClick(this.m_vecMousePosition) != null ? 1 : 0;
          this.m_pMouseColor = num1 == 0 ? Color.White : Color.Black;
          if (!this.IsCorrect())
            break;
          this.m_tsValidatingTimerDelay = TimeSpan.Zero;
          this.m_iBlinkCounter = 0;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ValidatingCode;
          break;
        case ToasterPuzzleStateEnum.WaitingForMovementInput:
          if (!this.IsCorrect())
            break;
          this.m_tsValidatingTimerDelay = TimeSpan.Zero;
          this.m_iBlinkCounter = 0;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ValidatingCode;
          break;
        case ToasterPuzzleStateEnum.ResetingTile:
          Vector2 position1 = this.m_pCSelectedTile.Position;
          if ((double) position1.X > (double) this.m_vecOriginalPosition.X)
          {
            position1.X -= 4f;
            if ((double) position1.X < (double) this.m_vecOriginalPosition.X)
              position1.X = this.m_vecOriginalPosition.X;
          }
          else if ((double) position1.X < (double) this.m_vecOriginalPosition.X)
          {
            position1.X += 4f;
            if ((double) position1.X > (double) this.m_vecOriginalPosition.X)
              position1.X = this.m_vecOriginalPosition.X;
          }
          if ((double) position1.Y > (double) this.m_vecOriginalPosition.Y)
          {
            position1.Y -= 4f;
            if ((double) position1.Y < (double) this.m_vecOriginalPosition.Y)
              position1.Y = this.m_vecOriginalPosition.Y;
          }
          else if ((double) position1.Y < (double) this.m_vecOriginalPosition.Y)
          {
            position1.Y += 4f;
            if ((double) position1.Y > (double) this.m_vecOriginalPosition.Y)
              position1.Y = this.m_vecOriginalPosition.Y;
          }
          this.m_pCSelectedTile.Position = position1;
          if ((double) this.m_pCSelectedTile.Position.X != (double) this.m_vecOriginalPosition.X || (double) this.m_pCSelectedTile.Position.Y != (double) this.m_vecOriginalPosition.Y)
            break;
          this.m_pCSelectedTile = (CActor) null;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;
          break;
        case ToasterPuzzleStateEnum.ValidatingCode:
          this.m_tsValidatingTimerDelay += pGameTime.ElapsedGameTime;
          this.m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
          if (this.m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(400.0))
          {
            if (this.m_bBlink)
            {
              ++this.m_iBlinkCounter;
              this.m_pCStage.FindActor(81).Visible = false;
              this.m_pCStage.FindActor(82).Visible = false;
              this.m_bBlink = false;
            }
            else
            {
              this.m_pCStage.FindActor(81).Visible = true;
              this.m_pCStage.FindActor(82).Visible = true;
              CAudioRenderer.PlaySound("Beep");
              this.m_bBlink = true;
            }
            this.m_tsBlinkTimerDelay = TimeSpan.Zero;
          }
          if (this.m_iBlinkCounter < 5)
            break;
          this.m_pCMiniGame.IsSuccess = true;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.Exiting;
          break;
        case ToasterPuzzleStateEnum.TurnLightsOff:
          this.m_fLightsAlphaOffset += 0.0333333351f;
          if ((double) this.m_fLightsAlphaOffset < 1.0)
            break;
          this.m_fLightsAlphaOffset = 1f;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.Exiting;
          break;
        case ToasterPuzzleStateEnum.Exiting:
          level.IsMiniGameOpen = false;
          this.ExitScreen();
          break;
      }
    }

    public override void Draw(GameTime pGameTime)
    {
      SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
      GraphicsDevice graphicsDevice = this.ScreenManager.GraphicsDevice;
      Color pTintColor = new Color((int) byte.MaxValue, (int) byte.MaxValue, (int) byte.MaxValue) * this.TransitionAlpha;
      Color color1 = new Color((int) byte.MaxValue, (int) byte.MaxValue, (int) byte.MaxValue) * this.TransitionAlpha;
      Color color2 = new Color((int) byte.MaxValue, (int) byte.MaxValue, (int) byte.MaxValue) * 0.75f;
      Color color3 = new Color((int) byte.MinValue, (int) byte.MinValue, (int) byte.MinValue) * this.m_fLightsAlphaOffset;
      CLevel level = CModelLocator.GetLevel();
      CPlayer player = level.GetPlayer();
      Vector2 position1 = new Vector2();
      Vector2 origin = new Vector2();
      ITrailerRenderer trailerRenderer = CViewLocator.GetTrailerRenderer();
      trailerRenderer.Draw(spriteBatch, pTintColor, (ITrailer) this.m_pCStage, pGameTime);
      position1.X = 128f;
      position1.Y = 720f - ((float)this.m_recButtonB.Height + 72f);
      spriteBatch.Draw(this.m_pGameplayTexture, position1, new Rectangle?(this.m_recButtonB), Color.White);
      position1.X += (float)(this.m_recButtonB.Width + 5);
      float num = position1.Y + ((float)this.m_recButtonB.Height - (float)this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
      position1.Y = num;
      origin.X = -1f;
      origin.Y = -1f;
      spriteBatch.DrawString(this.m_pMoire24SpriteFont, "EXIT", position1, Color.Black, 0.0f, origin, 1f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(this.m_pMoire24SpriteFont, "EXIT", position1, Color.White);
      spriteBatch.Draw(this.m_pGameplayTexture, this.m_vecMousePosition, new Rectangle?(this.m_recHandSource), this.m_pMouseColor * this.TransitionAlpha, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.0f);
      spriteBatch.Draw(this.m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), new Rectangle?(this.m_recLightsOverlay), color3, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
    }

    private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
    {
      Vector2 position = new Vector2();
      float num = 0.1f;
      for (float index = 0.0f; (double) index < 6.28318530717959; index += num)
      {
        try
        {
          position.X = (float) ((double) iRadius * Math.Cos((double) index));
          position.Y = (float) ((double) iRadius * Math.Sin((double) index));
          Vector2 vector2 = position + vecCentrePosition;
        }
        catch
        {
        }
      }
    }
  }
}

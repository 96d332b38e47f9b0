/*
 * Runs a sliding-tile puzzle as a popup over a stage, driven by one state value that HandleInput
 * and Update both read and change. HandleInput moves a hand cursor with the left thumbstick, picks
 * a movable tile on select, then drags it toward the single disabled tile while A is held,
 * swapping the two in the minigame's tile array once it passes that tile. Update detects an
 * ordered board, blinks two stage actors with a beep five times, then marks the minigame a success
 * and exits. Draw renders the stage, an exit hint, the cursor and a fading black overlay.
 */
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
    /// <summary>
    /// Alpha of the full-screen black overlay drawn last in Draw; the lights states step it by 1/30
    /// per update between 0 (no overlay) and 1 (fully black).
    /// </summary>
    private float m_fLightsAlphaOffset;
    private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
    private int m_iBlinkCounter;
    private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
    private TimeSpan m_tsInputDelay = TimeSpan.Zero;
    /// <summary>
    /// Blink phase in ValidatingCode: true while the two actors are shown, so the next toggle hides
    /// them and adds one to m_iBlinkCounter.
    /// </summary>
    private bool m_bBlink;
    private Rectangle m_recDotSource = new Rectangle();
    private Rectangle m_recHandSource = new Rectangle();
    private Rectangle m_recLightsOverlay = new Rectangle();
    private CStage m_pCStage;
    private CMiniGame m_pCMiniGame;
    /// <summary>
    /// Tile picked on select; it is the one moved by the stick and slid home in ResetingTile, and
    /// is cleared once it is back in its slot.
    /// </summary>
    private CActor m_pCSelectedTile;
    private Effect m_pLinearBurn;
    private Color m_pMouseColor = Color.White;
    private Vector2 m_vecMousePosition = new Vector2(640f, 360f);
    /// <summary>
    /// Screen position of the slot the selected tile came from; a drag cannot push the tile behind
    /// it, and after a swap it becomes the tile's new slot.
    /// </summary>
    private Vector2 m_vecOriginalPosition = new Vector2();
    private ToasterPuzzleStateEnum m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;

    public CToasterPuzzleScreen(CStage pCStage, CMiniGame pCMiniGame)
    {
      CLevel pCLevel = CModelLocator.GetLevel();
      CPlayer pCPlayer = pCLevel.GetPlayer();
      this.m_pCStage = pCStage;
      this.m_pCMiniGame = pCMiniGame;
      this.IsPopup = true;
      pCPlayer.Score = 0.0f;
      // Zero transition times with TransitionPosition set to 0 show the popup fully at once
      // instead of fading it in.
      this.TransitionOnTime = TimeSpan.FromSeconds(0.0);
      this.TransitionOffTime = TimeSpan.FromSeconds(0.0);
      if (this.TransitionOnTime == TimeSpan.Zero)
        this.TransitionPosition = 0.0f;
    }

    /// <summary>
    /// Creates its own ContentManager once so UnloadContent releases only this screen's effect, and
    /// removes the gamepad dead zone so raw stick values reach the 0.4 thresholds in HandleInput.
    /// </summary>
    public override void LoadContent()
    {
      if (this.m_pContentManager == null)
        this.m_pContentManager = new ContentManager(this.ScreenManager.Game.Services, "Content");
      CInputState.SetGamePadDeadZone(GamePadDeadZone.None);
      this.m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.Moire24SpriteFont);
      this.m_pLinearBurn = this.m_pContentManager.Load<Effect>("LinearBurn");
      this.m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonHUD);
      this.m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "xbox - Controller - Button B");
      this.m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Dot");
      this.m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Hud - Mouse");
      this.m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonHUD, "Square");
      // Resetting elapsed time keeps loading time from counting as one long frame in the first
      // Update.
      this.ScreenManager.Game.ResetElapsedTime();
    }

    /// <summary>
    /// Requires LoadContent to have run, since it unloads the ContentManager created there.
    /// </summary>
    public override void UnloadContent()
    {
      CModelLocator.GetLevel().ClearRobotList();
      CModelLocator.GetLevel().BulletList.Clear();
      CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
      this.m_pContentManager.Unload();
    }

    /// <summary>
    /// Pause takes priority over cancel, and either one skips cursor movement for that call; cancel
    /// records failure and leaves the actual exit to Update.
    /// </summary>
    public override void HandleInput(CInputState pCInputState)
    {
      Vector2 vecMovement = Vector2.Zero;
      PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
      if (pCInputState.PauseGame)
      {
        CAudioRenderer.PauseVoiceOver();
        this.ScreenManager.AddScreen(new CPauseMenu());
      }
      else if (pCInputState.IsMenuCancel(pPlayerIndex))
      {
        this.m_pCMiniGame.IsSuccess = false;
        this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.Exiting;
      }
      else
      {
        // Tilt within ±0.4 is ignored; past it the cursor moves 8 pixels per unit of tilt, e.g. X
        // = 0.5 moves 4 pixels, then is clamped so the hand sprite stays on the 1280x720 screen.
        if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X > 0.4f || pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X < -0.4f)
        {
          this.m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X * 8f;
          if (this.m_vecMousePosition.X > 1280 - this.m_recHandSource.Width)
            this.m_vecMousePosition.X = 1280 - this.m_recHandSource.Width;
          else if (this.m_vecMousePosition.X < 0)
            this.m_vecMousePosition.X = 0.0f;
        }
        if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y < -0.4f || pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
        {
          this.m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y * 8f;
          if (this.m_vecMousePosition.Y > 720 - this.m_recHandSource.Height)
            this.m_vecMousePosition.Y = 720 - this.m_recHandSource.Height;
          else if (this.m_vecMousePosition.Y < 0)
            this.m_vecMousePosition.Y = 0.0f;
        }
        switch (this.m_pToasterPuzzleStateEnum)
        {
          case ToasterPuzzleStateEnum.WaitingForSelectInput:
            if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
              // Only a tile the minigame reports as movable is taken; the cursor snaps to it and
              // its position is stored as the slot to return to.
              CActor actorClicked = this.m_pCStage.OnClick(this.m_vecMousePosition);
              if (actorClicked != null && this.m_pCMiniGame.IsMoveable(actorClicked))
              {
                this.m_vecMousePosition = actorClicked.Position;
                this.m_pCSelectedTile = actorClicked;
                this.m_vecOriginalPosition = actorClicked.Position;
                this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForMovementInput;
              }
            }
            // Holding the left shoulder with the right trigger at 0.8 or more jumps to
            // ValidatingCode without the tiles being in order.
            if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Buttons.LeftShoulder != ButtonState.Pressed || pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Triggers.Right < 0.8f)
              return;
            this.m_iBlinkCounter = 0;
            this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ValidatingCode;
            return;
          case ToasterPuzzleStateEnum.WaitingForMovementInput:
            // Releasing A at any point ends the drag and hands the tile to ResetingTile, which
            // slides it back to its stored slot.
            if (pCInputState.CurrentGamePadStates[(int) pPlayerIndex].Buttons.A == ButtonState.Released)
            {
              this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.ResetingTile;
              return;
            }
            CActor pCEmptyTile = null;
            // The empty slot is the disabled entry among the 20 tiles; if several are disabled,
            // the last one found is used.
            for (int index = 0; index < 20; ++index)
            {
              if (!this.m_pCMiniGame.TileArray[index].Enabled)
                pCEmptyTile = this.m_pCMiniGame.TileArray[index];
            }
            float fStickX = pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.X;
            float fStickY = pCInputState.CurrentGamePadStates[(int) pPlayerIndex].ThumbSticks.Left.Y;
            bool bHorizontal = fStickX > 0.4f || fStickX < -0.4f;
            bool bVertical = fStickY > 0.4f || fStickY < -0.4f;
            // A horizontal drag only moves toward the empty tile: the tile moves 8 pixels per unit
            // of tilt, swaps once it passes the empty tile's X, snaps back if pushed behind its
            // slot, else plays the slide sound unless it is already playing; the next branch
            // mirrors this for an empty tile on the left.
            if (pCEmptyTile.Position.X > this.m_pCSelectedTile.Position.X)
            {
              if (bHorizontal)
              {
                vecMovement.X = fStickX * 8f;
                this.m_pCSelectedTile.Position += vecMovement;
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
                vecMovement.X = fStickX * 8f;
                this.m_pCSelectedTile.Position += vecMovement;
                if (this.m_pCSelectedTile.Position.X < pCEmptyTile.Position.X)
                  this.SwapTiles(this.m_pCSelectedTile, pCEmptyTile);
                else if (this.m_pCSelectedTile.Position.X > this.m_vecOriginalPosition.X)
                  this.m_pCSelectedTile.Position = this.m_vecOriginalPosition;
                else if (!CAudioRenderer.IsSoundPlaying("Slide"))
                  CAudioRenderer.PlaySoundInstance("Slide", false, 0.2f);
                this.m_vecMousePosition = this.m_pCSelectedTile.Position;
              }
            }
            // Vertical drag follows the same rules with stick Y negated for screen space, and runs
            // on the same call, so a tile differing from the empty one on both axes can move on
            // both.
            if (pCEmptyTile.Position.Y > this.m_pCSelectedTile.Position.Y)
            {
              if (!bVertical)
                return;
              vecMovement.Y = -(fStickY * 8f);
              this.m_pCSelectedTile.Position += vecMovement;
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
              vecMovement.Y = -(fStickY * 8f);
              this.m_pCSelectedTile.Position += vecMovement;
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


    /// <summary>
    /// Exits directly, without setting IsSuccess or passing through the Exiting state; the
    /// event-handler overload below forwards here.
    /// </summary>
    protected virtual void OnCancel()
    {
      this.ExitScreen();
    }

    protected void OnCancel(object sender, EventArgs e)
    {
      this.OnCancel();
    }

    /// <summary>
    /// Solved means tile OIDs never decrease from index 0 to 19, the empty tile included, which is
    /// why SwapTiles exchanges array entries and not just positions.
    /// </summary>
    private bool IsCorrect()
    {
      for (int index = 0; index < 19; ++index)
      {
        if (this.m_pCMiniGame.TileArray[index + 1].OID < this.m_pCMiniGame.TileArray[index].OID)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Finds both tiles' indices by reference, then exchanges their array entries and screen slots:
    /// the moved tile lands exactly on the empty tile's position, the empty tile takes the stored
    /// slot, and the stored slot becomes the moved tile's new home.
    /// </summary>
    private void SwapTiles(CActor pCSelectedTile, CActor pCEmptyTile)
    {
      int iSelectedTileIndex = 0;
      int iEmptyTileIndex = 0;
      for (int iIndex = 0; iIndex < 20; ++iIndex)
      {
        if (pCSelectedTile == this.m_pCMiniGame.TileArray[iIndex])
        {
          iSelectedTileIndex = iIndex;
          break;
        }
      }
      for (int iIndex = 0; iIndex < 20; ++iIndex)
      {
        if (this.m_pCMiniGame.TileArray[iIndex] == pCEmptyTile)
        {
          iEmptyTileIndex = iIndex;
          break;
        }
      }
      pCSelectedTile.Position = pCEmptyTile.Position;
      pCEmptyTile.Position = this.m_vecOriginalPosition;
      this.m_pCMiniGame.TileArray[iSelectedTileIndex] = pCEmptyTile;
      this.m_pCMiniGame.TileArray[iEmptyTileIndex] = pCSelectedTile;
      this.m_vecOriginalPosition = pCSelectedTile.Position;
    }

    /// <summary>
    /// The state machine only runs while this screen is active, so nothing advances under the pause
    /// menu or during transitions.
    /// </summary>
    public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      CLevel pCLevel = CModelLocator.GetLevel();
      base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);
      if (!this.IsActive || this.ScreenState != ScreenState.Active)
        return;
      switch (this.m_pToasterPuzzleStateEnum)
      {
        case ToasterPuzzleStateEnum.TurnLightsOn:
          // From 1 the overlay reaches 0 after 30 updates, then picking starts.
          this.m_fLightsAlphaOffset -= 1.0f / 30.0f;
          if (this.m_fLightsAlphaOffset > 0.0f)
            break;
          this.m_fLightsAlphaOffset = 0.0f;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;
          break;
        case ToasterPuzzleStateEnum.WaitingForSelectInput:
          // The cursor turns black while it is over any actor OnClick returns, white otherwise.
          this.m_pMouseColor = this.m_pCStage.OnClick(this.m_vecMousePosition) != null ? Color.Black : Color.White;
          // Both waiting states check for a solved board every update, so the swap that orders the
          // tiles starts validation at once, even mid-drag.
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
          // Moves the tile back 4 pixels per update on each axis, clamped at the slot, e.g. 10
          // pixels right of it goes 6, 2, then 0 over three updates; only when both axes match is
          // the selection dropped.
          Vector2 vecPosition = this.m_pCSelectedTile.Position;
          if (vecPosition.X > this.m_vecOriginalPosition.X)
          {
            vecPosition.X -= 4f;
            if (vecPosition.X < this.m_vecOriginalPosition.X)
              vecPosition.X = this.m_vecOriginalPosition.X;
          }
          else if (vecPosition.X < this.m_vecOriginalPosition.X)
          {
            vecPosition.X += 4f;
            if (vecPosition.X > this.m_vecOriginalPosition.X)
              vecPosition.X = this.m_vecOriginalPosition.X;
          }
          if (vecPosition.Y > this.m_vecOriginalPosition.Y)
          {
            vecPosition.Y -= 4f;
            if (vecPosition.Y < this.m_vecOriginalPosition.Y)
              vecPosition.Y = this.m_vecOriginalPosition.Y;
          }
          else if (vecPosition.Y < this.m_vecOriginalPosition.Y)
          {
            vecPosition.Y += 4f;
            if (vecPosition.Y > this.m_vecOriginalPosition.Y)
              vecPosition.Y = this.m_vecOriginalPosition.Y;
          }
          this.m_pCSelectedTile.Position = vecPosition;
          if (this.m_pCSelectedTile.Position.X != this.m_vecOriginalPosition.X || this.m_pCSelectedTile.Position.Y != this.m_vecOriginalPosition.Y)
            break;
          this.m_pCSelectedTile = null;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.WaitingForSelectInput;
          break;
        case ToasterPuzzleStateEnum.ValidatingCode:
          // Each time more than 400 ms have built up the two actors toggle: showing them beeps,
          // hiding them counts a blink, so five blinks take ten toggles, a little over four
          // seconds.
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
          this.m_fLightsAlphaOffset += 1.0f / 30.0f;
          if (this.m_fLightsAlphaOffset < 1.0f)
            break;
          this.m_fLightsAlphaOffset = 1f;
          this.m_pToasterPuzzleStateEnum = ToasterPuzzleStateEnum.Exiting;
          break;
        case ToasterPuzzleStateEnum.Exiting:
          // IsMiniGameOpen is cleared before leaving; IsSuccess was already set by cancel or by
          // validation.
          pCLevel.IsMiniGameOpen = false;
          this.ExitScreen();
          break;
      }
    }

    /// <summary>
    /// Draw order matters: the stage first, then the exit hint and cursor, and the lights overlay
    /// last so it darkens everything beneath it.
    /// </summary>
    public override void Draw(GameTime pGameTime)
    {
      SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
      Color pTintColor = new Color(255, 255, 255) * this.TransitionAlpha;
      Color pLightsOverlayColor = new Color(0, 0, 0) * this.m_fLightsAlphaOffset;
      Vector2 vecPosition = new Vector2();
      Vector2 vecOrigin = new Vector2();
      ITrailerRenderer trailerRenderer = CViewLocator.GetTrailerRenderer();
      trailerRenderer.Draw(spriteBatch, pTintColor, this.m_pCStage, pGameTime);
      vecPosition.X = 128f;
      // The button sits 72 pixels above the bottom of the 720-high screen; the label starts 5
      // pixels right of it and is centred vertically on it.
      vecPosition.Y = 720f - (this.m_recButtonB.Height + 72f);
      spriteBatch.Draw(this.m_pGameplayTexture, vecPosition, this.m_recButtonB, Color.White);
      vecPosition.X += this.m_recButtonB.Width + 5;
      vecPosition.Y += (this.m_recButtonB.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
      // An origin of (-1, -1) shifts the black copy one pixel right and down, giving the white
      // text drawn over it a drop shadow.
      vecOrigin.X = -1f;
      vecOrigin.Y = -1f;
      spriteBatch.DrawString(this.m_pMoire24SpriteFont, "EXIT", vecPosition, Color.Black, 0.0f, vecOrigin, 1f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(this.m_pMoire24SpriteFont, "EXIT", vecPosition, Color.White);
      spriteBatch.Draw(this.m_pGameplayTexture, this.m_vecMousePosition, this.m_recHandSource, this.m_pMouseColor * this.TransitionAlpha, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.0f);
      // The square sprite is stretched over the whole 1280x720 screen; with m_fLightsAlphaOffset
      // at 0 it is fully transparent.
      spriteBatch.Draw(this.m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), this.m_recLightsOverlay, pLightsOverlayColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
    }

    private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
    {
      Vector2 vecPosition = new Vector2();
      float fIncrement = 0.1f;
      for (float fScan = 0.0f; fScan < 2 * Math.PI; fScan += fIncrement)
      {
        try
        {
          vecPosition.X = (float)(iRadius * Math.Cos(fScan));
          vecPosition.Y = (float)(iRadius * Math.Sin(fScan));
          Vector2 vecDotPosition = vecPosition + vecCentrePosition;
        }
        catch
        {
        }
      }
    }
  }
}

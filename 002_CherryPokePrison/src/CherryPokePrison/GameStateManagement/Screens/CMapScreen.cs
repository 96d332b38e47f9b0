/*
 * Draws a full-screen map of the current level and lets the gamepad move one selected location on
 * it. The background scrolls sideways, each location gets a marker, and connected locations are
 * joined by dotted lines. LoadContent must run before HandleInput and Draw, because both read the
 * map texture's size. HandleInput moves the scroll with the left stick on every call, but moves
 * the selected location with the right stick only after Update has built up 100 ms of delay, which
 * it then clears. Draw and DrawLines use the same scroll offset, so markers and lines line up with
 * the map; A or B closes the screen.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Controllers;
using System.Diagnostics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.SpriteSheet.Runtime;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
  internal class CMapScreen : CGameScreen
  {
    SpriteFont m_pMoireExtraBold18SpriteFont;
    ContentManager m_pContentManager;
    Texture2D m_pTexture;
    PlayerIndex m_pPlayerIndex;
    /// <summary>
    /// Time added up by Update while the screen is active; right-stick, shoulder and left-stick-Y
    /// input only takes effect once this reaches 100 ms, and then clears it, so the location moves
    /// at most about once per 100 ms.
    /// </summary>
    TimeSpan m_tsDialogDelay = TimeSpan.Zero;
    Texture2D m_pMapTexture;
    Rectangle m_recLocationMarker = new Rectangle();
    Rectangle m_recButtonLB = new Rectangle();
    Rectangle m_recButtonRB = new Rectangle();
    CLocation m_pCLocation;
    /// <summary>
    /// Horizontal scroll offset of the map; only X is used, and HandleInput keeps it within ±(map
    /// width − viewport width) / 2, e.g. a 2560 map on a 1280 viewport gives −640..640.
    /// </summary>
    Vector2 m_vecPosition = Vector2.Zero;
    /// <summary>
    /// Pixels the selected location moves per accepted right-stick input; Draw also shows this
    /// number between the LB and RB icons.
    /// </summary>
    int m_iPixelSpeed = 4;

    public CMapScreen(CLocation pCLocation)
    {
      TransitionOnTime = TimeSpan.FromSeconds(.5);
      TransitionOffTime = TimeSpan.FromSeconds(.5);
      m_pPlayerIndex = CServiceLocator.GetPlayerIndex();

      m_pCLocation = pCLocation;
    }

    public override void LoadContent()
    {
      // This private manager is disposed in UnloadContent, but the map and sprite sheet below are
      // loaded through Game.Content instead.
      if (m_pContentManager == null)
        m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");

      CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

      m_pMoireExtraBold18SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game ,GuiFonts.MoireExtraBold18SpriteFont);

      Game pGame = ScreenManager.Game;
      m_pMapTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Backgrounds/Prison.Map");
      CSpriteSheet pCSpriteSheet = pGame.Content.Load<CSpriteSheet>("Sprite Sheets\\Gui");
      m_pTexture = pCSpriteSheet.Texture;
      m_recLocationMarker = pCSpriteSheet.SourceRectangle("Hud - Head - Cross");
      m_recButtonLB = pCSpriteSheet.SourceRectangle("Button-LB");
      m_recButtonRB = pCSpriteSheet.SourceRectangle("Button-RB");

      // Resets the game clock so the time spent loading is not reported as one long elapsed frame
      // on the next update.
      ScreenManager.Game.ResetElapsedTime();
    }

    public override void UnloadContent()
    {
      // Needs LoadContent to have run first, otherwise m_pContentManager is still null here.
      m_pContentManager.Dispose();
      m_pContentManager = null;
    }

    public override void HandleInput(CInputState pCInputState)
    {
      PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
      Viewport pCViewport = ScreenManager.GraphicsDevice.Viewport;
      Vector2 vecToAddToLocationPosition = new Vector2();

      #region Gamepad Input...

      // ±0.4 acts as the stick threshold; horizontal left-stick scrolling moves 8 px per call with
      // no delay and comes first in the else-if chain, so it blocks the delayed inputs below.
      if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
      {
        m_vecPosition.X -= 8;
        // Clamps the left edge: for a 2560 map on a 1280 viewport, X never drops below −1280 + 640
        // = −640.
        if (m_vecPosition.X < -m_pMapTexture.Width * 0.5f + pCViewport.Width * 0.5f)
          m_vecPosition.X = -m_pMapTexture.Width * 0.5f + pCViewport.Width * 0.5f;
      }
      else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
      {
        m_vecPosition.X += 8;
        if (m_vecPosition.X > m_pMapTexture.Width * 0.5f - pCViewport.Width * 0.5f)
          m_vecPosition.X = m_pMapTexture.Width * 0.5f - pCViewport.Width * 0.5f;
      }


      else if (m_tsDialogDelay >= TimeSpan.FromMilliseconds(100.0))
      {
        // The shoulder buttons and the vertical left stick only clear the delay; they do nothing
        // else.
        if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.LeftShoulder == ButtonState.Pressed)
        {
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.RightShoulder == ButtonState.Pressed)
        {
          m_tsDialogDelay = TimeSpan.Zero;
        }

        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.X < -0.4f)
        {
          // Location X is measured from the map's horizontal centre (Draw adds Width * 0.5), so it
          // is clamped to ±half the map width.
          vecToAddToLocationPosition = m_pCLocation.Position + new Vector2(-m_iPixelSpeed, 0);
          if (vecToAddToLocationPosition.X < -m_pMapTexture.Width * 0.5f)
            vecToAddToLocationPosition.X = -m_pMapTexture.Width * 0.5f;

            m_pCLocation.Position = vecToAddToLocationPosition;
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.X > 0.4f)
        {
          vecToAddToLocationPosition = m_pCLocation.Position + new Vector2(m_iPixelSpeed, 0);
          if (vecToAddToLocationPosition.X > m_pMapTexture.Width * 0.5f)
            vecToAddToLocationPosition.X = m_pMapTexture.Width * 0.5f;

            m_pCLocation.Position = vecToAddToLocationPosition;
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.Y < -0.4f)
        {
          // Pushing the stick down gives a negative Y and raises the location's screen Y; Y is a
          // screen coordinate with no scroll applied, so it is clamped to 0..viewport height.
          vecToAddToLocationPosition = m_pCLocation.Position + new Vector2(0, m_iPixelSpeed);
          if (vecToAddToLocationPosition.Y > pCViewport.Height)
            vecToAddToLocationPosition.Y = pCViewport.Height;

          m_pCLocation.Position = vecToAddToLocationPosition;
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.Y > 0.4f)
        {
          vecToAddToLocationPosition = m_pCLocation.Position + new Vector2(0, -m_iPixelSpeed);
          if(vecToAddToLocationPosition.Y < 0)
            vecToAddToLocationPosition.Y = 0;

          m_pCLocation.Position = vecToAddToLocationPosition;
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f)
        {
          m_tsDialogDelay = TimeSpan.Zero;
        }
        else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
        {
          m_tsDialogDelay = TimeSpan.Zero;
        }
      }

      // A and B are edge-triggered (pressed now, released last frame), so a button still held from
      // the previous screen does not close this one at once.
      if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.B == ButtonState.Pressed)
      {
        if (pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.B == ButtonState.Released)
        {
          ExitScreen();
        }
      }
      if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Pressed)
      {
        if (pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Released)
        {
          ExitScreen();
        }
      }

      #endregion
    }

    protected virtual void OnCancel()
    {
      ExitScreen();
    }

    /// <summary>
    /// Signature matching an event handler, so OnCancel can be hooked to an event; it just forwards
    /// to the virtual overload.
    /// </summary>
    protected void OnCancel(object sender, EventArgs e)
    {
      OnCancel();
    }

    public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

      // The delay only builds up while this screen has focus and has fully transitioned in.
      if (IsActive && (this.ScreenState == ScreenState.Active))
      {
        m_tsDialogDelay += pGameTime.ElapsedGameTime;
      }
    }

    public override void Draw(GameTime pGameTime)
    {
      Vector2 vecPosition = new Vector2();
      SpriteBatch pCSpriteBatch = ScreenManager.SpriteBatch;
      CLevel pCLevel = CModelLocator.GetLevel();
      // Only the map fades with the screen transition; the HUD and markers use opaque colours.
      Color colMap = new Color(255, 255, 255, TransitionAlpha);
      Color colMarker;

      Viewport pCViewport = ScreenManager.GraphicsDevice.Viewport;
      // Top-left corner at which the map is drawn: centred on the viewport, then shifted left by
      // the scroll X. E.g. for a 2560×1440 map on a 1280×720 viewport, X=0 gives (−640,−360) and
      // X=640 gives (−1280,−360), which shows the right edge.
      Vector2 vecScrollPosition = new Vector2(-m_pMapTexture.Width * 0.5f + pCViewport.Width * 0.5f - m_vecPosition.X, -m_pMapTexture.Height * 0.5f + pCViewport.Height * 0.5f);

      StringBuilder pCStringBuilder = new StringBuilder();

      pCSpriteBatch.Draw(m_pMapTexture, vecScrollPosition, colMap);

      #region Draw HUD...

      // The HUD row is the LB icon, then the speed number, then the RB icon, with 10 px gaps; the
      // text width is measured so RB follows it exactly.
      vecPosition.X = 20;
      vecPosition.Y = 20;
      pCSpriteBatch.Draw(m_pTexture, vecPosition, m_recButtonLB, Color.White);

      vecPosition.X += m_recButtonLB.Width + 10;
      pCStringBuilder.Length = 0;
      pCStringBuilder.Append(m_iPixelSpeed);
      pCSpriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, pCStringBuilder, vecPosition, Color.White);
      vecPosition.X += m_pMoireExtraBold18SpriteFont.MeasureString(pCStringBuilder).X + 10;

      pCSpriteBatch.Draw(m_pTexture, vecPosition, m_recButtonRB, Color.White);

      #endregion
      foreach (CLocation pCLocation in pCLevel.LocationList)
      {
        // Screen X is the map's on-screen left edge, plus half its width, plus Position.X; e.g.
        // scroll X −640 with a 2560 map and Position.X 100 gives 740. Y is used unscrolled.
        vecPosition.X = vecScrollPosition.X + m_pMapTexture.Width * 0.5f + pCLocation.Position.X;
        vecPosition.Y = pCLocation.Position.Y;

        // Reference comparison picks out the selected location, which is drawn red with its
        // coordinates and "OID (Name)" centred on two lines below it; all others are green.
        if (pCLocation == m_pCLocation)
        {
          colMarker = Color.Red;

          #region Draw Debug info...
          pCStringBuilder.Length = 0;
          pCStringBuilder.Append('(');
          pCStringBuilder.Append(pCLocation.Position.X);
          pCStringBuilder.Append(',');
          pCStringBuilder.Append(pCLocation.Position.Y);
          pCStringBuilder.Append(')');
          pCSpriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, pCStringBuilder, vecPosition + new Vector2(-m_pMoireExtraBold18SpriteFont.MeasureString(pCStringBuilder).X * 0.5f, 20), Color.White);

          pCStringBuilder.Length = 0;
          pCStringBuilder.Append(pCLocation.OID);
          pCStringBuilder.Append(' ');
          pCStringBuilder.Append('(');
          pCStringBuilder.Append(pCLocation.Name);
          pCStringBuilder.Append(')');
          pCSpriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, pCStringBuilder, vecPosition + new Vector2(-m_pMoireExtraBold18SpriteFont.MeasureString(pCStringBuilder).X * 0.5f, 20 + m_pMoireExtraBold18SpriteFont.LineSpacing), Color.White);
          #endregion
        }
        else
        {
          colMarker = Color.Green;
        }

        // The origin is the centre of the source rectangle, so the marker, scaled to 0.2, is
        // centred on the location point.
        pCSpriteBatch.Draw(m_pTexture, vecPosition, m_recLocationMarker, colMarker, 0, new Vector2(m_recLocationMarker.Width, m_recLocationMarker.Height) * 0.5f, 0.2f, SpriteEffects.None, 0.0f);
      }

      // Lines are drawn after the markers, so they appear on top of them.
      DrawLines(pGameTime, vecScrollPosition);
    }

    void DrawLines(GameTime pGameTime, Vector2 vecScrollPosition)
    {
      CLevel pCLevel = CModelLocator.GetLevel();
      Vector2 v2Start = new Vector2();
      Vector2 v2End = new Vector2();

      foreach (CLocation pCLocationStart in pCLevel.LocationList)
      {
        foreach (CLocation pCLocationEnd in pCLocationStart.ConnectedLocationList)
        {
          // A link is drawn only from its higher-OID end, so a pair that appears in both
          // locations' lists is drawn once.
          if (pCLocationStart.OID > pCLocationEnd.OID)
          {
            v2Start.X = vecScrollPosition.X + m_pMapTexture.Width * 0.5f + pCLocationStart.Position.X;
            v2Start.Y = pCLocationStart.Position.Y;

            v2End.X = vecScrollPosition.X + m_pMapTexture.Width * 0.5f + pCLocationEnd.Position.X;
            v2End.Y = pCLocationEnd.Position.Y;

            // The texture and source rectangle are looked up again for every line on every frame;
            // the last argument is 4.
            CLineUtility.Draw(ScreenManager.Game, v2Start, v2End, CViewLocator.GetSpriteSheetFactory().GetTexture(Enumerations.SpriteSheetEnum.Gui), CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(Enumerations.SpriteSheetEnum.Gui, "Dotted.Line-Blue"), 4);
          }
        }
      }
    }
  }
}

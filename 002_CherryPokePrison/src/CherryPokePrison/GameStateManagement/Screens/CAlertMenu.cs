/*
 * Shows a popup with a red "ALERT!" header and a one-line message over the darkened screens
 * beneath it, and closes when the player gives the menu-select input. The window's sprite
 * rectangle is looked up once in the constructor. Draw and DrawMenu then place everything relative
 * to the viewport centre and that rectangle. The header, the message and the A-button "DONE"
 * prompt are all shifted 140 pixels left of centre so they share one column inside the window.
 * Every color is multiplied by TransitionAlpha, so the whole popup fades in and out over the
 * 0.2-second transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.Factory;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    class CAlertMenu : CGameScreen
    {
        private string m_sMessage;
        private Rectangle m_recAlertSummaryWindow;
        public CAlertMenu(string sMessage)
        {
            this.m_sMessage = sMessage;
            this.m_recAlertSummaryWindow = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "Hud - Window - Alert");

            // Marking the screen as a popup keeps the screens underneath visible. Draw then
            // darkens them with FadeBackBufferToBlack at two thirds of the current
            // TransitionAlpha.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
        }
        public override void HandleInput(CInputState pCInputState)
        {
            // Only the registered player's input is checked. Any menu select dismisses the alert,
            // since it offers no other choice.
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();

            {
                // Handle the mouse command input
                if (pCInputState.IsMenuSelect(playerIndex))
                {
                    ExitScreen();
                }
            }
        }
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color backgroundColor = new Color(0, 0, 0) * TransitionAlpha;
            Color textColor = new Color(255, 255, 255) * TransitionAlpha;
            Color headerColor = new Color(188, 69, 69) * TransitionAlpha;
            Game game = ScreenManager.Game;
            SpriteFont spriteFont36 = CFontFactory.GetInstance().GetGuiFont(game, GuiFonts.MoireExtraBold36SpriteFont);
            SpriteFont spriteFont30 = CFontFactory.GetInstance().GetGuiFont(game, GuiFonts.MoireExtraBold30SpriteFont);
            //
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // All positions are computed from the viewport centre, so the popup stays centred at
            // whatever size the viewport has.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecViewPortSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 vecPosition = vecViewPortSize / 2;
            //
            Vector2 vecOrigin = new Vector2(viewport.Width, viewport.Height) / 2;
            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonTv);
            Vector2 vecRectangleOrigin = new Vector2(m_recAlertSummaryWindow.Width, m_recAlertSummaryWindow.Height) / 2;
            // The window's origin is half its source size, so drawing it at the viewport centre
            // centres the window on screen.
            pSpriteBatch.Draw(pTexture, vecOrigin, m_recAlertSummaryWindow, textColor, 0.0f, vecRectangleOrigin, 1.0f, SpriteEffects.None, 0.0f);
            // draw alert!
            vecOrigin.Y = vecPosition.Y - m_recAlertSummaryWindow.Height / 2.0f + 20;
            vecOrigin.X = vecPosition.X - m_recAlertSummaryWindow.Width / 2.0f + 30;
            vecOrigin.Y = vecPosition.Y - m_recAlertSummaryWindow.Height / 2.0f + 20 + spriteFont36.LineSpacing * 0.75f;
            // The header top sits 20 pixels plus three quarters of a 36-point line below the
            // window top. Its X centres "ALERT!" on the viewport and then moves it 140 pixels
            // left.
            vecOrigin.X = vecPosition.X - spriteFont36.MeasureString("ALERT!").X / 2;
            vecOrigin.X -= 140*1;
            // Drawing black at (+1,+1) first and the real color on top gives each string a
            // one-pixel drop shadow.
            pSpriteBatch.DrawString(spriteFont36, "ALERT!", vecOrigin + new Vector2(1, 1), backgroundColor);
            pSpriteBatch.DrawString(spriteFont36, "ALERT!", vecOrigin, headerColor);
            
            // The message starts one and a half header lines below the header and is centred the
            // same way. A long message therefore grows both ways around that shifted centre and is
            // never wrapped.
            vecOrigin.Y += (spriteFont36.LineSpacing * 1.50f);
            vecOrigin.X = vecPosition.X - spriteFont30.MeasureString(m_sMessage).X / 2;
            vecOrigin.X -= 140 * 1;
            pSpriteBatch.DrawString(spriteFont30, m_sMessage, vecOrigin + new Vector2(1, 1), backgroundColor);
            pSpriteBatch.DrawString(spriteFont30, m_sMessage, vecOrigin, textColor);

            // Draw "Done" BUTTON_A
            DrawMenu(pGameTime);
        }

        /// <summary>
        /// Draws the A-button icon and the word "DONE" as one group. The group is centred on the
        /// same column 140 pixels left of centre, with its bottom 20 pixels above the window's
        /// bottom edge.
        /// </summary>
        private void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 vecOrigin = new Vector2();
            Vector2 vecRectOrigin;
            Color backgroundColor = new Color(0, 0, 0) * TransitionAlpha;
            Color textColor = new Color(255, 255, 255) * TransitionAlpha;
            SpriteFont spriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);
            //
            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonTv);
            Rectangle recButtonA = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "xbox - Controller - Button A");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecViewPortSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 vecPosition = vecViewPortSize / 2;

            // draw back button
            vecOrigin.Y = vecPosition.Y + m_recAlertSummaryWindow.Height / 2.0f - 20;
            vecOrigin.X = (vecPosition.X - (recButtonA.Width + 5 + spriteFont.MeasureString("DONE").X) / 2) - 140;
            // An origin at the icon's full height makes vecOrigin.Y the icon's bottom edge rather
            // than its top.
            vecRectOrigin = new Vector2(0, recButtonA.Height);
            pSpriteBatch.Draw(pTexture, vecOrigin, recButtonA, textColor, 0.0f, vecRectOrigin, 1.0f, SpriteEffects.None, 0.0f);

            vecOrigin.X = vecOrigin.X + (recButtonA.Width + 5);
            // This origin centres the text on the icon vertically. For an icon 40 high and a
            // 28-pixel line the origin is 40 - 6 = 34, so the text spans from 34 to 6 pixels above
            // vecOrigin.Y. Its middle lands 20 above, matching the icon's middle.
            vecRectOrigin = new Vector2(0.0f, recButtonA.Height - (recButtonA.Height - spriteFont.LineSpacing) / 2.0f);
            pSpriteBatch.DrawString(spriteFont, "DONE", vecOrigin + new Vector2(1.0f, 1.0f), backgroundColor, 0.0f, vecRectOrigin, 1.0f, SpriteEffects.None, 0.0f);
            pSpriteBatch.DrawString(spriteFont, "DONE", vecOrigin, textColor, 0.0f, vecRectOrigin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}

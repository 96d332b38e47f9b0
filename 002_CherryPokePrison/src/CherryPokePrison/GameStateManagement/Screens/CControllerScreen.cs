/*
 * Shows a controller-layout image centered on the viewport and closes itself on the menu cancel
 * input. Draw takes every sprite from one sprite sheet texture and places the smaller pieces
 * relative to the corners of the layout image, not the screen. Those pieces are a label sprite
 * near the image's top-left and a button icon with "BACK" text near its bottom-left. All colors
 * carry TransitionAlpha, so the whole screen fades together while it transitions.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    #region Using Statements

    using System;
    using VELRALIX.CherryPokePrison.Enumerations;
    using VELRALIX.CherryPokePrison.Services;
    using VELRALIX.CherryPokePrison.Views.Audio;
    using VELRALIX.CherryPokePrison.Views.Factory;
    using VELRALIX.CherryPokePrison.Views.Locator;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    #endregion Using Statements

    internal class CControllerScreen : CGameScreen
    {
        #region Initialization Methods

        /// <summary>
        /// The popup flag is stored as given. The fade-in takes 1 s and the fade-out 0.5 s, which
        /// sets how long TransitionAlpha takes to change in Draw.
        /// </summary>
        public CControllerScreen(bool bIsPopup)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.IsPopup = bIsPopup;
            SetMenuEntryText();
        }

       #endregion Initialization Methods

        #region Overloaded Methods

        #region SetMenuEntryText Method

        private void SetMenuEntryText()
        {
        }

       #endregion SetMenuEntryText Method

        #region HandleInput Method

        /// <summary>
        /// Only the cancel input is checked, for the player index returned by the service locator,
        /// so input from any other player index has no effect here.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex lPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.IsMenuCancel(lPlayerIndex))
            {
                this.OnCancel();
            }
        }

       #endregion HandleInput Method

        #region Draw Method

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Every color takes TransitionAlpha as its alpha or multiplier, so all the drawn
            // pieces fade in and out together.
            Color lBlackColor = new Color(0.0f, 0.0f, 0.0f, this.TransitionAlpha);
            Color lWhiteColor = new Color(255.0f, 255.0f, 255.0f, this.TransitionAlpha);
            Color lHiLiteColor = new Color(255.0f, 255.0f, 255.0f, this.TransitionAlpha);
            Color lWhiteBlueColor = new Color(153, 27, 15) * this.TransitionAlpha;
            Rectangle lRectangle = new Rectangle();
            Vector2 lPosition = Vector2.Zero;
            // The texture and the three source rectangles all come from the same sprite sheet.
            // Each GetTextureRectangle call picks one named region of that texture.
            Texture2D lTexture2D = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DragonGame);
            Rectangle lExitRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DragonGame, "xbox - Controller - Button B");
            Rectangle lArrowRightRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DragonGame, "Hud - Label - Reverse Thrusters");
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 lCenter = viewportSize / 2;

            lRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DragonGame, "xbox - Gameplay - Controls");

            // The origin is half the source rectangle, so the image is centered on the viewport
            // center. For example, on a 1280x720 viewport the image centers at (640, 360).
            spriteBatch.Draw(lTexture2D, lCenter, lRectangle, lWhiteColor, 0.0f, new Vector2(lRectangle.Width, lRectangle.Height) / 2, 1.0f, SpriteEffects.None, 0.0f);

            // This point lies 285 px right of and 100 px below the layout image's top-left corner.
            // The label below is drawn with its own center as origin, so its center lands there.
            lPosition.X = lCenter.X - ((float)lRectangle.Width / 2) +  285;
            lPosition.Y = lCenter.Y - ((float)lRectangle.Height / 2) + 100;

            spriteBatch.Draw(lTexture2D, lPosition, lArrowRightRectangle, lWhiteColor, 0.0f, new Vector2(lArrowRightRectangle.Width, lArrowRightRectangle.Height) / 2, 1.0f, SpriteEffects.None, 0.0f);

            // The icon sits 20 px in from the image's left edge. Its top is its own height plus 12
            // px above the image's bottom edge, so its bottom stays 12 px above that edge. The
            // origin is zero, so this position is the icon's top-left.
            lPosition = new Vector2(lCenter.X - ((float)lRectangle.Width / 2) + 20, lCenter.Y + ((float)lRectangle.Height / 2) - (((float)lExitRectangle.Height) + 12));
            spriteBatch.Draw(lTexture2D, lPosition, lExitRectangle, lHiLiteColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            // The text starts 5 px to the right of the icon's right edge.
            lPosition.X = lPosition.X + (((float)lExitRectangle.Width) + 5);

            // The black copy uses origin (-1, -1), which moves it 1 px right and 1 px down. The
            // colored copy drawn next over it leaves it showing as a shadow.
            spriteBatch.DrawString(font, "BACK", lPosition, lBlackColor, 0.0f, new Vector2(-1.0f, -1.0f), 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, "BACK", lPosition, lWhiteBlueColor);
        }

       #endregion Draw Method

        #endregion Overloaded Methods

        #region Event Handlers

        #region OnCancel Method

        /// <summary>
        /// Virtual so that a derived screen can change the cancel behavior. Here it just exits the
        /// screen.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// This overload has the standard event-handler signature, so it can be subscribed to
        /// events, and it forwards to the parameterless version.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }

        #endregion OnCancel Method

        #endregion Event Handlers
    }
}

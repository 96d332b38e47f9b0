/*
 * Draws one text menu entry whose only behaviour is raising Selected when the menu calls
 * OnSelectEntry. Draw renders a black one-pixel drop shadow, then the label itself unless the
 * entry is both selected and colored. A selected entry is also bracketed by two rotated triangle
 * sprites from the CherryPokePrisonTv sheet. Every color is scaled by the screen's TransitionAlpha
 * so the entry fades with its screen, and the text scale can pulse over game time.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Enumerations;


namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    class CMenuEntryLabel : IMenuEntry
    {
        private string m_sText;

        public override string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        public event EventHandler<EventArgs> Selected;

        protected internal override void OnSelectEntry()
        {
            // Raising is skipped when nothing has subscribed, so selecting a plain label does
            // nothing.
            if (Selected != null)
            {
                Selected(this, EventArgs.Empty);
            }
        }

        private bool m_bPulsate = true;
        //------------------------------------------------------------------------------
        public CMenuEntryLabel(string sText, bool bPulsate)
        {
            this.m_sText = sText;
            m_bPulsate = bPulsate; 
        }

        public override void Draw(CMenuScreen screen, Vector2 vecPosition, bool IsSelected, bool IsColored, GameTime gameTime)
        {
            // Draw the colored entry in black, otherwise white.
            Color color = (IsColored ? Color.Black : Color.White) * screen.TransitionAlpha;
            Color imageColor = new Color(255, 255, 255) * screen.TransitionAlpha;
            Color shadowColor = Color.Black * screen.TransitionAlpha;
            
            // Pulsate the size of the selected menu entry.
            Vector2 vecOrigin = new Vector2();
            Vector2 vecScale = new Vector2(1.0f, 1.0f);
            Texture2D pTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.CherryPokePrisonTv);
            Rectangle recSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.CherryPokePrisonTv, "Hud - Mouse - Triangle");
            float fPulsate = 1.0f;
            double time = gameTime.TotalGameTime.TotalSeconds;
            if (m_bPulsate)
            {
                // sin(time*6)+1 swings between 0 and 2 about once every 1.05 seconds. With
                // m_fSelectionFade at 1 the scale ranges from 1.0 to 1.1, and with it at 0 the
                // scale stays at exactly 1.
                float pt = (float)(Math.Sin(time * 6.0f) + 1.0f);
                fPulsate = 1 + pt * 0.05f * m_fSelectionFade;
            }
            vecScale.X = fPulsate;
            vecScale.Y = fPulsate * 1.0f;

            CScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;

            // An origin at half the line height centres the text vertically on vecPosition. The
            // shadow subtracts (1,1) from that origin, which moves the shadow one pixel right and
            // down.
            vecOrigin = new Vector2(0, spriteFont.LineSpacing / 2);
            spriteBatch.DrawString(spriteFont, m_sText, vecPosition, shadowColor, 0.0f, vecOrigin - new Vector2(1.0f, 1.0f), vecScale, SpriteEffects.None, 0);

            // colored and selected entries keep only the shadow.
            if ((IsSelected==false) || (IsSelected==true && IsColored==false))
            {
                spriteBatch.DrawString(spriteFont, m_sText, vecPosition, color, 0.0f, vecOrigin, vecScale, SpriteEffects.None, 0);
            }
            // draw the triangle symbols if Selected
            if (IsSelected)
            {
                // draw the < symbol
                vecOrigin.Y = 0;
                // The triangle is rotated 90 degrees around half its height. The right one is
                // placed 20 pixels plus the text width plus the sprite width past the left one, so
                // both sit about 10 pixels outside the label; MeasureString ignores the pulse
                // scale.
                vecOrigin.X = recSource.Height*0.5f;
                vecPosition.X -= 10;
                spriteBatch.Draw(pTexture, vecPosition, recSource, imageColor, MathHelper.ToRadians(90.0f), vecOrigin, 1, SpriteEffects.None, 0);
                // draw the > symbol
                vecPosition.X += (20 + spriteFont.MeasureString(m_sText).X) + recSource.Width;
                // FlipVertically on the rotated sprite makes this second triangle point the
                // opposite way from the first.
                spriteBatch.Draw(pTexture, vecPosition, recSource, imageColor, MathHelper.ToRadians(90.0f), vecOrigin, 1, SpriteEffects.FlipVertically, 0);
            }
        }
    }
}

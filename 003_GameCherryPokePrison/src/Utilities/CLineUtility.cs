using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.Utilities
{
    public static class CLineUtility
    {
        #region Public Methods
        /// <summary>
        /// Draws the sprite again and again along the line from start to end, iWidth pixels thick,
        /// into the game's open sprite batch (the game service SpriteBatch).
        /// </summary>
        public static void Draw(Game pGame, Vector2 vecStart, Vector2 vecEnd, Texture2D pTexture, Rectangle recSource, int iWidth)
        {
            SpriteBatch pSpriteBatch = (SpriteBatch)pGame.Services.GetService(typeof(SpriteBatch));
            Vector2 vecLine = vecEnd - vecStart;
            float fLength = vecLine.Length();
            float fAngle = (float)Math.Atan2(vecLine.Y, vecLine.X);
            Vector2 vecOrigin = new Vector2(0, recSource.Height * 0.5f);
            Vector2 vecScale = new Vector2(1, (float)iWidth / recSource.Height);

            vecLine.Normalize();

            for (float fDistance = 0; fDistance < fLength; fDistance += recSource.Width)
            {
                Rectangle recPiece = recSource;
                recPiece.Width = (int)Math.Min(recSource.Width, Math.Ceiling(fLength - fDistance));

                pSpriteBatch.Draw(pTexture, vecStart + vecLine * fDistance, recPiece, Color.White, fAngle, vecOrigin, vecScale, SpriteEffects.None, 0);
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace VELRALIX.CherryPokePrison.SpriteSheet.Pipeline
{
    /// <summary>
    /// The built sprite sheet: its texture and the named rectangles in it. Read at run time as CSpriteSheet.
    /// </summary>
    [ContentSerializerRuntimeType("VELRALIX.CherryPokePrison.SpriteSheet.Runtime.CSpriteSheet, CherryPokePrisonXml")]
    public class CSpriteSheetContent
    {
        [ContentSerializer]
        public Texture2DContent m_pTexture = new Texture2DContent();

        [ContentSerializer]
        public Dictionary<string, Rectangle> m_pRectangleDictionary = new Dictionary<string, Rectangle>();
    }

    /// <summary>
    /// Packs the sprites of a description into rows of one texture. The original art is missing: each sprite
    /// is a blank placeholder of its size, a plain tint framed by a darker edge so that it can be seen.
    /// </summary>
    [ContentProcessor(DisplayName = "Sprite Sheet Processor")]
    public class CSpriteSheetProcessor : ContentProcessor<string[], CSpriteSheetContent>
    {
        private const int c_iSheetWidth = 2048;

        public override CSpriteSheetContent Process(string[] aLines, ContentProcessorContext pContext)
        {
            CSpriteSheetContent pCSpriteSheetContent = new CSpriteSheetContent();
            int iX = 0, iY = 0, iRowHeight = 0;

            foreach (string sLine in aLines)
            {
                if (sLine.Trim().Length == 0)
                {
                    continue;
                }

                string[] aParts = sLine.Split(';');
                int iWidth = int.Parse(aParts[1]), iHeight = int.Parse(aParts[2]);

                if (iX + iWidth > c_iSheetWidth)
                {
                    iX = 0;
                    iY += iRowHeight;
                    iRowHeight = 0;
                }

                pCSpriteSheetContent.m_pRectangleDictionary.Add(aParts[0].Trim(), new Rectangle(iX, iY, iWidth, iHeight));
                iX += iWidth;
                iRowHeight = Math.Max(iRowHeight, iHeight);
            }

            PixelBitmapContent<Color> pBitmap = new PixelBitmapContent<Color>(c_iSheetWidth, Math.Max(1, iY + iRowHeight));

            foreach (KeyValuePair<string, Rectangle> pEntry in pCSpriteSheetContent.m_pRectangleDictionary)
            {
                Color pColor = Tint(pEntry.Key);
                Rectangle recSprite = pEntry.Value;

                for (int y = recSprite.Top; y < recSprite.Bottom; y++)
                {
                    for (int x = recSprite.Left; x < recSprite.Right; x++)
                    {
                        bool bEdge = x < recSprite.Left + 2 || y < recSprite.Top + 2 || x >= recSprite.Right - 2 || y >= recSprite.Bottom - 2;
                        pBitmap.SetPixel(x, y, bEdge ? new Color(pColor.ToVector3() * 0.5f) : pColor);
                    }
                }
            }

            pCSpriteSheetContent.m_pTexture.Mipmaps.Add(pBitmap);

            return pCSpriteSheetContent;
        }

        /// <summary>
        /// A light tint that stays the same for a name from build to build.
        /// </summary>
        private static Color Tint(string sName)
        {
            int iHash = 17;

            foreach (char c in sName)
            {
                iHash = iHash * 31 + c;
            }

            return new Color(128 + (iHash & 0x7F), 128 + ((iHash >> 7) & 0x7F), 128 + ((iHash >> 14) & 0x7F));
        }
    }
}

/*
 * Word-wraps a string for a sprite font. It measures each space-separated word and starts a new
 * line before any word that would push the running line width past the limit.
 */
using System.Text;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.CherryPokePrison.Views.Factory
{
  public static class CFormatText
  {
    /// <summary>
    /// Breaks the text at its spaces so that each line fits the width in that font.
    /// </summary>
    public static StringBuilder AddLineBreaks(SpriteFont pSpriteFont, string sText, int iMaxLineWidth)
    {
      StringBuilder sbText = new StringBuilder(sText.Length + 16);
      float fLineWidth = 0;
      float fSpaceWidth = pSpriteFont.MeasureString(" ").X;

      foreach (string sWord in sText.Split(' '))
      {
        float fWordWidth = pSpriteFont.MeasureString(sWord).X;

        // The first word of a line is never wrapped, so a word wider than the limit stays whole.
        // With a limit of 100, a line at 80, a space of 5 and a word of 20, the total is 105, so a
        // newline goes in.
        if (fLineWidth > 0 && fLineWidth + fSpaceWidth + fWordWidth > iMaxLineWidth)
        {
          sbText.Append('\n');
          fLineWidth = 0;
        }
        else if (fLineWidth > 0)
        {
          sbText.Append(' ');
          fLineWidth += fSpaceWidth;
        }

        sbText.Append(sWord);
        fLineWidth += fWordWidth;
      }

      return (sbText);
    }
  }
}

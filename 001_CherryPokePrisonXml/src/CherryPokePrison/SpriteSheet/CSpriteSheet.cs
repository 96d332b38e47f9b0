using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.SpriteSheet.Runtime
{
  /// <summary>
  /// A texture holding many sprites, each found by its name.
  /// </summary>
  public class CSpriteSheet
  {
    [ContentSerializerAttribute]
    private Texture2D m_pTexture;

    [ContentSerializerAttribute]
    private Dictionary<string, Rectangle> m_pRectangleDictionary;

    [ContentSerializerIgnore]
    public Texture2D Texture
    {
      get { return m_pTexture; }
    }

    /// <summary>
    /// The sprite's rectangle in the texture; an unknown name throws KeyNotFoundException.
    /// </summary>
    public Rectangle SourceRectangle(string sName)
    {
      return m_pRectangleDictionary[sName];
    }

  } // end of class CSpriteSheet

} // end of namespace

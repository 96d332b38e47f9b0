/*
 * Maps every SpriteSheetEnum value to a loaded sprite sheet, so callers can get a texture and the
 * named source rectangles inside it. Several enum names point at the same loaded instance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.SpriteSheet.Runtime;

namespace VELRALIX.CherryPokePrison.Views.Factory
{
  /// <summary>
  /// The sprite sheets, by SpriteSheetEnum; the names that stand for one sheet share it.
  /// An unknown sheet or sprite name throws KeyNotFoundException.
  /// </summary>
  public class CSpriteSheetFactory
  {
    Dictionary<SpriteSheetEnum, CSpriteSheet> m_pCSpriteSheetDictionary = new Dictionary<SpriteSheetEnum, CSpriteSheet>();

    public CSpriteSheetFactory()
    {
    }

    /// <summary>
    /// Must run before GetTexture or GetTextureRectangle. Between them, these calls cover all
    /// twelve SpriteSheetEnum values.
    /// </summary>
    public void Initialize(Game pGame)
    {
      Load(pGame, "Gui", SpriteSheetEnum.Gui, SpriteSheetEnum.GUI, SpriteSheetEnum.SPRITE_SHEET_GUI);
      Load(pGame, "HUD", SpriteSheetEnum.CherryPokePrisonHUD, SpriteSheetEnum.HUD_SpriteSheet);
      Load(pGame, "Gameplay", SpriteSheetEnum.Gameplay, SpriteSheetEnum.SpriteSheet);
      Load(pGame, "Tv", SpriteSheetEnum.CherryPokePrisonTv);
      Load(pGame, "DragonGame", SpriteSheetEnum.DragonGame);
      Load(pGame, "Inventory", SpriteSheetEnum.Inventory);
      Load(pGame, "Menu", SpriteSheetEnum.Menu);
      Load(pGame, "MiniGame", SpriteSheetEnum.MiniGame);
    }

    /// <summary>
    /// Loads the asset once from "Sprite Sheets\" plus the name, for example "Sprite Sheets\HUD".
    /// It then points each given enum value at that one sheet. Assigning through the indexer
    /// replaces an earlier entry instead of throwing.
    /// </summary>
    private void Load(Game pGame, string sName, params SpriteSheetEnum[] aSpriteSheetEnum)
    {
      CSpriteSheet pCSpriteSheet = pGame.Content.Load<CSpriteSheet>("Sprite Sheets\\" + sName);

      foreach (SpriteSheetEnum pSpriteSheetEnum in aSpriteSheetEnum)
      {
        m_pCSpriteSheetDictionary[pSpriteSheetEnum] = pCSpriteSheet;
      }
    }

    public Texture2D GetTexture(SpriteSheetEnum pSpriteSheetEnum)
    {
      return (m_pCSpriteSheetDictionary[pSpriteSheetEnum].Texture);
    }

    /// <summary>
    /// The rectangle belongs to the texture that GetTexture returns for the same enum value, so
    /// pass both to SpriteBatch.Draw together.
    /// </summary>
    public Rectangle GetTextureRectangle(SpriteSheetEnum pSpriteSheetEnum, string sName)
    {
      return (m_pCSpriteSheetDictionary[pSpriteSheetEnum].SourceRectangle(sName));
    }
  }
}

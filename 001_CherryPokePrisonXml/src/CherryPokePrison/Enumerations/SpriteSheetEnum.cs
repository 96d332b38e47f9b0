namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Sprite sheets the images are cut from; several names stand for one sheet.
  /// </summary>
  public enum SpriteSheetEnum
  {
    CherryPokePrisonHUD,
    CherryPokePrisonTv,
    DragonGame,
    GUI,
    Gameplay,
    Gui,
    HUD_SpriteSheet,
    Inventory,
    Menu,
    MiniGame,
    SPRITE_SHEET_GUI,
    SpriteSheet
  }

} // end of namespace

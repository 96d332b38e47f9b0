namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Actors the mini-games find by OID; the values are their OIDs in the level data.
  /// </summary>
  public enum EntitiesEnum
  {
    RedDial = 10501,
    GreenDial = 10502,
    BlueDial = 10503,
    ToiletCell = 10504,
    ToiletCellExit = 10506
  }

} // end of namespace

namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Colour of a keg target in the beer lifter.
  /// </summary>
  public enum KegColorEmum
  {
    Green,
    Red,
    GOLD
  }

} // end of namespace

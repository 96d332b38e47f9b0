namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Colour of a keg target in the beer lifter; the green keg is the gold one.
  /// </summary>
  public enum KegColorEmum
  {
    Green,
    Red,
    GOLD = Green
  }

} // end of namespace

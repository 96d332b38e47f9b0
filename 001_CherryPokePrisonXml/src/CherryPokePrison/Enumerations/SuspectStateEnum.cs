namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// What the player knows of a suspect.
  /// </summary>
  public enum SuspectStateEnum
  {
    UNKNOWN
  }

} // end of namespace

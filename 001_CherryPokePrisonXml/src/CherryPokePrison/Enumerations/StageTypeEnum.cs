namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Kind of a stage; each has its own background.
  /// </summary>
  public enum StageTypeEnum
  {
    TRAILER,
    TRUCK,
    SAFE,
    TOASTER,
    BEER_LIFTER,
    VENDING_MACHINE,
    TOILET
  }

} // end of namespace

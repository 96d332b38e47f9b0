namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Facing and moving directions. The map's avatar is drawn by the relative names, which stand for
  /// the compass directions the player moves in.
  /// </summary>
  public enum DirectionType
  {
    NORTH,
    SOUTH,
    EAST,
    WEST,
    FORWARD = NORTH,
    BACKWARD = SOUTH,
    RIGHT = EAST,
    LEFT = WEST,
    DIRECTION_RIGHT = EAST
  }

} // end of namespace

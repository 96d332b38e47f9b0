namespace VELRALIX.CherryPokePrison.Enumerations
{
  /// <summary>
  /// Facing and moving directions: compass on the map, relative for the player's avatar.
  /// </summary>
  public enum DirectionType
  {
    NORTH,
    SOUTH,
    EAST,
    WEST,
    FORWARD,
    BACKWARD,
    LEFT,
    RIGHT,
    DIRECTION_RIGHT
  }

} // end of namespace

namespace VELRALIX.CherryPokePrison.Controllers
{
  /// <summary>
  /// A state an entity controller is put in.
  /// </summary>
  public interface IStateController
  {
  }
}

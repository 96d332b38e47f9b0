namespace VELRALIX.CherryPokePrison.Controllers
{
  /// <summary>
  /// The kernel that runs the entity controllers.
  /// </summary>
  public interface IKernel
  {
  }
}

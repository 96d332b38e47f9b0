namespace VELRALIX.CherryPokePrison.Models.Entities {
    /// <summary>
    /// What a trailer renderer draws.
    /// </summary>
    public interface ITrailer {
    }
}

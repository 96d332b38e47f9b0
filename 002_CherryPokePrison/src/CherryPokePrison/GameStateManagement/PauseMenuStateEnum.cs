/*
 * Names three pause-menu states: processing, fading to black, and exiting.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum PauseMenuStateEnum
    {
        Processing,
        FadingToBlack,
        Exiting
    }
}

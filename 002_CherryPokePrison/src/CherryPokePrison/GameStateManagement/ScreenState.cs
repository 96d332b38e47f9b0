/*
 * Names a screen's phases: transitioning on, active, transitioning off, hidden.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}

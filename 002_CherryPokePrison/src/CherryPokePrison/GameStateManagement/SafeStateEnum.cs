/*
 * Names safe-puzzle states, including green and red blink feedback.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum SafeStateEnum
    {
        TurnLightsOn,
        WaitingForInput,
        BlinkGreen,
        BlinkRed,
        TurnLightsOff,

        Exiting
    }
}

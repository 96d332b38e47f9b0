/*
 * Names dial-safe states: lights on and off, input, clockwise or counterclockwise rotation, code
 * validation, and exit.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum ToiletSafeStateEnum
    {
        TurnLightsOn,
        WaitingForInput,

        RotateDialClockwiseInitialize,
        RotateDialCounterClockwiseInitialize,
        RotateDial,

        ValidatingCode,
        
        TurnLightsOff,

        Exiting
    }
}

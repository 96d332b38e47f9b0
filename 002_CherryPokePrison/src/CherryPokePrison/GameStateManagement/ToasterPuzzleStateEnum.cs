/*
 * Names toaster puzzle states: lights on, tile selection and movement, reset, code check, lights
 * off, exit.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum ToasterPuzzleStateEnum
    {
        TurnLightsOn,
        WaitingForSelectInput,
        WaitingForMovementInput,
        ResetingTile,
        ValidatingCode,
        TurnLightsOff,
        
        Exiting
    }
}

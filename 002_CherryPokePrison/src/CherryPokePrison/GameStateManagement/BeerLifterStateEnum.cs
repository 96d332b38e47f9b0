/*
 * Names the states of a beer-lifting sequence, from lights on through win or loss handling to
 * exit.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum BeerLifterStateEnum
    {
        TurnLightsOn,

        WaitingForDrinkingBeerInput,
        ProcessingWin,
        ProcessingLoss,

        TurnLightsOff,

        ValidatingCode,

        Exiting,
    }
}

/*
 * Names vending-puzzle states: choosing and flashing a button sequence, showing presses,
 * validating them, a victory flash, and exit. Several steps come as an Initialize and Process
 * pair.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum VendingStateEnum
    {
        TurnLightsOn,

        ChooseFlashSequenceInitialize,
        ChooseFlashSequenceProcess, 
        FlashButtonSequenceInitialize,
        FlashButtonSequenceProcess,        
        WaitingForInput,
        DisplayButtonPressInitialize,
        DisplayButtonPressProcess,

        ValidatingButtonPress,

        VictoryFlashStart,
        VictoryFlashProcess,
        TurnLightsOff,

        Exiting
    }
}

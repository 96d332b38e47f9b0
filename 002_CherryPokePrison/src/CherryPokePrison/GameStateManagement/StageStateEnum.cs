/*
 * Names stage states: entering, choosing and running conversation lines with their commands,
 * waiting on mouse or inventory input, exit commands, leaving.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum StageStateEnum
    {
        EnteringStage,

        SelectConversation,

        WaitingForConversationInput,
        ExecutingPreLineCommands,
        DisplayingLine,
        WaitingForAnswerInput,
        ExecutingResponseCommands,
        ExecutingPostLineCommands,
        AdvancingDialogue,

        WaitingForMouseInput,
        WaitingForInventoryScreen,
        WaitingForUseMouseInput,

        InitializingOnExitCommands,
        ExecutingOnExitCommands,

        LeavingStage,
    }
}

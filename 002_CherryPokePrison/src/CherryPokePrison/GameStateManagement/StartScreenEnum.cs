/*
 * Names start-screen phases: loading textures, audio, sprite sheets and misc, connecting services,
 * then processing.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum StartScreenEnum
    {
        LoadingTextures,
        LoadingAudio,
        LoadingSpriteSheets,
        LoadingMisc,
        ConnectingComponentServices,

        Processing,
    }
}

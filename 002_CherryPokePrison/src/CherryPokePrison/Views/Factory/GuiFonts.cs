/*
 * Names the GUI sprite fonts by weight and point size; CFontFactory.GetGuiFont takes one of these
 * to return a font.
 */
namespace VELRALIX.CherryPokePrison.Views.Factory
{
    public enum GuiFonts
    {
        MoireExtraBold18SpriteFont,
        MoireExtraBold24SpriteFont,
        Moire24SpriteFont,
        Moire26SpriteFont,
        MoireExtraBold30SpriteFont,
        MoireExtraBold36SpriteFont,
        MoireExtraBold42SpriteFont,
        MoireExtraBold48SpriteFont
    }
}

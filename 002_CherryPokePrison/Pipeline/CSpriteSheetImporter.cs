using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace VELRALIX.CherryPokePrison.SpriteSheet.Pipeline
{
    /// <summary>
    /// Reads a sprite-sheet description: one sprite a line, "Name;Width;Height".
    /// </summary>
    [ContentImporter(".sheet", DisplayName = "Sprite Sheet Importer", DefaultProcessor = "CSpriteSheetProcessor")]
    public class CSpriteSheetImporter : ContentImporter<string[]>
    {
        public override string[] Import(string sFilename, ContentImporterContext pContext)
        {
            return File.ReadAllLines(sFilename);
        }
    }
}

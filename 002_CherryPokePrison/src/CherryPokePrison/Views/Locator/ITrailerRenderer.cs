using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Models.Entities;

namespace VELRALIX.CherryPokePrison.Views.Locator
{
    /// <summary>
    /// Draws a trailer: its background and its visible actors.
    /// </summary>
    public interface ITrailerRenderer
    {
        /// <summary>
        /// Draws into the batch the caller supplies, with the colour passed as pWhiteColor.
        /// </summary>
        void Draw(SpriteBatch pSpriteBatch, Color pWhiteColor, ITrailer pITrailer, GameTime pGameTime);
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace VELRALIX.CherryPokePrison.Managers
{
    public static class CPlayerIndexExtensions
    {
        /// <summary>
        /// The player is signed in to Xbox LIVE with a gamertag that may make purchases.
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex pPlayerIndex)
        {
            SignedInGamer pSignedInGamer = Gamer.SignedInGamers[pPlayerIndex];

            return pSignedInGamer != null && pSignedInGamer.IsSignedInToLive && pSignedInGamer.Privileges.AllowPurchaseContent;
        }
    }
}

// Stand-in for Xbox LIVE (XNA's Microsoft.Xna.Framework.GamerServices), which MonoGame does not have.
// Only the members the game calls. The game is unpaid: Guide.IsTrialMode answers trial, and only a test's own
// call to Guide.SimulateTrialMode changes that; the marketplace sells nothing and nobody is signed in.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Trial until a test's own call says otherwise; nothing in the game sets it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// There is no marketplace here: nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex pPlayerIndex)
        {
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game pGame)
            : base(pGame)
        {
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Nobody is signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex pPlayerIndex]
        {
            get { return null; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; }
    }
}

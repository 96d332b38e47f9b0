/*
 * Shows a credits-style screen titled "OTHER GAMES" and closes it when the menu-cancel input comes
 * from the player index that the service locator returns.
 */
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Services;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The "Other Games" screen; B or Back leaves.
    /// </summary>
    internal class CPelriLinMenuScreen : CCreditsScreen
    {
        #region Initialization

        public CPelriLinMenuScreen() : base(new[] { "OTHER GAMES" })
        {
        }

        #endregion Initialization

        #region Implementation

        public override void HandleInput(CInputState pCInputState)
        {
            // Because this override never calls the base, this cancel check is the only input the
            // screen acts on.
            if (pCInputState.IsMenuCancel(CServiceLocator.GetPlayerIndex()))
            {
                ExitScreen();
            }
        }

        #endregion Implementation
    }
}

/*
 * Reports whether the game is running as a trial, read straight from the XNA Guide.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace VELRALIX.CherryPokePrison.Services
{
    public static class CGuideService
    {
        public static bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }
    }
}

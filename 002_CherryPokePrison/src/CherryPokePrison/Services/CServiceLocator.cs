/*
 * Keeps the game's settings and the active player's controller index in static fields, so any code
 * can fetch them without passing them around. Each Register overload overwrites its value, and the
 * matching getter returns whatever was registered last. Until registration, GetSettings returns
 * null and GetPlayerIndex returns the default PlayerIndex value.
 */
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Storage;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.CherryPokePrison.Services
{
    public class CServiceLocator
    {
        private static CSettings m_pCSettings = null;
        private static PlayerIndex m_pPlayerIndex;
        //------------------------------------------------------------------------------
        public static void Register(CSettings pCSettings)
        {
            m_pCSettings = pCSettings;
        }

        //------------------------------------------------------------------------------
        public static void Register(PlayerIndex pPlayerIndex)
        {
            m_pPlayerIndex = pPlayerIndex;
        }

        //------------------------------------------------------------------------------
        public static CSettings GetSettings()
        {
            return (m_pCSettings);
        }

        //------------------------------------------------------------------------------
        public static PlayerIndex GetPlayerIndex()
        {
            return (m_pPlayerIndex);
        }
    }
}

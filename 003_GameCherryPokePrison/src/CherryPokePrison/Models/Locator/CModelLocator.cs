/*
 * Holds the current level and mini game in static fields so any code can fetch them. Registering
 * again replaces the previous object. Each getter returns null before registration or after
 * unregistering, and the two slots are independent.
 */
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;

namespace VELRALIX.CherryPokePrison.Models.Locator
{
    public class CModelLocator
    {
        // Members

        private static CLevel m_pCLevel;
        private static CMiniGame m_pCMiniGame;

        // Register level

        public static void Register(CLevel pCLevel)
        {
            m_pCLevel = pCLevel;
        }

        // Return level

        public static CLevel GetLevel()
        {
            return m_pCLevel;
        }

        /// <summary>
        /// Clears only the level; the mini game registration is kept.
        /// </summary>
        public static void UnregisterLevel()
        {
            m_pCLevel = null;
        }

        // Register mini game

        public static void Register(CMiniGame pCMiniGame)
        {
            m_pCMiniGame = pCMiniGame;
        }

        // Return mini game

        public static CMiniGame GetMiniGame()
        {
            return m_pCMiniGame;
        }

        public static void UnregisterMiniGame()
        {
            m_pCMiniGame = null;
        }
    }
}

/*
 * Holds one shared instance each of the texture factory, sprite sheet factory, trailer renderer
 * and particle renderer in static fields, so any code can reach them without passing references
 * around. Each Register overload stores its argument and replaces any earlier instance. Each Get
 * method returns whatever is stored, which is null before registration or after the matching
 * Unregister call. Register must therefore run before any caller depends on a non-null result.
 */
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Renderers;
using VELRALIX.CherryPokePrison.Views.ParticleSystem;

namespace VELRALIX.CherryPokePrison.Views.Locator {
    public class CViewLocator {
        private static CTextureFactory m_pCTextureFactory;
        private static CSpriteSheetFactory m_pCSpriteSheetFactory;

        private static CTrailerRenderer m_pCTrailerRenderer;

        private static CParticleRenderer m_pCParticleRenderer;


        #region Registration/ UnRegistration (by main Game)

        /// <summary>
        /// The compiler picks the Register overload from the argument's type. Passing null has the
        /// same effect as the matching Unregister method.
        /// </summary>
        public static void Register(CTextureFactory pCTextureFactory) {
            m_pCTextureFactory = pCTextureFactory;
        }

        public static void Register(CParticleRenderer pCParticleRenderer) {
            m_pCParticleRenderer = pCParticleRenderer;
        }

        public static void Register(CTrailerRenderer pCTrailerRenderer) {
            m_pCTrailerRenderer = pCTrailerRenderer;
        }

        #endregion

        #region Getting the Factories

        public static CParticleRenderer GetParticleRenderer() {
            return m_pCParticleRenderer;
        }

        public static CTextureFactory GetTextureFactory() {
            return m_pCTextureFactory;
        }

        public static CTrailerRenderer GetTrailerRenderer() {
            return m_pCTrailerRenderer;
        }
        #endregion

        #region UnRegistration
        /// <summary>
        /// Clears only the texture factory. The other three services keep their instances until
        /// their own Unregister method runs.
        /// </summary>
        public static void UnregisterTexture()
        {
            m_pCTextureFactory = null;
        }
        #endregion

        #region SpriteSheets
        public static void Register(CSpriteSheetFactory pCSpriteSheetFactory)
        {
            m_pCSpriteSheetFactory = pCSpriteSheetFactory;
        }

        public static CSpriteSheetFactory GetSpriteSheetFactory()
        {
            return m_pCSpriteSheetFactory;
        }

        public static void UnregisterSpriteSheet()
        {
            m_pCSpriteSheetFactory = null;
        }
        #endregion

        public static void UnregisterParticleRenderer() {
            m_pCParticleRenderer = null;
        }

        public static void UnregisterTrailerRenderer() {
            m_pCTrailerRenderer = null;
        }

    }
}

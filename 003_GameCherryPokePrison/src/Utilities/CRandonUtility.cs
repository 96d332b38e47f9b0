/*
 * Gives random floats drawn from one shared generator.
 */
using System;

namespace VELRALIX.Utilities
{
    public static class CRandonUtility
    {
        #region Private Data Members
        private static Random m_pRandom = new Random();
        #endregion

        #region Public Methods
        public static float RandomBetween(float fMin, float fMax)
        {
            // NextDouble's [0, 1) value is scaled onto the span; e.g. min 2, max 6 and a draw of
            // 0.5 give 2 + 0.5 × 4 = 4.
            return fMin + (float)m_pRandom.NextDouble() * (fMax - fMin);
        }
        #endregion
    }
}

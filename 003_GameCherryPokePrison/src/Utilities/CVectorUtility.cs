using Microsoft.Xna.Framework;
using System;

namespace VELRALIX.Utilities
{
    /// <summary>
    /// Vector helpers in screen space: angles in radians, 0 points up (negative Y) and grow clockwise.
    /// </summary>
    public static class CVectorUtility
    {
        #region Public Methods
        /// <summary>
        /// True when the circle around A and the circle around B overlap.
        /// </summary>
        public static bool BoundingCircle(this Vector2 vecPositionA, int iRadiusA, Vector2 vecPositionB, int iRadiusB)
        {
            float fRadius = iRadiusA + iRadiusB;

            return Vector2.DistanceSquared(vecPositionA, vecPositionB) < fRadius * fRadius;
        }

        /// <summary>
        /// The offset turned by the angle and added to the position.
        /// </summary>
        public static Vector2 CalculateAdjustedPosition(Vector2 vecPosition, float fAngle, Vector2 vecOffset)
        {
            float fCos = (float)Math.Cos(fAngle);
            float fSin = (float)Math.Sin(fAngle);

            return new Vector2(vecPosition.X + vecOffset.X * fCos - vecOffset.Y * fSin, vecPosition.Y + vecOffset.X * fSin + vecOffset.Y * fCos);
        }

        /// <summary>
        /// The heading from one point to another.
        /// </summary>
        public static float CalculateAngleBetween(Vector2 vecFrom, Vector2 vecTo)
        {
            return (float)Math.Atan2(vecTo.X - vecFrom.X, vecFrom.Y - vecTo.Y);
        }

        /// <summary>
        /// The signed difference of two angles, between -Pi and Pi.
        /// </summary>
        public static float CalculateAngleDifference(float fAngleA, float fAngleB)
        {
            return MathHelper.WrapAngle(fAngleA - fAngleB);
        }

        public static double CalculateDistance(Vector2 vecA, Vector2 vecB)
        {
            return Vector2.Distance(vecA, vecB);
        }
        #endregion
    }
}

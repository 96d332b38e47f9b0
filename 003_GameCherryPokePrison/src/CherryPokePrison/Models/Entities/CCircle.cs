/*
 * A circle in an image's local coordinates, used for hit-testing. It also caches a world position
 * that callers compute from a parent's position, angle and optional scale, then read back with
 * GetTransformedPosition.
 */
namespace VELRALIX.CherryPokePrison.Models.Entities {
    using VELRALIX.CherryPokePrison.Xml;
    using VELRALIX.Utilities;
    using Microsoft.Xna.Framework;

    public class CCircle {
        private int m_iRadius;
        private Vector2 m_vecPosition;
        private Vector2 m_vecTransformedPosition = Vector2.Zero;

        /// <summary>
        /// The cached transformed position is not copied; the clone starts at Vector2.Zero until it
        /// is recalculated.
        /// </summary>
        public CCircle Clone() {
            return new CCircle() {
                m_vecPosition = m_vecPosition,
                m_iRadius = m_iRadius,
            };
        }

        public CCircle(int iX, int iY, int iRadius) {
            m_vecPosition.X = iX;
            m_vecPosition.Y = iY;
            m_iRadius = iRadius;
        }

        public CCircle() {}

        public static CCircle Create(CCircleXml pCCircleXml) {
            return new CCircle() {
                m_vecPosition = pCCircleXml.GetPosition(),
                m_iRadius = pCCircleXml.GetRadius(),
            };
        }

        public Vector2 Position {
            get {
                return m_vecPosition;
            }

            set {
                m_vecPosition = value;
            }
        }

        public int Radius {
            get {
                return m_iRadius;
            }

            set {
                m_iRadius = value;
            }
        }

        public int GetRadius() {
            return m_iRadius;
        }

        public void CalcTransformedPosition(Vector2 vecPosition, float fAngle) {
            // Local Y is negated before the helper places the offset relative to vecPosition at
            // the given angle. The result is cached rather than returned.
            m_vecTransformedPosition = CVectorUtility.CalculateAdjustedPosition(vecPosition, fAngle, new Vector2(m_vecPosition.X, -m_vecPosition.Y));
        }

        public void CalcTransformedPosition(Vector2 vecPosition, float fAngle, float fScale) {
            // Scaling applies to the flipped offset: local (10, 4) at scale 0.5 becomes (5, -2)
            // before the helper uses it.
            m_vecTransformedPosition = CVectorUtility.CalculateAdjustedPosition(vecPosition, fAngle, new Vector2(m_vecPosition.X, -m_vecPosition.Y) * fScale);
        }

        /// <summary>
        /// Returns Zero or a stale value unless a CalcTransformedPosition overload has run since
        /// the last move.
        /// </summary>
        public Vector2 GetTransformedPosition() {
            return m_vecTransformedPosition;
        }
    }
}

/*
 * A sprite that slides horizontally by a fixed amount per update and cycles through five animation
 * frames. It can carry a beer object, which it updates and passes itself to. Hit-testing reuses
 * its image's circles, scaled by the robot's own scale. Initialize should follow construction so
 * the beer is bound to this robot.
 */
namespace VELRALIX.CherryPokePrison.Models.Entities {
    using VELRALIX.Utilities;
    using Microsoft.Xna.Framework;
    using System;

    public class CRobot {
        private Vector2 m_vecPosition = new Vector2();
        private float m_fScale = 0.5f;
        private float m_fVelocity = 0.0f;
        /// <summary>
        /// Animation frame, kept within 1 to 5 by Update.
        /// </summary>
        private int m_iFrame = 1;
        private bool m_bVisible = false;
        private bool m_bIsDead = false;
        private CImage m_pCImage = null;
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;
        private CBeer m_pCBeer = null;

        public CRobot(CImage pCImage, Vector2 vecPosition, float fVelocity, CBeer pCBeer) {
            m_iFrame = 1;
            m_fVelocity = fVelocity;
            m_bVisible = false;
            m_vecPosition = vecPosition;
            m_pCImage = pCImage;
            m_pCBeer = pCBeer;
        }

        public void Initialize() {
            if (m_pCBeer != null) {
                m_pCBeer.Initialize(this);
            }
        }

        /// <summary>
        /// Relies on the circles' cached transformed positions, which this class never computes.
        /// Each radius is scaled and truncated, so 45 at scale 0.5 tests with 22.
        /// </summary>
        public bool Intersects(Vector2 vecPosition) {
            if (m_pCImage != null) {
                foreach (CCircle pCCircle in m_pCImage.CircleList) {
                    if (pCCircle.GetTransformedPosition().BoundingCircle((int)(pCCircle.GetRadius() * m_fScale), vecPosition, 1)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public int GetFrame() {
            return m_iFrame;
        }

        public CBeer GetBeer() {
            return m_pCBeer;
        }

        public Vector2 Position {
            get {
                return m_vecPosition;
            }

            set {
                m_vecPosition = value;
            }
        }

        public bool Visible {
            get {
                return m_bVisible;
            }

            set {
                m_bVisible = value;
            }
        }

        public bool IsDead {
            get {
                return m_bIsDead;
            }

            set {
                m_bIsDead = value;
            }
        }


        public float Velocity {
            get {
                return m_fVelocity;
            }

            set {
                m_fVelocity = value;
            }
        }

        public float Scale {
            get {
                return m_fScale;
            }

            set {
                m_fScale = value;
            }
        }

        public void Update(GameTime pGameTime) {
            // Movement is applied per call and is not scaled by elapsed time, so on-screen speed
            // depends on how often Update runs.
            m_vecPosition.X += m_fVelocity;

            if (m_pCBeer != null) {
                m_pCBeer.Update(pGameTime);
            }

            m_pElapsedTime += pGameTime.ElapsedGameTime;

            // Frames step only after more than 100 ms has built up. The timer then resets to zero,
            // dropping any excess time.
            if (m_pElapsedTime > TimeSpan.FromMilliseconds(100)) {
                // Positive velocity steps forward, with 5 wrapping to 1; zero or negative velocity
                // steps backward, with 1 wrapping to 5.
                if (m_fVelocity > 0) {
                    m_iFrame++;

                    if (m_iFrame > 5) {
                        m_iFrame = 1;
                    }
                }
                else {
                    m_iFrame--;

                    if (m_iFrame < 1) {
                        m_iFrame = 5;
                    }
                }
                m_pElapsedTime = TimeSpan.Zero;
            }
        }


    }

}

/*
 * Animates one beer that rides along with a CRobot. Its screen position comes from the robot's
 * position and scale plus the beer's own offset, and Update cycles a five-frame animation on a 100
 * ms timer. Initialize must supply the robot before GetPosition is used. A successful Intersects
 * call hides the beer, so each beer can be hit only once.
 */
using System;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CBeer
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private float m_fVelocity;
        private Vector2 m_vecOffset = new Vector2();
        /// <summary>
        /// Defaults to half scale; Intersects shrinks every hit circle by this factor.
        /// </summary>
        private float m_fScale = 0.5f;
        private bool m_bIsDead;
        private CImage m_pCImage;
        private CRobot m_pCRobot;
        /// <summary>
        /// Animation frames run from 1 to 5; the constructor also resets this to 1.
        /// </summary>
        private int m_iFrame = 1;
        private bool m_bVisible = true;
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CBeer(CImage pCImage, Vector2 vecOffset)
        {
            m_pCImage = pCImage;
            m_vecOffset = vecOffset;
            m_iFrame = 1;
            m_fVelocity = 0.0f;
        }

        public void Initialize(CRobot pCRobot)
        {
            m_pCRobot = pCRobot;
        }

        //--------------------------------------------
        // Behavior
        //--------------------------------------------
        public bool Intersects(Vector2 vecPosition)
        {
            // Hidden beers are skipped, which is what makes a hit count only once.
            if (m_pCImage != null && m_bVisible)
            {
                foreach (CCircle pCCircle in m_pCImage.CircleList)
                {
                    // Radius times m_fScale is truncated to an int: a radius of 20 at scale 0.5
                    // gives 10.
                    if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), (int) (pCCircle.GetRadius() * m_fScale), vecPosition, 1))
                    {
                        // The beer hides itself inside the test, so a second call with the same
                        // point returns false.
                        m_bVisible = false;
                        return (true);
                    }
                }
            }

            return (false);
        }

        public int GetFrame()
        {
            return (this.m_iFrame);
        }

        public Vector2 GetPosition()
        {
            // The offset is multiplied by the robot's scale, so the beer keeps its place relative
            // to a scaled robot. This throws if Initialize has not supplied a robot.
            return CVectorUtility.CalculateAdjustedPosition(m_pCRobot.Position, 0, m_vecOffset * m_pCRobot.Scale);
        }

        public Vector2 Offset
        {
            get
            {
                return this.m_vecOffset;
            }
            set
            {
                this.m_vecOffset = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                this.m_bVisible = value;
            }
        }

        public bool IsDead
        {
            get
            {
                return this.m_bIsDead;
            }
            set
            {
                this.m_bIsDead = value;
            }
        }

        public float Velocity
        {
            get
            {
                return this.m_fVelocity;
            }
            set
            {
                this.m_fVelocity = value;
            }
        }

        public float Scale
        {
            get
            {
                return this.m_fScale;
            }
            set
            {
                this.m_fScale = value;
            }
        }

        public void Update(GameTime pGameTime)
        {
            m_pElapsedTime += pGameTime.ElapsedGameTime;

            // Advances once the accumulated time passes 100 ms. Resetting to zero throws away the
            // overshoot, so at 16 ms per update the frame changes every 7 updates (112 ms).
            if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
            {
                this.m_iFrame++;

                if (this.m_iFrame > 5)
                {
                    this.m_iFrame = 1;
                }

                m_pElapsedTime = TimeSpan.Zero;
            }
        }

    }
}

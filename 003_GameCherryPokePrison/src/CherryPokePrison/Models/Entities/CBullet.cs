/*
 * Moves a shot in a straight line from the fixed point (640, 360) toward a target while its scale
 * shrinks from 1 toward 0, and marks it dead when the scale goes negative. The constructor fixes
 * the step count and the movement per step. Initialize sets the starting scale and must run before
 * Update. Update advances one fixed step per call, whatever time has passed.
 */
using System;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CBullet
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private float m_fVelocity;
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecMovementAdjustment = new Vector2();
        private float m_fScale;
        private float m_fNumberOfIntervals;
        private bool m_bVisible;
        private bool m_bIsDead;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CBullet(Vector2 vecTarget)
        {
            m_vecPosition.X = 640;
            m_vecPosition.Y = 360;

            // The step count grows with the target's distance from Y = 720 and is clamped to
            // 20..50. Target Y 0 gives 720 / 360 * 15 = 30 steps; Y 360 gives 15, which is raised
            // to 20.
            float fSouthAngle = Math.Abs(720 - vecTarget.Y);
            m_fNumberOfIntervals = (fSouthAngle / 360) * 15;
            
            if (m_fNumberOfIntervals < 20)
            { 
                m_fNumberOfIntervals = 20; 
            }
            else if (m_fNumberOfIntervals > 50)
            {
                m_fNumberOfIntervals = 50;
            }

            // The full displacement is divided by the step count, so the bullet reaches the target
            // after that many updates. For example, target (1000, 0) with 30 steps moves (12, -12)
            // each update.
            m_vecMovementAdjustment.X = (vecTarget.X - m_vecPosition.X) / m_fNumberOfIntervals;
            m_vecMovementAdjustment.Y = (vecTarget.Y - m_vecPosition.Y) / m_fNumberOfIntervals;
        }

        public void Initialize()
        {
            m_fScale = 1;
            m_fVelocity = 0;
            m_bVisible = false;
        }

        public Vector2 Position
        {
            get
            {
                return this.m_vecPosition;
            }
            set
            {
                this.m_vecPosition = value;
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
            m_vecPosition = m_vecPosition + m_vecMovementAdjustment;
            // Scale falls by 1 / steps per update, so it reaches about 0 as the bullet arrives;
            // float rounding decides whether IsDead is set on that update or the next. If
            // Initialize never ran, scale starts at 0 and the first update kills the bullet.
            m_fScale -= 1 / m_fNumberOfIntervals;

            if (m_fScale < 0)
            {
                m_fScale = 0;
                m_bIsDead = true;
            }
        }

    }
}

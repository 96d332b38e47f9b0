/*
 * Animates the sheep companion. Initialize places it hidden at (530, 290) on frame 1, and each
 * Update moves it 3 units right and cycles eight frames on a 75 ms timer. CPlayer drives Update
 * and reads GetFrame to decide when the sheep has come to rest.
 */
using System;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CSheep
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private float m_fVelocity;
        private Vector2 m_vecPosition = new Vector2();
        private bool m_bVisible;
        /// <summary>
        /// Stays 0 until Initialize sets frame 1; after that the cycle runs from 1 to 8.
        /// </summary>
        private int m_iFrame;
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CSheep() { }

        //--------------------------------------------
        // Methods 
        //--------------------------------------------
        public void Initialize()
        {
            m_vecPosition.X = 530;
            m_vecPosition.Y = 290;
            m_iFrame = 1;
            m_fVelocity = 0;
            m_bVisible = false;
            m_pElapsedTime = TimeSpan.Zero;
        }

        public int GetFrame()
        {
            return (this.m_iFrame);
        }

        //--------------------------------------------
        // Properties 
        //--------------------------------------------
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

        //--------------------------------------------
        // Behavior
        //--------------------------------------------
        public void Update(GameTime pGameTime)
        {
            m_pElapsedTime += pGameTime.ElapsedGameTime;
            // Movement is per call, not per elapsed time, so speed follows the update rate: 60
            // updates a second move the sheep 180 units.
            m_vecPosition.X += 3;

            // Resetting to zero drops any time past 75 ms, so at 16 ms per update the frame
            // advances every fifth update (80 ms).
            if (m_pElapsedTime > TimeSpan.FromMilliseconds(75))
            {
                this.m_iFrame++;
                // Wraps 8 back to 1; CPlayer treats frames 1 and 5 as resting poses.
                if (this.m_iFrame > 8)
                {
                    this.m_iFrame = 1;
                }

                m_pElapsedTime = TimeSpan.Zero;
            }
        }

    }
}

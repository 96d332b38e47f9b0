/*
 * Moves a truck leftward across the screen from a fixed start. Reset puts it hidden at (1114, 600)
 * with zero velocity, and Initialize simply calls Reset. Each Update shifts it 3 units left with
 * no bound, so the caller decides when it has left the screen and calls Reset again.
 */
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CTruck
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private float m_fVelocity;
        private Vector2 m_vecPosition = new Vector2();
        private bool m_bVisible;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CTruck() { }

        //--------------------------------------------
        // Methods 
        //--------------------------------------------
        public void Initialize()
        {
            Reset();
        }

        public void Reset()
        {
            m_vecPosition.X = 1114;
            m_vecPosition.Y = 600;
            m_fVelocity = 0;
            m_bVisible = false;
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
            // Movement is per call, not time based: after 100 updates the truck has moved 300
            // units, from X 1114 to 814.
            m_vecPosition.X -= 3;
        }

    }
}

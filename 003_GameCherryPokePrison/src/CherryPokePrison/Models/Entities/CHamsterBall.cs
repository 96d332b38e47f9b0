/*
 * Makes a hamster ball follow the player along X, advancing its walk animation, spin and footstep
 * cue on each Update call. Update adds game time, clears the sound flags, and while the ball is
 * far from the player, moves it two units toward the player's X and sets its facing and rotation.
 * Callers read the position, rotation, frame, direction and sound flags after each Update.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using System;
using VELRALIX.Utilities;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CHamsterBall
    {
        #region Initiation

        // Members

        CPlayer m_pCPlayer;     // Player

        int m_iOID;             // Unique identifier
        /// <summary>
        /// Cycles 1 to 4; the ball comes to rest on frame 1 or 3, and leaving either of those while
        /// moving raises a footstep.
        /// </summary>
        int m_iFrame;           // Animation frame

        Vector2 m_vecPosition;  // Position
        
        float m_fRotation;      // Rotation

        /// <summary>
        /// Lasts for one update only, because Update clears it first, so callers must read it after
        /// Update in the same cycle.
        /// </summary>
        bool m_bFootstepSound;  // Plays a footstep sound
        bool m_bLadderSound;    // Plays a ladder sound

        bool m_bVisible;        // Visibility
        bool m_bIsMovementLocked = true;

        DirectionType m_enumDirection = DirectionType.DIRECTION_RIGHT; // Facing direction

        /// <summary>
        /// Keeps growing while the ball rests, so the first moving update after a long pause
        /// advances the frame at once.
        /// </summary>
        TimeSpan m_pElapsedTime = TimeSpan.Zero;  // Elapsed time

        // Constructor

        public CHamsterBall(CPlayer pCPlayer)
        {
            m_pCPlayer = pCPlayer;
            // Frame 1 is a resting frame, so the stopped branch of Update leaves it alone.
            m_iFrame = 1;
        }

        // Initialize

        public void Initialize()
        {

        }

        #endregion

        #region Properties

        public int OID
        {
            get { return m_iOID; }
            set { m_iOID = value; }
        }

        public bool IsMovementLocked
        {
            get { return m_bIsMovementLocked; }
            set { m_bIsMovementLocked = value; }
        }

        public CPlayer Player
        {
            get { return m_pCPlayer; }
            set { m_pCPlayer = value; }
        }

        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        public float Rotation
        {
            get { return m_fRotation; }
            set { m_fRotation = value; }
        }

        public DirectionType GetDirection()
        {
            return m_enumDirection;
        }

        public int GetAnimationFrame()
        {
            return m_iFrame;
        }

        public bool GetFootstepSound()
        {
            return m_bFootstepSound;
        }

        public bool GetLadderSound()
        {
            return m_bLadderSound;
        }

        #endregion

        #region Updating

        // Update

        public void Update(GameTime pGameTime)
        {
            m_pElapsedTime += pGameTime.ElapsedGameTime;

            // Set sounds to false every cycle
            m_bFootstepSound = false;
            m_bLadderSound = false;

            // Moves only while the distance returned by CVectorUtility.CalculateDistance is over
            // 200 and the X values differ. A far player directly above or below leaves the ball
            // still, because only X ever changes.
            if ((float)CVectorUtility.CalculateDistance(m_pCPlayer.GetPosition(), m_vecPosition) > 200.0f && (m_vecPosition.X - m_pCPlayer.GetPosition().X) != 0)
            {
                // The frame steps once per 100 ms of game time, while the movement below runs on
                // every update.
                if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                {
                    // Only play a sound for this frame
                    if (m_iFrame == 1 || m_iFrame == 3)
                    {
                        // Because the sound fires as frame 1 or 3 is left, a full 1-2-3-4 cycle
                        // gives two footsteps.
                        m_bFootstepSound = true;
                    }

                    // Next animation frame
                    m_iFrame++;

                    // Reset frame
                    if (m_iFrame > 4)
                    {
                        m_iFrame = 1;
                    }

                    // Reset timespan
                    m_pElapsedTime = TimeSpan.Zero;
                }

                // Facing right
                if (m_vecPosition.X < m_pCPlayer.GetPosition().X)
                {
                    m_enumDirection = DirectionType.DIRECTION_RIGHT;

                    // Fly to the right
                    m_vecPosition.X += 2f;

                    // Keeps the ball from passing the player. At X 100 with the player at 101, the
                    // step gives 102 and is pulled back to 101, and the equal-X test above then
                    // stops movement.
                    if (m_vecPosition.X > m_pCPlayer.GetPosition().X)
                    {
                        m_vecPosition.X = m_pCPlayer.GetPosition().X;
                    }

                    // Spin
                    m_fRotation++;

                    // Rightward spin wraps to 0 and stays within 0 to 359.
                    if (m_fRotation >= 360)
                    {
                        m_fRotation = 0;
                    }
                }
                // Facing left
                else
                {
                    // Reached only when the ball is right of the player, since equal X is excluded
                    // above.
                    m_enumDirection = DirectionType.LEFT;

                    // Fly to the left
                    m_vecPosition.X -= 2f;

                    if (m_vecPosition.X < m_pCPlayer.GetPosition().X)
                    {
                        m_vecPosition.X = m_pCPlayer.GetPosition().X;
                    }

                    // Spin
                    m_fRotation--;

                    // Leftward spin wraps to 360 and stays within 1 to 360.
                    if (m_fRotation <= 0)
                    {
                        m_fRotation = 360;
                    }
                }
            }
            else if(m_iFrame != 1 && m_iFrame != 3)
            {
                // After stopping, the frame steps at the same pace until it lands on 1 or 3. For
                // example, frame 2 goes to 3 and frame 4 wraps to 1. This branch raises no
                // footstep.
                if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                {
                    // Next animation frame
                    m_iFrame++;

                    // Reset frame
                    if (m_iFrame > 4)
                    {
                        m_iFrame = 1;
                    }

                    // Reset timespan
                    m_pElapsedTime = TimeSpan.Zero;
                }
            }
        }

        #endregion
    }
}

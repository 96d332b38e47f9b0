/*
 * Tracks the player's movement across a graph of CLocation nodes, along with a sheep companion,
 * walk animation and sound cues, score and experience counters, and ten suspect states. The player
 * is either standing, with Location set and no destination, or travelling, with Location null and
 * both SourceLocation and DestinationLocation set. SetPlayersDestination starts a trip and picks a
 * facing, mounting or dismounting the sheep. Each Update then advances the animation and calls
 * CalculatePosition, which steps along the segment and restores Location on arrival.
 * ReverseDirection turns the player back mid-trip.
 */
using System;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CPlayer
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private int m_iOID;
        private string m_sName;
        private int m_iMoney;
        private float m_fExperience;
        /// <summary>
        /// Default experience range and starting bank; the properties below expose them unchanged.
        /// </summary>
        private float m_fMaxExperience = 100.0f;
        private float m_fBankedExperience = 25.0f;
        private float m_fRotation;
        private CHamsterBall m_pCHamsterBall;
        private Vector2 m_vecPosition = new Vector2();
        /// <summary>
        /// The sheep's screen position, copied from SheepLocation on every CalculatePosition call.
        /// </summary>
        private Vector2 m_vecSheepPosition = new Vector2();
        private Vector2 m_vecAdjustment = Vector2.Zero;
        private bool m_bIsMovementLocked = true;
        private CLocation m_pCLocation;
        private CLocation m_pCSheepLocation;
        private CLocation m_pCSourceLocation;
        private CLocation m_pCDestinationLocation;
        private DirectionType m_enumDirection = DirectionType.NORTH;
        /// <summary>
        /// Distance already covered from SourceLocation along the current segment.
        /// </summary>
        private float m_fMovementOffset;
        /// <summary>
        /// Created together with the player; its Initialize runs from this class's Initialize.
        /// </summary>
        private CSheep m_pCSheep = new CSheep();
        private bool m_bFootstepSound = false;
        private bool m_bLadderSound = false;
        private bool m_bTrailIsOver = false;
        private bool m_bMountedSheep = false;
        private bool m_bEnableSheep = false;
        private bool m_bFlipSheep = false;
        private float m_fScore;
        private int m_iKingsWins;
        private int m_iTrucksWins;

        private int m_iFrame;
        /// <summary>
        /// Ten slots, addressed by 1-based index through SetSuspectState and GetSuspectState.
        /// </summary>
        private SuspectStateEnum[] m_pSuspectStateEnumArray = new SuspectStateEnum[10];
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CPlayer()
        {
            m_iFrame = 1;
        }

        public void Initialize()
        {
            // Sets every suspect to UNKNOWN; the loop bound must match the array length of 10.
            for (int i = 0; i < 10; i++)
            {
                m_pSuspectStateEnumArray[i] = SuspectStateEnum.UNKNOWN;
            }

            m_pCSheep.Initialize();
        }

        //--------------------------------------------
        // Properties
        //--------------------------------------------
        public int OID
        {
            get
            {
                return this.m_iOID;
            }
            set
            {
                this.m_iOID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                this.m_sName = value;
            }
        }

        public int Money
        {
            get
            {
                return this.m_iMoney;
            }
            set
            {
                this.m_iMoney = value;
            }
        }

        public bool IsMovementLocked
        {
            get
            {
                return this.m_bIsMovementLocked;
            }
            set
            {
                this.m_bIsMovementLocked = value;
            }
        }

        public bool MountedSheep
        {
            get
            {
                return this.m_bMountedSheep;
            }
            set
            {
                this.m_bMountedSheep = value;
            }
        }

        public bool EnableSheep
        {
            get
            {
                return this.m_bEnableSheep;
            }
            set
            {
                this.m_bEnableSheep = value;
            }
        }

        public bool FlipSheep
        {
            get
            {
                return this.m_bFlipSheep;
            }
            set
            {
                this.m_bFlipSheep = value;
            }
        }

        public float Experience
        {
            get
            {
                return this.m_fExperience;
            }
            set
            {
                this.m_fExperience = value;
            }
        }

        public float MaxExperience
        {
            get
            {
                return this.m_fMaxExperience;
            }
            set
            {
                this.m_fMaxExperience = value;
            }
        }

        public float Score
        {
            get
            {
                return this.m_fScore;
            }
            set
            {
                this.m_fScore = value;
            }
        }

        public int KingsWins
        {
            get
            {
                return this.m_iKingsWins;
            }
            set
            {
                this.m_iKingsWins = value;
            }
        }

        public int TrucksWins
        {
            get
            {
                return this.m_iTrucksWins;
            }
            set
            {
                this.m_iTrucksWins = value;
            }
        }

        public float BankedExperience
        {
            get
            {
                return this.m_fBankedExperience;
            }
            set
            {
                this.m_fBankedExperience = value;
            }
        }

        public CLocation Location
        {
            get
            {
                return this.m_pCLocation;
            }
            set
            {
                this.m_pCLocation = value;

                // The first assignment also places the sheep at the same node. Later assignments
                // leave the sheep where it was, which is how it can be left behind.
                if (m_pCSheepLocation == null)
                {
                    m_pCSheepLocation = m_pCLocation;
                }
            }
        }

        public CLocation SheepLocation
        {
            get
            {
                return this.m_pCSheepLocation;
            }
            set
            {
                this.m_pCSheepLocation = value;
            }
        }

        public CHamsterBall HamsterBall
        {
            get
            {
                return this.m_pCHamsterBall;
            }
            set
            {
                this.m_pCHamsterBall = value;
            }
        }

        public CLocation SourceLocation
        {
            get
            {
                return this.m_pCSourceLocation;
            }
            set
            {
                this.m_pCSourceLocation = value;
            }
        }

        public CLocation DestinationLocation
        {
            get
            {
                return this.m_pCDestinationLocation;
            }
            set
            {
                this.m_pCDestinationLocation = value;
            }
        }

        public float MovementOffset
        {
            get
            {
                return this.m_fMovementOffset;
            }
            set
            {
                this.m_fMovementOffset = value;
            }
        }

        public float Rotation
        {
            get
            {
                return this.m_fRotation;
            }
            set
            {
                this.m_fRotation = value;
            }
        }

        public bool TrailIsOver
        {
            get
            {
                return this.m_bTrailIsOver;
            }
            set
            {
                this.m_bTrailIsOver = value;
            }
        }

        //--------------------------------------------
        // Methods  
        //--------------------------------------------
        public CSheep GetSheep()
        {
            return (this.m_pCSheep);
        }

        public Vector2 GetPosition()
        {
            return this.m_vecPosition;
        }

        public Vector2 GetSheepPosition()
        {
            return this.m_vecSheepPosition;
        }

        public DirectionType GetDirection()
        {
            return (m_enumDirection);
        }

        public int GetAnimationFrame()
        {
            return (m_iFrame);
        }

        public void SetSuspectState(int iIndex, SuspectStateEnum pSuspectStateEnum)
        {
            // The index is 1-based: suspect 1 is slot 0 and suspect 10 is slot 9. An index of 0 or
            // 11 throws IndexOutOfRangeException.
            m_pSuspectStateEnumArray[iIndex - 1] = pSuspectStateEnum;
        }

        public SuspectStateEnum GetSuspectState(int iIndex)
        {
            return (m_pSuspectStateEnumArray[iIndex - 1]);
        }

        public bool GetFootstepSound()
        {
            return this.m_bFootstepSound;
        }

        public bool GetLadderSound()
        {
            return this.m_bLadderSound;
        }

        public bool IsAtDestination()
        {
            // A player with no destination counts as arrived, including one that has never moved.
            if (this.m_pCDestinationLocation == null)
            {
                return (true);
            }

            return (false);
        }

        private void CalculatePosition()
        {
            // Location is null only while travelling, so SourceLocation and DestinationLocation
            // must both be set here.
            if (m_pCLocation == null)
            {
                float fAngle = CVectorUtility.CalculateAngleBetween(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
                float fMovementSpeed;
                float fDistance = (float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
                
                // Splits the segment into a whole number of equal steps of at least 4. A distance
                // of 10 gives (int)2.5 = 2 steps of 5, and a distance of 100 gives 25 steps of 4,
                // so the last step ends at the destination instead of overshooting it.
                fMovementSpeed = fDistance / (int)(fDistance / 4.0f);

                m_fMovementOffset += fMovementSpeed;
                // Position is the source plus the offset along the unit direction (sin a, -cos a),
                // where a is the angle from CalculateAngleBetween.
                m_vecPosition.X = this.m_pCSourceLocation.Position.X + ((float)Math.Sin((double)fAngle) * m_fMovementOffset);
                m_vecPosition.Y = this.m_pCSourceLocation.Position.Y - ((float)Math.Cos((double)fAngle) * m_fMovementOffset);
                // Arrival is judged by distance from the source, so a float step that lands
                // slightly past the end still counts. On arrival the trip fields are cleared and
                // Location is set, and the next call snaps Position to that node's Position.
                if ((float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_vecPosition) >= fDistance)
                {
                    m_fMovementOffset = 0.0f;
                    m_pCLocation = m_pCDestinationLocation;
                    m_pCSourceLocation = null;
                    m_pCDestinationLocation = null;
                }
            }
            else
            {
                m_vecPosition = m_pCLocation.Position;
            }

            // Runs in both states, so the sheep follows any change to SheepLocation on the next
            // update.
            if (m_pCSheepLocation != null)
            {
                m_vecSheepPosition = m_pCSheepLocation.Position;
            }
        }

        public void ReverseDirection()
        {
            CLocation pCLocation = null;

            // Swap locations
            pCLocation = m_pCDestinationLocation;
            // Only meaningful mid-trip: both locations must be non-null, or reading Position below
            // throws.
            m_pCDestinationLocation = m_pCSourceLocation;
            m_pCSourceLocation = pCLocation;

            // Set the new start move offset
            float fDistance = (float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
            // Converts the distance covered from the old source into distance covered from the new
            // one. On a 100-long segment, an offset of 30 becomes 70, so the player turns around
            // without jumping.
            m_fMovementOffset = Math.Abs(m_fMovementOffset - fDistance);

            // Reverse the animation directions
            switch (m_enumDirection)
            {
                // Flips the facing so the walk animation matches the new heading; the sheep's
                // mount state is left unchanged.
                case DirectionType.NORTH:
                    m_enumDirection = DirectionType.SOUTH;
                    break;
                case DirectionType.SOUTH:
                    m_enumDirection = DirectionType.NORTH;
                    break;
                case DirectionType.EAST:
                    m_enumDirection = DirectionType.WEST;
                    break;
                case DirectionType.WEST:
                    m_enumDirection = DirectionType.EAST;
                    break;
            }
        }

        public void SetPlayersDestination(CLocation pCDestinationLocation)
        {
            // The trip starts from the current node, so Location must be non-null or the angle
            // call below throws.
            m_pCDestinationLocation = pCDestinationLocation;
            m_pCSourceLocation = m_pCLocation;

            float fAngle = CVectorUtility.CalculateAngleBetween(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
            // Brings the angle into 0..360 degrees with a single wrap in either direction.
            if (fAngle > MathHelper.ToRadians(360f))
            {
                fAngle = fAngle - MathHelper.ToRadians(360f);
            }
            else if (fAngle < 0)
            {
                fAngle = fAngle + MathHelper.ToRadians(360f);
            }

            // East/West positions
            if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngle, 0)) < MathHelper.ToRadians(5))
            {
                // A heading within 5 degrees of 0 by CalculateAngleDifference counts as EAST, and
                // one within 5 degrees of 180 as WEST. Setting off horizontally leaves a mounted
                // sheep behind at the node being left.
                m_enumDirection = DirectionType.EAST;
                // The dismount records the current node as the sheep's place before Location is
                // cleared below.
                if (m_bMountedSheep && m_bEnableSheep)
                {
                    m_bMountedSheep = false;
                    m_pCSheepLocation = this.m_pCLocation;
                    m_vecSheepPosition = this.m_pCLocation.Position;
                }
            }
            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngle, MathHelper.ToRadians(180))) < MathHelper.ToRadians(5))
            {
                m_enumDirection = DirectionType.WEST;
                if (m_bMountedSheep && m_bEnableSheep)
                {
                    m_bMountedSheep = false;
                    m_pCSheepLocation = this.m_pCLocation;
                    m_vecSheepPosition = this.m_pCLocation.Position;
                }
            }
            // Vertical positions
            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngle, MathHelper.ToRadians(90))) < MathHelper.ToRadians(90))
            {
                // Every other heading becomes SOUTH if within 90 degrees of 90, or NORTH if within
                // 90 degrees of 270. A 45 degree heading misses both 5 degree bands and lies 45
                // from 90, so it is SOUTH. A vertical move mounts the sheep only if the sheep
                // stands at the node the player is leaving.
                m_enumDirection = DirectionType.SOUTH;
                if (!m_bMountedSheep && m_bEnableSheep && this.m_pCLocation == this.m_pCSheepLocation)
                {
                    this.m_bMountedSheep = true;
                }
            }
            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngle, MathHelper.ToRadians(270))) < MathHelper.ToRadians(90))
            {
                m_enumDirection = DirectionType.NORTH;
                if (!m_bMountedSheep && m_bEnableSheep && this.m_pCLocation == this.m_pCSheepLocation)
                {
                    this.m_bMountedSheep = true;
                }
            }

            // Clearing Location switches CalculatePosition into travelling mode. It must come
            // last, because the sheep checks above compare against it.
            this.m_pCLocation = null;
        }

        public void Update(GameTime pGameTime)
        {
            // Elapsed time builds up in every state, idle included, so the first moving update
            // after a pause can advance a frame at once.
            m_pElapsedTime += pGameTime.ElapsedGameTime;
            // The cue flags are cleared first, so each stays true only for the one Update where
            // the matching frame step happens; callers read them after this Update.
            m_bFootstepSound = false;
            m_bLadderSound = false;

            if (m_pCDestinationLocation != null)        // Moving
            {
                // Vertical travel steps the four-frame walk every 100 ms and raises the footstep
                // cue when leaving frames 1 and 3, twice per cycle; the sheep animates alongside.
                if (m_enumDirection == DirectionType.SOUTH || m_enumDirection == DirectionType.NORTH)
                {
                    if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                    {
                        if (m_iFrame == 1 || m_iFrame == 3)
                        {
                            m_bFootstepSound = true;
                        }
                        this.m_iFrame++;
                        if (this.m_iFrame > 4)
                        {
                            this.m_iFrame = 1;
                        }

                        m_pElapsedTime = TimeSpan.Zero;
                    }

                    m_pCSheep.Update(pGameTime);
                }
                else if (m_enumDirection == DirectionType.EAST || m_enumDirection == DirectionType.WEST)
                {
                    // Horizontal travel steps faster, every 80 ms, and raises the ladder cue
                    // instead; the sheep is not updated here.
                    if (m_pElapsedTime > TimeSpan.FromMilliseconds(80))
                    {
                        if (m_iFrame == 1 || m_iFrame == 3)
                        {
                            m_bLadderSound = true;
                        }
                        this.m_iFrame++;
                        if (this.m_iFrame > 4)
                        {
                            this.m_iFrame = 1;
                        }

                        m_pElapsedTime = TimeSpan.Zero;
                    }
                }
            }
            else                                    // Idle
            {
                if (m_bEnableSheep && m_bMountedSheep)
                {
                    // A mounted sheep keeps animating after the player stops, until it reaches
                    // frame 1 or 5, and then holds that frame.
                    if (m_pCSheep.GetFrame() != 1 && m_pCSheep.GetFrame() != 5)
                    {
                        m_pCSheep.Update(pGameTime);
                    }
                }
                else
                {
                    // Without the sheep, the walk advances once per Update rather than on the
                    // timer, until it rests on frame 1 or 3. Stopping on frame 2 moves to 3 on the
                    // next call; stopping on 4 wraps to 1.
                    if (this.m_iFrame != 1 && this.m_iFrame != 3)
                    {
                        this.m_iFrame++;
                        if (this.m_iFrame > 4)
                        {
                            this.m_iFrame = 1;
                        }
                    }
                }
            }

            // Runs after the animation in both states, so a trip that ends here leaves the player
            // standing, with Location set, for the next Update.
            CalculatePosition();
        }
    }
}

using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using System;

namespace VELRALIX.CherryPokePrison.Models.Scripts
{
    /// <summary>
    /// One script step: an action with two string parameters, held back until its delay has passed.
    /// The delay is counted from the step's first poll.
    /// </summary>
    public class CCommand
    {
        #region Initiation

        // Members

        private long m_lCommandDelay;           // Command delay
        private long m_lCommandPostDelay;       // Command post delay

        private bool m_bIsDead;                 // Lets the script know to "delete" this command
        private bool m_bIsComplete;             // Lets the script know that this command has reached it's target

        private ActionType m_enumAction;        // Action type of this command

        private string m_sParam1;               // Parameter 1
        private string m_sParam2;               // Parameter 2

        private TimeSpan m_pElapsedTime = TimeSpan.Zero;      // Elapsed time

        // Constructor

        public CCommand()
        {

        }

        // Initialize

        public void Initialize()
        {
            // Only the delay is reset here. Elapsed time and the dead and complete flags keep
            // whatever values they already had.
            m_lCommandDelay = 0;
        }

        #endregion

        #region Properties

        public ActionType Action
        {
            get { return m_enumAction; }
            set { m_enumAction = value; }
        }

        public string Param1
        {
            get { return m_sParam1; }
            set { m_sParam1 = value; }
        }

        public string Param2
        {
            get { return m_sParam2; }
            set { m_sParam2 = value; }
        }

        /// <summary>
        /// Method to check whether or not we can trigger this command
        /// </summary>
        public bool IsReady(GameTime pGameTime)
        {
            if (!m_bIsDead)
            {
                // Only this overload adds frame time. The parameterless IsReady and IsPostReady
                // only read the running total, so they rely on this one being called each frame.
                m_pElapsedTime += pGameTime.ElapsedGameTime;

                // With the delay at its reset value of zero, this returns true on the first call.
                if (m_pElapsedTime >= TimeSpan.FromMilliseconds(m_lCommandDelay))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPostReady()
        {
            // The post delay is read as seconds here, while the command delay is read as
            // milliseconds.
            if (!m_bIsDead && m_pElapsedTime >= TimeSpan.FromSeconds(m_lCommandPostDelay))
            {
                return true;
            }

            return false;
        }

        public bool IsReady()
        {
            if (!m_bIsDead && m_pElapsedTime >= TimeSpan.FromMilliseconds(m_lCommandDelay))
            {
                return true;
            }

            return false;
        }

        public bool IsComplete()
        {
            return m_bIsComplete;
        }

        public void SetComplete(bool bStatus)
        {
            m_bIsComplete = bStatus;
        }

        #endregion
    }
}

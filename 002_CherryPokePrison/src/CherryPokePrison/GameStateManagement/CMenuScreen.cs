/*
 * Base for menu screens: holds the entries and the index of the selected one, and gives
 * half-second transitions. Subclasses read the input and call OnSelectEntry or OnCancel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// A screen with a list of entries, one of them selected.
    /// </summary>
    public abstract class CMenuScreen : CGameScreen
    {
        #region Fields

        protected List<IMenuEntry> m_pIMenuEntry = new List<IMenuEntry>();
        /// <summary>
        /// Index into the entry list; subclasses keep it within 0 to Count - 1.
        /// </summary>
        protected int m_iSelectedEntry = 0;

        #endregion Fields

        #region Properties

        protected IList<IMenuEntry> MenuEntryList
        {
            get { return m_pIMenuEntry; }
        }

        #endregion Properties

        #region Initialization

        protected CMenuScreen(string sMenuTitle)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion Initialization

        #region Implementation

        protected virtual void OnSelectEntry(int iEntryIndex)
        {
            m_pIMenuEntry[iEntryIndex].OnSelectEntry();
        }

        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                // An entry is told it is selected only while the screen is active, so under a
                // popup or while exiting, no entry shows as selected.
                m_pIMenuEntry[i].Update(IsActive && i == m_iSelectedEntry, gameTime);
            }
        }

        #endregion Implementation
    }
}

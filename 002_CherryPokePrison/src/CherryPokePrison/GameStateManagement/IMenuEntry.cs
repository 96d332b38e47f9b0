using System;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// An entry of a menu screen, measured in the screen manager's font.
    /// </summary>
    public abstract class IMenuEntry
    {
        #region Fields

        /// <summary>
        /// Eases toward one while the entry is selected, toward zero while it is not.
        /// </summary>
        protected float m_fSelectionFade;

        #endregion Fields

        #region Properties

        public abstract string Text { get; set; }

        #endregion Properties

        #region Implementation

        protected internal abstract void OnSelectEntry();

        public virtual void Update(bool bIsSelected, GameTime gameTime)
        {
            // Fade rate of 4 per second: from 0 to 1 in 0.25 s, about 15 frames at 60 fps.
            float fFadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // Kept within 0 to 1 either way.
            m_fSelectionFade = bIsSelected ? Math.Min(m_fSelectionFade + fFadeSpeed, 1) : Math.Max(m_fSelectionFade - fFadeSpeed, 0);
        }

        public abstract void Draw(CMenuScreen screen, Vector2 position, bool isSelected, bool isColored, GameTime gameTime);

        /// <summary>
        /// One line of the screen manager's font, whatever the text.
        /// </summary>
        public virtual int GetHeight(CMenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        public virtual int GetWidth(CMenuScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        #endregion Implementation
    }
}

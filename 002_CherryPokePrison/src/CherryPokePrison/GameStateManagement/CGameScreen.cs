using System;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// A layer of the screen stack: a menu, the map, a stage or a mini-game. Screens transition on and off,
    /// and the screen manager updates, draws and removes them.
    /// </summary>
    public abstract class CGameScreen
    {
        #region Fields

        private bool m_bOtherScreenHasFocus;

        #endregion Fields

        #region Properties

        /// <summary>
        /// A popup covers only part of the screen: the screens below it are still drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;

        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

        /// <summary>
        /// From zero (fully on) to one (fully off).
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// The screen is transitioning off to be removed, not only covered.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// The screen is on and has the focus: it may react to input.
        /// </summary>
        public bool IsActive
        {
            get { return !m_bOtherScreenHasFocus && (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active); }
        }

        public CScreenManager ScreenManager { get; internal set; }

        #endregion Properties

        #region Implementation

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Advances the transition; unlike HandleInput it runs whether the screen has the focus or not.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            m_bOtherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position in the direction given; false once it has reached its end.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan tsTime, int iDirection)
        {
            float fDelta = 1;

            if (tsTime != TimeSpan.Zero)
            {
                fDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / tsTime.TotalMilliseconds);
            }

            TransitionPosition += fDelta * iDirection;

            if ((iDirection < 0 && TransitionPosition <= 0) || (iDirection > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the topmost active screen is asked to handle input.
        /// </summary>
        public virtual void HandleInput(CInputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Transitions the screen off, then the screen manager removes it.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }

        #endregion Implementation
    }
}

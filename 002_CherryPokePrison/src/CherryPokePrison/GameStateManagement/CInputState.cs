/*
 * Keeps each player's pad state for this frame and the last, so a button counts as newly pressed
 * only on the frame it goes from up to down. The screen manager calls Update once a frame, before
 * any screen handles input. The menu helpers build on IsNewButtonPress, either for one player or,
 * given null, for all four.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// The pads of the four players, this frame and the last, and the menu actions read from them.
    /// </summary>
    public class CInputState
    {
        #region Fields

        /// <summary>
        /// Size of both state arrays; slots are indexed by (int)PlayerIndex, so One to Four give 0
        /// to 3.
        /// </summary>
        public const int MaxInputs = 4;

        public GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Static, so a dead zone set through SetGamePadDeadZone applies to every instance from its
        /// next Update.
        /// </summary>
        private static GamePadDeadZone m_pGamePadDeadZone = GamePadDeadZone.IndependentAxes;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Any player pressed Start.
        /// </summary>
        public bool PauseGame
        {
            get { return IsNewButtonPress(Buttons.Start); }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Reads the pads; player one's comes from the keyboard while no pad is connected.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // The old state must be saved before the new one is read: swapping the two lines
                // would make last equal current, and no press would ever count as new.
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = CKeyboardGamePad.GetState((PlayerIndex)i, m_pGamePadDeadZone);
            }
        }

        public static void SetGamePadDeadZone(GamePadDeadZone pGamePadDeadZone)
        {
            m_pGamePadDeadZone = pGamePadDeadZone;
        }

        public static void SetVibration(PlayerIndex pPlayerIndex, float fLeftMotor, float fRightMotor)
        {
            GamePad.SetVibration(pPlayerIndex, fLeftMotor, fRightMotor);
        }

        /// <summary>
        /// The button went down this frame, for the given player or, with none, for any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons pButton, PlayerIndex? pControllingPlayer)
        {
            // With a player given, only that slot is checked: a button down now and up last frame
            // is new, but one held on both frames is not.
            if (pControllingPlayer.HasValue)
            {
                int i = (int)pControllingPlayer.Value;

                return CurrentGamePadStates[i].IsButtonDown(pButton) && LastGamePadStates[i].IsButtonUp(pButton);
            }

            // With null, each player is tried in turn through this same method, and the first new
            // press found returns true.
            for (PlayerIndex pPlayerIndex = PlayerIndex.One; pPlayerIndex <= PlayerIndex.Four; pPlayerIndex++)
            {
                if (IsNewButtonPress(pButton, pPlayerIndex))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsNewButtonPress(Buttons pButton)
        {
            return IsNewButtonPress(pButton, null);
        }

        public bool IsMenuSelect(PlayerIndex? pControllingPlayer)
        {
            // Select is a new A or Start; the other helpers likewise pair two buttons, such as
            // cancel with B or Back, or a direction with the D-pad and the left thumbstick.
            return IsNewButtonPress(Buttons.A, pControllingPlayer) || IsNewButtonPress(Buttons.Start, pControllingPlayer);
        }

        public bool IsMenuCancel(PlayerIndex? pControllingPlayer)
        {
            return IsNewButtonPress(Buttons.B, pControllingPlayer) || IsNewButtonPress(Buttons.Back, pControllingPlayer);
        }

        public bool IsMenuUp(PlayerIndex? pControllingPlayer)
        {
            return IsNewButtonPress(Buttons.DPadUp, pControllingPlayer) || IsNewButtonPress(Buttons.LeftThumbstickUp, pControllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? pControllingPlayer)
        {
            return IsNewButtonPress(Buttons.DPadDown, pControllingPlayer) || IsNewButtonPress(Buttons.LeftThumbstickDown, pControllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? pControllingPlayer)
        {
            return IsNewButtonPress(Buttons.DPadLeft, pControllingPlayer) || IsNewButtonPress(Buttons.LeftThumbstickLeft, pControllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? pControllingPlayer)
        {
            return IsNewButtonPress(Buttons.DPadRight, pControllingPlayer) || IsNewButtonPress(Buttons.LeftThumbstickRight, pControllingPlayer);
        }

        #endregion Public Methods
    }
}

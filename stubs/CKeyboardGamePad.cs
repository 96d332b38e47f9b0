// Stand-in for the Xbox 360 controller: while no pad is connected, player one's pad is read from the keyboard.
// Arrows = left thumbstick (full tilt) and D-pad; I/J/K/L = right thumbstick up/left/down/right;
// A, B, X, Y = buttons A, B, X, Y; Enter = Start; Backspace = Back; Q/E = left/right shoulder; Z/C = left/right trigger.
// A connected pad is read as it is.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public static class CKeyboardGamePad
    {
        private static readonly Keys[] m_aKeys = { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Enter, Keys.Back, Keys.Q, Keys.E };
        private static readonly Buttons[] m_aButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back, Buttons.LeftShoulder, Buttons.RightShoulder };

        public static GamePadState GetState(PlayerIndex pPlayerIndex, GamePadDeadZone pGamePadDeadZone)
        {
            GamePadState pGamePadState = GamePad.GetState(pPlayerIndex, pGamePadDeadZone);

            if (pGamePadState.IsConnected || pPlayerIndex != PlayerIndex.One)
            {
                return pGamePadState;
            }

            return FromKeyboard(Keyboard.GetState());
        }

        public static GamePadState FromKeyboard(KeyboardState pKeyboardState)
        {
            Buttons pButtons = 0;

            for (int i = 0; i < m_aKeys.Length; i++)
            {
                if (pKeyboardState.IsKeyDown(m_aKeys[i]))
                {
                    pButtons |= m_aButtons[i];
                }
            }

            Vector2 vecLeft = Axis(pKeyboardState, Keys.Left, Keys.Right, Keys.Down, Keys.Up);
            Vector2 vecRight = Axis(pKeyboardState, Keys.J, Keys.L, Keys.K, Keys.I);

            return new GamePadState(
                new GamePadThumbSticks(vecLeft, vecRight),
                new GamePadTriggers(pKeyboardState.IsKeyDown(Keys.Z) ? 1 : 0, pKeyboardState.IsKeyDown(Keys.C) ? 1 : 0),
                new GamePadButtons(pButtons),
                new GamePadDPad(State(pKeyboardState, Keys.Up), State(pKeyboardState, Keys.Down), State(pKeyboardState, Keys.Left), State(pKeyboardState, Keys.Right)));
        }

        private static Vector2 Axis(KeyboardState pKeyboardState, Keys pLeft, Keys pRight, Keys pDown, Keys pUp)
        {
            return new Vector2((pKeyboardState.IsKeyDown(pRight) ? 1 : 0) - (pKeyboardState.IsKeyDown(pLeft) ? 1 : 0),
                               (pKeyboardState.IsKeyDown(pUp) ? 1 : 0) - (pKeyboardState.IsKeyDown(pDown) ? 1 : 0));
        }

        private static ButtonState State(KeyboardState pKeyboardState, Keys pKey)
        {
            return pKeyboardState.IsKeyDown(pKey) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}

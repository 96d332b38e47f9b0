using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Locator;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// MonoGame runs one Game a process: the tests that need one share the real game, started, one test at a time.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game Game { get; } = new CherryPokePrison();

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        public CScreenManager ScreenManager
        {
            get { return Game.Components.OfType<CScreenManager>().First(); }
        }

        public CGameScreen TopScreen
        {
            get { return ScreenManager.GetScreens().LastOrDefault(); }
        }

        /// <summary>
        /// Runs the game a frame at a time until the condition holds.
        /// </summary>
        public void RunUntil(Func<bool> pCondition)
        {
            for (int i = 0; i < 2000 && !pCondition(); i++)
            {
                Game.RunOneFrame();
            }
            Assert.True(pCondition());
        }

        public void Frames(int iCount)
        {
            for (int i = 0; i < iCount; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Brings the game to the main menu, from wherever the last test left it.
        /// </summary>
        public void ToMainMenu()
        {
            RunUntil(() => CViewLocator.GetTrailerRenderer() != null && ScreenManager.GetScreens().Any(pCGameScreen => pCGameScreen is CStartScreen));
            while (!(TopScreen is CStartScreen))
            {
                ScreenManager.RemoveScreen(TopScreen);
            }
            RunUntil(() => TopScreen.ScreenState == ScreenState.Active);
            TopScreen.HandleInput(Press(PlayerIndex.One, Buttons.Start));
            RunUntil(() => TopScreen is CMainMenuScreen && TopScreen.ScreenState == ScreenState.Active);
        }

        /// <summary>
        /// The player presses the buttons once on the topmost screen; then the game runs a few frames.
        /// </summary>
        public void Send(params Buttons[] aButtons)
        {
            foreach (Buttons pButton in aButtons)
            {
                TopScreen.HandleInput(Press(CServiceLocator.GetPlayerIndex(), pButton));
                Frames(3);
            }
        }

        /// <summary>
        /// The player holds the left stick for some frames on the topmost screen.
        /// </summary>
        public void Stick(Vector2 vecLeft, int iFrames)
        {
            CInputState pCInputState = new CInputState();
            pCInputState.CurrentGamePadStates[(int)CServiceLocator.GetPlayerIndex()] = new GamePadState(new GamePadThumbSticks(vecLeft, Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
            for (int i = 0; i < iFrames; i++)
            {
                TopScreen.HandleInput(pCInputState);
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// A private field of a screen, read as the player would see it on screen.
        /// </summary>
        public static T Field<T>(object pObject, string sName)
        {
            return (T)pObject.GetType().GetField(sName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pObject);
        }

        /// <summary>
        /// The pads with the buttons newly pressed on one player's pad.
        /// </summary>
        public static CInputState Press(PlayerIndex pPlayerIndex, Buttons pButtons)
        {
            CInputState pCInputState = new CInputState();
            Func<Buttons, ButtonState> State = pButton => (pButtons & pButton) != 0 ? ButtonState.Pressed : ButtonState.Released;
            pCInputState.CurrentGamePadStates[(int)pPlayerIndex] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(pButtons),
                new GamePadDPad(State(Buttons.DPadUp), State(Buttons.DPadDown), State(Buttons.DPadLeft), State(Buttons.DPadRight)));
            return pCInputState;
        }

        /// <summary>
        /// The checkout's root, where the sources are.
        /// </summary>
        public static string Root
        {
            get
            {
                string sDirectory = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(sDirectory, "CherryPokePrison.sln")))
                {
                    sDirectory = Path.GetDirectoryName(sDirectory.TrimEnd('/'));
                }
                return sDirectory;
            }
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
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
        /// <summary>
        /// One game serves every test in the "Game" collection, so each test begins in whatever
        /// state the previous test left, and the helpers below first bring the game to a known
        /// screen.
        /// </summary>
        public Game Game { get; } = new CherryPokePrison();

        public GameFixture()
        {
            // The first frame initializes the game, so its components and graphics device exist
            // before any test reads them.
            Game.RunOneFrame();
        }

        public CScreenManager ScreenManager
        {
            // Throws if the game holds no screen manager.
            get { return Game.Components.OfType<CScreenManager>().First(); }
        }

        public CGameScreen TopScreen
        {
            // Null when no screen is on the stack.
            get { return ScreenManager.GetScreens().LastOrDefault(); }
        }

        /// <summary>
        /// Runs the game a frame at a time until the condition holds.
        /// </summary>
        public void RunUntil(Func<bool> pCondition)
        {
            // Gives up after 2000 frames, so the assert below fails the test instead of letting it
            // hang.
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
        /// Runs the screens, not the whole game, in long steps of game time until the condition holds:
        /// for the timers of the mini-games.
        /// </summary>
        public void Fast(Func<bool> pCondition)
        {
            for (int i = 0; i < 20000 && !pCondition(); i++)
            {
                // Each step advances 100 ms of elapsed game time, so 20000 steps cover up to 2000
                // seconds of game time.
                ScreenManager.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));
                // Sleeps 1 ms on every tenth step and 0 ms on the others, so a full run of 20000
                // steps also lets at least 2 seconds of real time pass.
                System.Threading.Thread.Sleep(i % 10 == 0 ? 1 : 0);
            }
            Assert.True(pCondition());
        }

        /// <summary>
        /// Brings the game to the main menu, from wherever the last test left it.
        /// </summary>
        public void ToMainMenu()
        {
            // The start screen appears only after the opening screens. Waiting for it also
            // guarantees that the loop below finds it and stops there.
            RunUntil(() => CViewLocator.GetTrailerRenderer() != null && ScreenManager.GetScreens().Any(pCGameScreen => pCGameScreen is CStartScreen));
            while (!(TopScreen is CStartScreen))
            {
                ScreenManager.RemoveScreen(TopScreen);
            }
            RunUntil(() => TopScreen.ScreenState == ScreenState.Active);
            // Start from a pad makes that pad's player the one Send uses afterwards, as
            // GameStartTests checks with player two.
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
                // A fresh input state holds only this button, with nothing in the last state, so
                // it counts as a new press. The 3 frames let the screens react before the next
                // button.
                TopScreen.HandleInput(Press(CServiceLocator.GetPlayerIndex(), pButton));
                Frames(3);
            }
        }

        /// <summary>
        /// Plays the first act from the main menu, to the map.
        /// </summary>
        public CLevel StartLevel()
        {
            ToMainMenu();
            Send(Buttons.A);
            RunUntil(() => TopScreen is CTrailerParkScreen && TopScreen.ScreenState == ScreenState.Active);
            return CModelLocator.GetLevel();
        }

        public void Travel(Vector2 vecStick, int iLocationOID)
        {
            Stick(vecStick, 10);
            // Location is null while the player is between locations.
            RunUntil(() => CModelLocator.GetLevel().GetPlayer().Location != null && CModelLocator.GetLevel().GetPlayer().Location.OID == iLocationOID);
        }

        public CTrailerScreen EnterTrailer()
        {
            RunUntil(() => !CModelLocator.GetLevel().GetPlayer().IsMovementLocked);
            Send(Buttons.A);
            RunUntil(() => TopScreen is CTrailerScreen && TopScreen.ScreenState == ScreenState.Active);
            RunUntil(() => State((CTrailerScreen)TopScreen) == StageStateEnum.WaitingForMouseInput);
            return (CTrailerScreen)TopScreen;
        }

        public static StageStateEnum State(CTrailerScreen pCTrailerScreen)
        {
            return Field<StageStateEnum>(pCTrailerScreen, "m_pStageStateEnum");
        }

        /// <summary>
        /// Steers a screen's cursor with the stick onto the actor.
        /// </summary>
        public void PointAt(CGameScreen pCGameScreen, int iActorOID)
        {
            Vector2 vecTarget = CModelLocator.GetLevel().FindActor(iActorOID).Position;
            for (int i = 0; i < 300; i++)
            {
                Vector2 vecMouse = Field<Vector2>(pCGameScreen, "m_vecMousePosition");
                Vector2 vecDelta = vecTarget - vecMouse;
                if (vecDelta.Length() < 8)
                {
                    break;
                }
                // Moves the stick one step per frame by the sign of each axis. Y is negated
                // because the stick's up is positive while screen Y grows downward. The cast to
                // int drops fractions, so a delta of (5.6, -0.4) gives the stick (1, 0).
                Stick(new Vector2(System.Math.Sign((int)vecDelta.X), -System.Math.Sign((int)vecDelta.Y)), 1);
            }
            // Passes only if a click at the cursor's final place finds this very actor. After 300
            // frames without reaching it, this assert fails.
            Assert.Same(CModelLocator.GetLevel().FindActor(iActorOID), Field<CStage>(pCGameScreen, "m_pCStage").OnClick(Field<Vector2>(pCGameScreen, "m_vecMousePosition")));
        }

        /// <summary>
        /// The player holds the left stick, and the buttons and the right trigger given, for some frames: only the topmost screen
        /// runs meanwhile, since the game's own frame would read the real pads, where nothing is held.
        /// </summary>
        public void Stick(Vector2 vecLeft, int iFrames, Buttons pHeldButtons = 0, float fRightTrigger = 0)
        {
            CInputState pCInputState = new CInputState();
            // The last pad states start empty, so the held buttons count as newly pressed on the
            // first frame only.
            pCInputState.CurrentGamePadStates[(int)CServiceLocator.GetPlayerIndex()] = new GamePadState(new GamePadThumbSticks(vecLeft, Vector2.Zero), new GamePadTriggers(0, fRightTrigger), new GamePadButtons(pHeldButtons), new GamePadDPad());
            for (int i = 0; i < iFrames; i++)
            {
                TopScreen.HandleInput(pCInputState);
                TopScreen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)), false, false);
                // From the second frame on, the last state equals the current one, so held buttons
                // read as held, not newly pressed again.
                pCInputState.LastGamePadStates[(int)CServiceLocator.GetPlayerIndex()] = pCInputState.CurrentGamePadStates[(int)CServiceLocator.GetPlayerIndex()];
            }
        }

        /// <summary>
        /// The pixels of the screen drawn alone on black, as the game draws it.
        /// </summary>
        public Color[] Picture(CGameScreen pCGameScreen)
        {
            using (RenderTarget2D pRenderTarget = new RenderTarget2D(Game.GraphicsDevice, 1280, 720))
            {
                Game.GraphicsDevice.SetRenderTarget(pRenderTarget);
                Game.GraphicsDevice.Clear(Color.Black);
                ScreenManager.SpriteBatch.Begin();
                pCGameScreen.Draw(new GameTime());
                ScreenManager.SpriteBatch.End();
                // Leaves the device drawing to the back buffer again for the game's next frames.
                Game.GraphicsDevice.SetRenderTarget(null);
                Color[] aPixels = new Color[1280 * 720];
                pRenderTarget.GetData(aPixels);
                return aPixels;
            }
        }

        /// <summary>
        /// A private field of a screen, read as the player would see it on screen.
        /// </summary>
        public static T Field<T>(object pObject, string sName)
        {
            // GetField with NonPublic and Instance finds only fields declared on the object's own
            // runtime type, not the private fields of its base classes. A missing or renamed field
            // makes GetValue throw a NullReferenceException at run time.
            return (T)pObject.GetType().GetField(sName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pObject);
        }

        /// <summary>
        /// The pads with the buttons newly pressed on one player's pad.
        /// </summary>
        public static CInputState Press(PlayerIndex pPlayerIndex, Buttons pButtons)
        {
            CInputState pCInputState = new CInputState();
            // The d-pad is set from the same flags, so a d-pad press is seen both through the
            // buttons and through the DPad state.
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
                    // Goes one directory up per pass: "/x/y/bin/" is trimmed to "/x/y/bin", whose
                    // parent is "/x/y". With no solution file above, the root's parent is null and
                    // Path.Combine throws.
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

    /// <summary>
    /// Binds the fixture to the "Game" collection. xUnit runs the tests of one collection one at a
    /// time, so no two tests drive the shared game at once.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

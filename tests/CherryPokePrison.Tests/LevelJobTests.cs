/*
 * Plays the first act through the real screens, driving the shared game with pad input from the
 * fixture. The tests move on the map and are refused a locked location, talk with a person, and
 * pick up and combine items. They also use an item on an actor and finish the last act into the
 * credits. xUnit builds a new instance for each test, so each test starts over from the main menu,
 * and private screen state is read through the fixture's Field and State helpers.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// The map, a stage and its conversations, and the inventory, played through the real screens on the level.
    /// </summary>
    [Collection("Game")]
    public class LevelJobTests
    {
        private readonly GameFixture m_pGameFixture;
        private readonly CLevel m_pCLevel;

        public LevelJobTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
            // StartLevel goes from the main menu to an active map screen and returns the level
            // CModelLocator then holds.
            m_pCLevel = m_pGameFixture.StartLevel();
        }

        [Fact]
        public void TheMapRunsTheOpeningMovesBetweenConnectedLocationsRefusesALockedOneAndEntersAStage()
        {
            CScriptActions pCScriptActions = GameFixture.Field<CScriptActions>(m_pGameFixture.TopScreen, "m_pCScriptActions");
            // The act title is expected to show first, with movement locked; the second wait needs
            // the title gone and movement free before any stick input.
            m_pGameFixture.RunUntil(() => pCScriptActions.GetDisplayAct());
            Assert.Equal("ACT I", pCScriptActions.GetActTitle().ToString());
            Assert.True(m_pCLevel.GetPlayer().IsMovementLocked);
            m_pGameFixture.RunUntil(() => !pCScriptActions.GetDisplayAct() && !m_pCLevel.GetPlayer().IsMovementLocked);
            Assert.False(m_pCLevel.IsDark);

            // Each Travel holds the stick for 10 frames, then runs the game until the player
            // stands on the given location, so a direction that leads elsewhere fails the wait.
            m_pGameFixture.Travel(new Vector2(1, 0), 22);
            m_pGameFixture.Travel(new Vector2(-1, 0), 20);
            m_pGameFixture.Travel(new Vector2(0.7f, -0.7f), 24);
            m_pGameFixture.Travel(new Vector2(0, 1), 20);
            m_pGameFixture.Travel(new Vector2(0, -1), 24);
            // At location 24, which the level marks locked, A is expected to play the locked line
            // and keep the map on top.
            m_pGameFixture.Send(Buttons.A);
            Assert.True(CAudioRenderer.IsSoundPlaying("Clyde.Says.Locked"));
            Assert.IsType<CTrailerParkScreen>(m_pGameFixture.TopScreen);

            m_pGameFixture.Travel(new Vector2(0, 1), 20);
            // EnterTrailer waits for movement to unlock, presses A and returns once the stage
            // screen waits for mouse input.
            CTrailerScreen pCTrailerScreen = m_pGameFixture.EnterTrailer();
            Assert.True(m_pCLevel.InTrailer);
        }

        [Fact]
        public void AStageTalksWithAPersonThroughLinesAnswersAndCommandsAndBLeavesToTheMap()
        {
            CTrailerScreen pCTrailerScreen = m_pGameFixture.EnterTrailer();

            // PointAt steers the cursor onto actor 1 and asserts that the stage's click test
            // returns it, so the A that follows starts that actor's conversation.
            m_pGameFixture.PointAt(pCTrailerScreen, 1);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForConversationInput);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
            Assert.StartsWith("KING: Welcome", pCTrailerScreen.GetActiveConversation().GetCurrentLine().Text);

            // The state is already WaitingForAnswerInput before each press, so these waits also
            // check the line OID to see that A advanced a line.
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => pCTrailerScreen.GetActiveConversation().GetCurrentLine().OID == 2 && GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => pCTrailerScreen.GetActiveConversation().GetCurrentLine().OID == 3 && GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);

            // The first answer leads to the line whose command unlocks the key's conversation.
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput && pCTrailerScreen.GetActiveConversation().GetCurrentLine().OID == 4);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForMouseInput);
            Assert.False(m_pCLevel.GetConversation(10003).IsLocked());

            // The key half is picked up: it goes into the items and off the stage.
            m_pGameFixture.PointAt(pCTrailerScreen, 3);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForMouseInput);
            Assert.Contains(m_pCLevel.ItemList, pCItem => pCItem.Actor.OID == 3);
            Assert.False(m_pCLevel.FindActor(3).Visible);

            // Start opens the pause menu at once, and B closes it until the trailer screen is on
            // top again.
            m_pGameFixture.Send(Buttons.Start);
            Assert.IsType<CPauseMenu>(m_pGameFixture.TopScreen);
            m_pGameFixture.Send(Buttons.B);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen == pCTrailerScreen);

            // B on the stage returns to the map. The stage's linear burn effect is expected to be
            // disposed, and the last wait lets the audio renderer drop its voice-over instance.
            m_pGameFixture.Send(Buttons.B);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CTrailerParkScreen && !m_pCLevel.InTrailer);
            Assert.True(GameFixture.Field<Effect>(pCTrailerScreen, "m_pLinearBurn").IsDisposed);
            m_pGameFixture.RunUntil(() => GameFixture.Field<SoundEffectInstance>(CAudioRenderer.GetInstance, "m_pVoiceOverInstance") == null);
        }

        [Fact]
        public void TheInventoryViewsAndCombinesItemsAndAnItemIsUsedOnAnActor()
        {
            // Both halves, actors 4 and 3, are put in the items directly, so the test needs no
            // pickup.
            m_pCLevel.ItemList.Add(new CItem { Actor = m_pCLevel.FindActor(4) });
            m_pCLevel.ItemList.Add(new CItem { Actor = m_pCLevel.FindActor(3) });
            CTrailerScreen pCTrailerScreen = m_pGameFixture.EnterTrailer();

            m_pGameFixture.Send(Buttons.Y);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CInventoryScreen && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
            CGameScreen pCInventoryScreen = m_pGameFixture.TopScreen;
            m_pGameFixture.Send(Buttons.Y);
            Assert.Equal(InventoryEnum.ViewItem, GameFixture.Field<InventoryEnum>(pCInventoryScreen, "m_pInventoryEnum"));
            // B, X, a short wait, one frame of stick to the right and X again are expected to
            // combine the two into the single item of actor 5.
            m_pGameFixture.Send(Buttons.B, Buttons.X);
            m_pGameFixture.Frames(10);
            m_pGameFixture.Stick(new Vector2(1, 0), 1);
            m_pGameFixture.Send(Buttons.X);
            m_pGameFixture.RunUntil(() => m_pCLevel.ItemList.Count == 1 && m_pCLevel.ItemList[0].Actor.OID == 5);

            // A is expected to put the stage into use-mouse input; clicking actor 1 then starts
            // use conversation 10004, and the item is used up.
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForUseMouseInput);
            m_pGameFixture.PointAt(pCTrailerScreen, 1);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
            Assert.Equal(10004, pCTrailerScreen.GetActiveConversation().OID);
            Assert.Empty(m_pCLevel.ItemList);

            m_pGameFixture.Send(Buttons.A);
            // Finishing this conversation is expected to unlock location 24, with Locked reaching
            // 0.
            m_pGameFixture.RunUntil(() => m_pCLevel.FindLocationByOID(24).Locked == 0);
        }

        [Fact]
        public void TheLastActEndsWithTheWardenAndTheCredits()
        {
            // Trial mode is off for this test only; the finally block restores it because the
            // static Guide is shared by every test in the process.
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            try
            {
                m_pGameFixture.ToMainMenu();
                m_pGameFixture.Frames(30);
                // Two moves right and A on the main menu are expected to start a level whose map
                // then becomes active.
                m_pGameFixture.Send(Buttons.DPadRight, Buttons.DPadRight, Buttons.A);
                m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CTrailerParkScreen && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
                CLevel pCLevel = CModelLocator.GetLevel();
                m_pGameFixture.RunUntil(() => !pCLevel.GetPlayer().IsMovementLocked);
                m_pGameFixture.Travel(new Vector2(0, 1), 21);
                CTrailerScreen pCTrailerScreen = m_pGameFixture.EnterTrailer();

                // Actor 11 on location 21's stage opens conversation 30001; the answer on its
                // second line leads to the credits, which are expected to remove the map screen.
                m_pGameFixture.PointAt(pCTrailerScreen, 11);
                m_pGameFixture.Send(Buttons.A);
                m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForConversationInput);
                m_pGameFixture.Send(Buttons.A);
                m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
                Assert.Equal(30001, pCTrailerScreen.GetActiveConversation().OID);
                m_pGameFixture.Send(Buttons.A);
                m_pGameFixture.RunUntil(() => GameFixture.State(pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput && pCTrailerScreen.GetActiveConversation().GetCurrentLine().OID == 2);
                m_pGameFixture.Send(Buttons.A);
                m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is CCreditsScreen);
                Assert.DoesNotContain(m_pGameFixture.ScreenManager.GetScreens(), pCGameScreen => pCGameScreen is CTrailerParkScreen);
            }
            finally
            {
                Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;
            }
        }
    }
}

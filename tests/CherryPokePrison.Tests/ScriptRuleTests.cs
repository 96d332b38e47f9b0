/*
 * Runs small hand-written scripts through CScriptActions on the editor save level to pin down how
 * script commands change the level. Script turns each string into a command with up to two
 * parameters. Run updates the script in 100 ms steps until it stops executing or the frame budget
 * runs out. A CScriptActions that is still executing is kept, so a later Run call resumes the same
 * script instead of starting a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Factory;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Scripts;
using VELRALIX.CherryPokePrison.Services;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// The rules of the level script that the jobs rest on, run by CScriptActions on the level.
    /// </summary>
    [Collection("Game")]
    public class ScriptRuleTests
    {
        private readonly GameFixture m_pGameFixture;
        private readonly CLevel m_pCLevel;
        /// <summary>
        /// Null until the first Run, and replaced whenever the previous script has finished.
        /// </summary>
        private CScriptActions m_pCScriptActions;

        public ScriptRuleTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
            m_pGameFixture.ToMainMenu();
            // Each test loads the level anew, so changes made by one test do not reach the next.
            CModelFactory.GetInstance().LoadLevel(pGameFixture.Game, "CPP-Editor-Save");
            m_pCLevel = CModelLocator.GetLevel();
        }

        private static List<CCommand> Script(params string[] aCommands)
        {
            // With a limit of 3 parts, everything after the second space goes into Param2.
            // Example: "CHANGE_STAGE 22 2" gives Param1 "22" and Param2 "2", while "STATIC_ON"
            // leaves both null. Enum.Parse throws on an unknown action name.
            return aCommands.Select(sCommand => sCommand.Split(' ', 3)).Select(aParts => new CCommand
            {
                Action = Enum.Parse<ActionType>(aParts[0]),
                Param1 = aParts.Length > 1 ? aParts[1] : null,
                Param2 = aParts.Length > 2 ? aParts[2] : null
            }).ToList();
        }

        /// <summary>
        /// Runs the script for some frames; true when it ran to its end.
        /// </summary>
        private bool Run(List<CCommand> pCScript, int iFrames)
        {
            GameTime pGameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
            // A finished script cannot be run again on the same instance, so a new one is created.
            // A script still running is resumed.
            if (m_pCScriptActions == null || !m_pCScriptActions.GetExecuteCommands())
            {
                m_pCScriptActions = new CScriptActions();
                m_pCScriptActions.Initialize(m_pGameFixture.ScreenManager);
            }
            for (int i = 0; i < iFrames && m_pCScriptActions.GetExecuteCommands(); i++)
            {
                m_pCScriptActions.Update(pGameTime, pCScript, null);
            }
            // True only when the script stopped executing within the given frames.
            return !m_pCScriptActions.GetExecuteCommands();
        }

        [Fact]
        public void ExecuteScriptAndWaitJumpsToItsLabelAndTheWaitsHoldTheScript()
        {
            List<CCommand> pCScript = Script("EXECUTE_SCRIPT_AND_WAIT SKIP true", "STATIC_ON", "EXECUTE_SCRIPT_WAIT_NO_DELAY SKIP",
                "WAIT_FOR_TIMER 1000", "WAIT_FOR_QUEST_COUNTER 2", "SET_IS_DARK_TO_FALSE");

            // Twenty 100 ms frames pass the 1000 ms timer, but the script is still held on the
            // quest-counter wait, so SET_IS_DARK_TO_FALSE has not run. STATIC_ON was skipped by
            // the jump.
            Assert.False(Run(pCScript, 20));
            Assert.False(m_pCLevel.IsStaticVisible);
            Assert.True(pCScript[3].IsComplete());
            Assert.True(m_pCLevel.IsDark);

            // One quest is not enough. A single INCREMENT_QUEST_COUNTER, run through the
            // single-command Update overload, raises the counter to 2 and releases the script.
            m_pCLevel.CompletedQuestCounter = 1;
            Assert.False(Run(pCScript, 5));
            m_pCScriptActions.Update(new GameTime(), Script("INCREMENT_QUEST_COUNTER")[0], null, null);
            Assert.True(Run(pCScript, 20));
            Assert.False(m_pCLevel.IsDark);

            Assert.True(Run(Script("RESET_QUEST_COUNTER"), 10));
            Assert.Equal(0, m_pCLevel.CompletedQuestCounter);
        }

        [Fact]
        public void LockCountsOpenALocationOnlyWhenTheyReachZero()
        {
            // A lock count of 2 minus one decrease leaves 1; a second decrease reaches 0.
            Run(Script("SET_LOCK_COUNT 22 2", "CHANGE_LOCK_DECREASE 22"), 10);
            Assert.Equal(1, m_pCLevel.FindLocationByOID(22).Locked);
            Run(Script("CHANGE_LOCK_DECREASE 22"), 10);
            Assert.Equal(0, m_pCLevel.FindLocationByOID(22).Locked);
        }

        [Fact]
        public void ConversationsAreLockedAndUnlockedOneByOneAndBySets()
        {
            // After locking the set, locking 10001 and then unlocking the set, 10001 is still
            // locked and 10002 is open: the single lock survives the set unlock.
            Run(Script("LOCK_SET_OF_CONVERSATIONS 10001,10002", "LOCK_CONVERSATION 10001", "UNLOCK_SET_OF_CONVERSATIONS 10001,10002"), 10);
            Assert.True(m_pCLevel.GetConversation(10001).IsLocked());
            Assert.False(m_pCLevel.GetConversation(10002).IsLocked());
            Run(Script("UNLOCK_CONVERSATION 10001"), 10);
            Assert.False(m_pCLevel.GetConversation(10001).IsLocked());

            // An unknown conversation OID ends in a NullReferenceException, and the test pins that
            // outcome.
            Assert.Throws<NullReferenceException>(() => Run(Script("UNLOCK_CONVERSATION 99999"), 10));
        }

        [Fact]
        public void ChangeLocationMovesThePlayerAndChangeStageSetsTheActiveStage()
        {
            Run(Script("CHANGE_LOCATION 23", "CHANGE_STAGE 22 2"), 10);
            Assert.Equal(23, m_pCLevel.GetPlayer().Location.OID);
            Assert.Equal(23, m_pCLevel.GetPlayer().SheepLocation.OID);
            Assert.Equal(StageTypeEnum.SAFE, m_pCLevel.FindLocationByOID(22).GetActiveStage().StageType);
        }

        [Fact]
        public void ItemsAreAddedOnceUnlessDuplicatesAreAskedForAndRemoved()
        {
            Run(Script("ADD_TO_ITEM_LIST 4", "ADD_TO_ITEM_LIST 4", "ADD_TO_ITEM_LIST 4,true"), 10);
            // A plain add of the same item a second time adds nothing, while the ",true" suffix in
            // Param1 allows a duplicate, so there are two copies.
            Assert.Equal(2, m_pCLevel.ItemList.Count(pCItem => pCItem.Actor.OID == 4));

            Run(Script("REMOVE_FROM_ITEM_LIST 4"), 10);
            // Removing takes away one copy. An unknown item throws an exception of the exact type
            // Exception.
            Assert.Single(m_pCLevel.ItemList, pCItem => pCItem.Actor.OID == 4);
            Assert.Throws<Exception>(() => Run(Script("ADD_TO_ITEM_LIST 99999"), 10));
        }

        [Fact]
        public void ABigHeadMovesFromWhereItWasReset()
        {
            Run(Script("SET_BIG_HEAD_X 1 100"), 10);
            // Big head 1 is the list's first entry. X is set to 100, while Y keeps its reset value
            // of 760.
            Assert.Equal(new Vector2(100, 760), m_pCLevel.GetBigHeadList()[0].Position);
        }

        [Fact]
        public void TheCreditsCommandShowsTheCreditsOverTheMainMenu()
        {
            // CREDITS puts the credits screen on top, with the main menu directly beneath it.
            Run(Script("CREDITS"), 10);
            Assert.IsType<CCreditsScreen>(m_pGameFixture.TopScreen);
            Assert.IsType<CMainMenuScreen>(m_pGameFixture.ScreenManager.GetScreens()[m_pGameFixture.ScreenManager.GetScreens().Length - 2]);
        }
    }
}

/*
 * Exercises the game's model and utility classes directly, with no running game. The tests cover
 * player travel, the hamster ball's step and facing, conversation line and answer flow, and
 * positioning a level's script by act. They also cover conversation lookup and locking, word
 * counts, vector angle helpers and circle overlap. Each test builds its small objects by hand, so
 * it depends only on those classes' own logic.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Scripts;
using VELRALIX.Utilities;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    public class DomainTests
    {
        /// <summary>
        /// The tests below use a NextLineOID of 0 to end a conversation, where GetCurrentLine is
        /// then expected to return null; the answer list starts empty so answers can be added.
        /// </summary>
        private static CLine Line(int iOID, int iNext, string sText = "CLYDE: hello there")
        {
            return new CLine { OID = iOID, NextLineOID = iNext, Text = sText, AnswerList = new List<CAnswer>() };
        }

        [Fact]
        public void PlayerTravelsToAConnectedLocationAndArrives()
        {
            CLocation pCFrom = new CLocation { OID = 20, Position = new Vector2(100, 300) };
            CLocation pCTo = new CLocation { OID = 21, Position = new Vector2(300, 300) };
            pCFrom.ConnectedLocationList.Add(pCTo);
            CPlayer pCPlayer = new CPlayer();
            pCPlayer.Initialize();
            pCPlayer.Location = pCFrom;

            // Choosing a connected location does not move the player at once: IsAtDestination is
            // still false and GetDirection reports SOUTH.
            pCPlayer.SetPlayersDestination(pCTo);
            Assert.False(pCPlayer.IsAtDestination());
            Assert.Equal(DirectionType.SOUTH, pCPlayer.GetDirection());

            GameTime pGameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
            // At 16 ms a frame, the loop allows up to 1000 updates, 16 seconds of game time. Each
            // step checks that X stays between the start, 100, and the target plus one, so
            // overshooting past 301 fails.
            for (int i = 0; i < 1000 && !pCPlayer.IsAtDestination(); i++)
            {
                pCPlayer.Update(pGameTime);
                Assert.InRange(pCPlayer.GetPosition().X, 100, 301);
            }

            Assert.True(pCPlayer.IsAtDestination());
            Assert.Same(pCTo, pCPlayer.Location);
            Assert.Equal(pCTo.Position, pCPlayer.GetPosition());
        }

        [Fact]
        public void TheHamsterBallRollsTowardsThePlayerFacingTheWayItRolls()
        {
            // From X 400, one update is expected to move the ball 2 units to 398 and face it LEFT;
            // moved to -400, it is expected to face DIRECTION_RIGHT.
            CHamsterBall pCHamsterBall = new CHamsterBall(new CPlayer()) { Position = new Vector2(400, 0) };
            pCHamsterBall.Update(new GameTime());
            Assert.Equal(398f, pCHamsterBall.Position.X);
            Assert.Equal(DirectionType.LEFT, pCHamsterBall.GetDirection());

            pCHamsterBall.Position = new Vector2(-400, 0);
            pCHamsterBall.Update(new GameTime());
            Assert.Equal(DirectionType.DIRECTION_RIGHT, pCHamsterBall.GetDirection());
        }

        [Fact]
        public void ConversationMovesThroughItsLinesAndAnswers()
        {
            CLine pCFirst = Line(1, 2);
            pCFirst.AnswerList.Add(new CAnswer { Text = "Yes", NextLineOID = 2 });
            pCFirst.AnswerList.Add(new CAnswer { Text = "No", NextLineOID = 3 });
            CLine pCThird = Line(3, 2);
            pCThird.CommandOverride = true;
            pCThird.CommandOverrideNextLineOID = 4;
            CConversation pCConversation = new CConversation();
            pCConversation.LineList.AddRange(new[] { pCFirst, Line(2, 0), pCThird, Line(4, 0) });
            pCConversation.Initialize();

            Assert.Same(pCFirst, pCConversation.GetCurrentLine());
            pCConversation.NextLine(2);
            Assert.Equal(3, pCConversation.GetCurrentLine().OID);
            pCConversation.NextLine();
            Assert.Equal(4, pCConversation.GetCurrentLine().OID);
            Assert.False(pCThird.CommandOverride);
            pCConversation.Reset();
            pCConversation.NextLine();
            Assert.Equal(2, pCConversation.GetCurrentLine().OID);
            pCConversation.NextLine();
            Assert.Null(pCConversation.GetCurrentLine());
        }

        [Fact]
        public void PositionLevelStartsTheScriptAfterTheActEntryAndLocksConversations()
        {
            CLevel pCLevel = new CLevel();
            string[] aScript = { "GOTO:ACT 1", "STATIC_ON:", "GOTO:ACT 2", "STATIC_OFF:", "GOTO:ACT 3", "CREDITS:" };
            foreach (string sCommand in aScript)
            {
                string[] aParts = sCommand.Split(':');
                // Each script string is split at the colon into the ActionType name and its
                // parameter, e.g. GOTO:ACT 2 gives Action GOTO and Param1 ACT 2.
                pCLevel.ScriptCommandList.Add(new CCommand { Action = Enum.Parse<ActionType>(aParts[0]), Param1 = aParts[1] });
            }
            CConversation pCConversation = new CConversation();
            pCLevel.ConversationList.Add(pCConversation);

            // Positioning to act 2 is expected to complete every command up to and including
            // GOTO:ACT 2, the first three, to leave the rest pending and to lock the level's
            // conversations.
            pCLevel.PositionLevel(2);

            Assert.All(pCLevel.ScriptCommandList.GetRange(0, 3), pCCommand => Assert.True(pCCommand.IsComplete()));
            Assert.All(pCLevel.ScriptCommandList.GetRange(3, 3), pCCommand => Assert.False(pCCommand.IsComplete()));
            Assert.True(pCConversation.IsLocked());
        }

        [Fact]
        public void ConversationsAreFoundByActorByItemAndByStageTypeUnlessLocked()
        {
            CActor pCPerson = new CActor();
            CActor pCItem = new CActor();
            CConversation pCTalk = new CConversation { OID = 10001, OnClickEnabled = true, Actor = pCPerson };
            CConversation pCUse = new CConversation { OID = 10002, UseItemEnabled = true, Actor = pCPerson, ItemActor = pCItem };
            CConversation pCAuto = new CConversation { OID = 10003, AutoStartEnabled = true, StageType = StageTypeEnum.TRUCK };
            CLevel pCLevel = new CLevel();
            pCLevel.ConversationList.AddRange(new[] { pCTalk, pCUse, pCAuto });

            // Only the click conversation is listed for the person, not the use-item one sharing
            // its actor. FindUseConversation needs both actor and item to match, and the stage
            // lookup finds the auto-start conversation with that StageType.
            Assert.Equal(new[] { pCTalk }, pCLevel.FindConversationList(pCPerson, false));
            Assert.Same(pCUse, pCLevel.FindUseConversation(pCPerson, pCItem, false));
            Assert.Null(pCLevel.FindUseConversation(pCPerson, pCPerson, false));
            Assert.Same(pCAuto, pCLevel.FindConversation(StageTypeEnum.TRUCK, false));
            Assert.Null(pCLevel.FindConversation(StageTypeEnum.TRAILER, false));

            // The last argument admits locked conversations: once locked, the talk is missed with
            // false and found with true, and Unlock makes it found with false again.
            pCTalk.Lock();
            Assert.Null(pCLevel.FindConversation(pCPerson, false));
            Assert.Same(pCTalk, pCLevel.FindConversation(pCPerson, true));
            pCTalk.Unlock();
            Assert.Same(pCTalk, pCLevel.FindConversation(pCPerson, false));
        }

        [Fact]
        public void WordsAreCountedForTheActOnlyAndExcludedApart()
        {
            CConversation pCActOne = new CConversation { OID = 10001 };
            pCActOne.LineList.Add(Line(1, 0, "CLYDE: one two three"));
            pCActOne.LineList.Add(Line(2, 0, "no speaker here"));
            CConversation pCExcluded = new CConversation { OID = 10002, ExcludeWordCount = true };
            pCExcluded.LineList.Add(Line(1, 0, "KING: four five"));
            CConversation pCActTwo = new CConversation { OID = 20001 };
            pCActTwo.LineList.Add(Line(1, 0, "JADE: six"));
            CLevel pCLevel = new CLevel();
            pCLevel.ConversationList.AddRange(new[] { pCActOne, pCExcluded, pCActTwo });

            // For act 1, one two three from 10001 gives 3, the line without a SPEAKER: prefix adds
            // nothing and excluded 10002 is left out. With true, only the excluded conversation
            // counts, four five giving 2; act 2 counts only 20001's six.
            Assert.Equal(3, pCLevel.GetWordCount(1, false));
            Assert.Equal(2, pCLevel.GetWordCount(1, true));
            Assert.Equal(1, pCLevel.GetWordCount(2, false));
        }

        [Fact]
        public void AnglesAreHeadingsFromUpAndDifferencesAreSignedAcrossTheSeam()
        {
            // Headings are measured from straight up in screen coordinates, where Y grows
            // downward: (50,50) to (50,0) is 0 and to (90,50) is π/2. Differences wrap at ±180°,
            // so 170° to -170° gives -20° and 10° to 350° gives +20°.
            Assert.Equal(0f, CVectorUtility.CalculateAngleBetween(new Vector2(50, 50), new Vector2(50, 0)), 4);
            Assert.Equal(MathHelper.PiOver2, CVectorUtility.CalculateAngleBetween(new Vector2(50, 50), new Vector2(90, 50)), 4);
            Assert.Equal(MathHelper.ToRadians(-20), CVectorUtility.CalculateAngleDifference(MathHelper.ToRadians(170), MathHelper.ToRadians(-170)), 4);
            Assert.Equal(MathHelper.ToRadians(20), CVectorUtility.CalculateAngleDifference(MathHelper.ToRadians(10), MathHelper.ToRadians(350)), 4);

            // The offset (5,0), turned by π/2, becomes (0,5) and is added to (10,10), giving
            // (10,15).
            Vector2 vecTurned = CVectorUtility.CalculateAdjustedPosition(new Vector2(10, 10), MathHelper.PiOver2, new Vector2(5, 0));
            Assert.Equal(10f, vecTurned.X, 4);
            Assert.Equal(15f, vecTurned.Y, 4);
        }

        [Fact]
        public void BoundingCirclesOverlapOnlyWithinTheirRadii()
        {
            // The radii add up to 15: centres 14 apart overlap, and centres 16 apart do not.
            Assert.True(new Vector2(0, 0).BoundingCircle(10, new Vector2(14, 0), 5));
            Assert.False(new Vector2(0, 0).BoundingCircle(10, new Vector2(16, 0), 5));
        }
    }
}

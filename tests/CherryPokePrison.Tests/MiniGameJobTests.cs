/*
 * Plays each of the level's five mini-games through its real screen. Every test starts a fresh
 * level. Open walks the player to a location, enters the trailer and clicks the prop whose
 * conversation opens the mini-game. AssertResult waits until the mini-game closes and the
 * conversation resumes, then checks success and the quest counter. Each game is played once as a
 * win and once as a loss; most losses leave with B. The screens' private state machines are read
 * by reflection through GameFixture.Field, and the tests wait for a given state with Fast or
 * RunUntil before sending input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// The five mini-games, each started by its LOTTERY_GAME in the level and played to its result through its screen.
    /// </summary>
    [Collection("Game")]
    public class MiniGameJobTests
    {
        private readonly GameFixture m_pGameFixture;
        /// <summary>
        /// A freshly started level for each test, so the completed-quest counter starts at zero.
        /// </summary>
        private readonly CLevel m_pCLevel;
        /// <summary>
        /// Set by Open and read by AssertResult, which waits for this trailer screen to be on top
        /// again. It is null until Open runs.
        /// </summary>
        private CTrailerScreen m_pCTrailerScreen;

        public MiniGameJobTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
            m_pCLevel = m_pGameFixture.StartLevel();
        }

        /// <summary>
        /// Goes to the location, clicks the prop whose conversation starts the mini-game, and waits for its screen.
        /// </summary>
        private T Open<T>(Vector2 vecDirection, int iLocationOID, int iPropOID) where T : CGameScreen
        {
            // Travel needs the player free to move, and movement can still be locked just after
            // the level starts.
            m_pGameFixture.RunUntil(() => !m_pCLevel.GetPlayer().IsMovementLocked);
            // The stick direction together with the target location OID is what Travel uses to
            // walk there.
            m_pGameFixture.Travel(vecDirection, iLocationOID);
            m_pCTrailerScreen = m_pGameFixture.EnterTrailer();
            m_pGameFixture.PointAt(m_pCTrailerScreen, iPropOID);
            m_pGameFixture.Send(Buttons.A);
            m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen is T && m_pGameFixture.TopScreen.ScreenState == ScreenState.Active);
            // The level flag confirms that the mini-game itself is open, not only that its screen
            // is on top.
            Assert.True(m_pCLevel.IsMiniGameOpen);
            return (T)m_pGameFixture.TopScreen;
        }

        /// <summary>
        /// Waits for the mini-game to close and the conversation's script to go on: a win counts a quest.
        /// </summary>
        private void AssertResult(bool bWon)
        {
            // Fast runs frames until the mini-game has closed and the trailer screen is back on
            // top.
            m_pGameFixture.Fast(() => !m_pCLevel.IsMiniGameOpen && m_pGameFixture.TopScreen == m_pCTrailerScreen);
            // The conversation goes on from the WaitingForAnswerInput stage, so waiting for it
            // makes sure the result has been applied.
            m_pGameFixture.RunUntil(() => GameFixture.State(m_pCTrailerScreen) == StageStateEnum.WaitingForAnswerInput);
            Assert.Equal(bWon, CModelLocator.GetMiniGame().IsSuccess);
            // On a fresh level a win raises the counter from 0 to exactly 1; a loss leaves it at
            // 0.
            Assert.Equal(bWon ? 1 : 0, m_pCLevel.CompletedQuestCounter);
        }

        /// <summary>
        /// Moves the cursor onto the actor and presses A.
        /// </summary>
        private void Click(CGameScreen pCGameScreen, int iActorOID)
        {
            m_pGameFixture.PointAt(pCGameScreen, iActorOID);
            m_pGameFixture.Send(Buttons.A);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheSafeOpensOnItsCodeAndBLeavesIt(bool bWin)
        {
            // Location 22 is reached with stick (1, 0); prop 21 there opens the safe screen.
            CSafeScreen pCSafeScreen = Open<CSafeScreen>(new Vector2(1, 0), 22, 21);
            // Keys are clicked only once the screen is waiting for input.
            m_pGameFixture.Fast(() => GameFixture.Field<SafeStateEnum>(pCSafeScreen, "m_pSafeStateEnum") == SafeStateEnum.WaitingForInput);

            // A wrong code is refused and cleared.
            foreach (int iKey in new[] { 101, 101, 101, 101, 101, 101 })
            {
                Click(pCSafeScreen, iKey);
            }
            // By the time the sixth key has been sent, the wrong code has already switched the
            // state to BlinkRed.
            Assert.Equal(SafeStateEnum.BlinkRed, GameFixture.Field<SafeStateEnum>(pCSafeScreen, "m_pSafeStateEnum"));
            m_pGameFixture.Fast(() => GameFixture.Field<SafeStateEnum>(pCSafeScreen, "m_pSafeStateEnum") == SafeStateEnum.WaitingForInput);
            // When the blinking ends the typed text has been emptied, so the next attempt starts
            // with no digits.
            Assert.Equal(0, GameFixture.Field<System.Text.StringBuilder>(pCSafeScreen, "m_sbText").Length);

            if (bWin)
            {
                // These six key actors enter the code that opens the safe.
                foreach (int iKey in new[] { 103, 104, 102, 102, 103, 110 })
                {
                    Click(pCSafeScreen, iKey);
                }

                // B while the lights go down on the open safe leaves it open.
                m_pGameFixture.Fast(() => GameFixture.Field<SafeStateEnum>(pCSafeScreen, "m_pSafeStateEnum") == SafeStateEnum.TurnLightsOff);
                m_pGameFixture.Send(Buttons.B);
            }
            else
            {
                // The loss path also checks that Start pauses the mini-game and that A resumes it
                // on the same screen. B then leaves without the code.
                m_pGameFixture.Send(Buttons.Start);
                Assert.IsType<CPauseMenu>(m_pGameFixture.TopScreen);
                m_pGameFixture.Send(Buttons.A);
                m_pGameFixture.RunUntil(() => m_pGameFixture.TopScreen == pCSafeScreen);
                m_pGameFixture.Send(Buttons.B);
            }
            AssertResult(bWin);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheToasterPuzzleIsSolvedBySlidingTheLastTileHomeAndBLeavesIt(bool bWin)
        {
            // The test rewrites the mini-game's own board array in place before the screen opens,
            // so the puzzle starts from the arrangement built here.
            CActor[] aTiles = CModelLocator.GetMiniGame().TileArray;
            CActor pCEmpty = m_pCLevel.FindActor(70);
            CActor pCLast = m_pCLevel.FindActor(69);

            // Put the board one move from solved: all in order but the last tile beside the empty place.
            Vector2[] aPlaces = aTiles.Select(pCTile => pCTile.Position).OrderBy(vecPlace => vecPlace.Y).ThenBy(vecPlace => vecPlace.X).ToArray();
            for (int i = 0; i < 20; i++)
            {
                // Actors 51 to 70 fill the 20 cells in order, so cell i holds actor 51 + i.
                aTiles[i] = m_pCLevel.FindActor(51 + i);
                aTiles[i].Position = aPlaces[i];
            }
            // Swapping the last two cells puts the empty actor 70 in cell 18 and tile 69 in cell
            // 19, so sliding 69 left once solves the board.
            aTiles[18] = pCEmpty;
            aTiles[19] = pCLast;
            pCEmpty.Position = aPlaces[18];
            pCLast.Position = aPlaces[19];
            // IsMoveable confirms the setup: tile 69 borders the empty cell, while tile 51 in the
            // first cell does not.
            Assert.True(CModelLocator.GetMiniGame().IsMoveable(pCLast));
            Assert.False(CModelLocator.GetMiniGame().IsMoveable(m_pCLevel.FindActor(51)));

            CToasterPuzzleScreen pCToasterPuzzleScreen = Open<CToasterPuzzleScreen>(new Vector2(1, 0), 22, 22);
            m_pGameFixture.Fast(() => GameFixture.Field<ToasterPuzzleStateEnum>(pCToasterPuzzleScreen, "m_pToasterPuzzleStateEnum") == ToasterPuzzleStateEnum.WaitingForSelectInput);

            if (bWin)
            {
                // One frame of A selects tile 69 and moves the state to WaitingForMovementInput.
                // Holding left for up to 30 frames then slides the tile into cell 18.
                m_pGameFixture.PointAt(pCToasterPuzzleScreen, 69);
                m_pGameFixture.Stick(new Vector2(-1, 0), 1, Buttons.A);
                Assert.Equal(ToasterPuzzleStateEnum.WaitingForMovementInput, GameFixture.Field<ToasterPuzzleStateEnum>(pCToasterPuzzleScreen, "m_pToasterPuzzleStateEnum"));
                m_pGameFixture.Stick(new Vector2(-1, 0), 30, Buttons.A);
                Assert.Equal(aPlaces[18], pCLast.Position);
            }
            else
            {
                m_pGameFixture.Send(Buttons.B);
            }
            AssertResult(bWin);
            // Whether won or left, closing the screen must dispose its m_pLinearBurn effect.
            Assert.True(GameFixture.Field<Effect>(pCToasterPuzzleScreen, "m_pLinearBurn").IsDisposed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheVendingMachineIsWonByRepeatingItsFlashedSequencesAndBLeavesIt(bool bWin)
        {
            CVendingMachineScreen pCVendingMachineScreen = Open<CVendingMachineScreen>(new Vector2(-1, 0), 23, 32);
            // Reads the screen's private state afresh on each call.
            Func<VendingStateEnum> pState = () => GameFixture.Field<VendingStateEnum>(pCVendingMachineScreen, "m_pVendingStateEnum");

            if (bWin)
            {
                // A wrong button starts the sequences again from the first one.
                m_pGameFixture.Fast(() => pState() == VendingStateEnum.WaitingForInput);
                // The flashed buttons are actors 151 to 155, and the button the player presses for
                // each is its OID plus 5.
                List<int> pCButtonPressList = GameFixture.Field<List<int>>(pCVendingMachineScreen, "m_iButtonPressList");
                // A deliberately wrong press. Example: if the first flash is 153, its own button
                // is 158; the test clicks 156, which belongs to 151. If the first flash is 151,
                // the test clicks 157 instead.
                Click(pCVendingMachineScreen, pCButtonPressList[0] == 151 ? 157 : 156);
                // The wrong press resets the game to level 1, and a new flash sequence is chosen.
                m_pGameFixture.Fast(() => pState() == VendingStateEnum.ChooseFlashSequenceInitialize);
                Assert.Equal(1, GameFixture.Field<int>(pCVendingMachineScreen, "m_iLevel"));

                // Each round waits for input, presses the button for the first flashed entry, and
                // then waits until the press display has finished. This repeats until the victory
                // flash has started.
                while (pState() != VendingStateEnum.VictoryFlashStart && pState() != VendingStateEnum.VictoryFlashProcess)
                {
                    m_pGameFixture.Fast(() => pState() == VendingStateEnum.WaitingForInput || pState() == VendingStateEnum.VictoryFlashStart);
                    if (pState() == VendingStateEnum.WaitingForInput)
                    {
                        Click(pCVendingMachineScreen, pCButtonPressList[0] + 5);
                        m_pGameFixture.Fast(() => pState() != VendingStateEnum.DisplayButtonPressProcess && pState() != VendingStateEnum.DisplayButtonPressInitialize);
                    }
                }
            }
            else
            {
                // A long sequence draws each of the five buttons about as often.
                m_pGameFixture.Fast(() => pState() == VendingStateEnum.WaitingForInput);
                // The loss path sets level 5000 and forces the ChooseFlashSequenceProcess state by
                // reflection. It then calls Update directly so that one update builds the
                // sequence.
                typeof(CVendingMachineScreen).GetField("m_iLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pCVendingMachineScreen, 5000);
                typeof(CVendingMachineScreen).GetField("m_pVendingStateEnum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pCVendingMachineScreen, VendingStateEnum.ChooseFlashSequenceProcess);
                pCVendingMachineScreen.Update(new GameTime(), false, false);
                List<int> pCButtonPressList = GameFixture.Field<List<int>>(pCVendingMachineScreen, "m_iButtonPressList");
                // With about 5000 draws spread over buttons 151 to 155, each button should appear
                // about 1000 times; the 850 to 1150 bounds allow for random spread.
                Assert.All(Enumerable.Range(151, 5), iButton => Assert.InRange(pCButtonPressList.Count(iPress => iPress == iButton), 850, 1150));
                m_pGameFixture.Send(Buttons.B);
            }
            AssertResult(bWin);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheToiletSafeOpensWhenItsDialsShowTheCodeAndBLeavesIt(bool bWin)
        {
            // Location 24 starts locked, so its lock count is cleared before Travel goes there.
            m_pCLevel.FindLocationByOID(24).Locked = 0;
            CToiletSafeScreen pCToiletSafeScreen = Open<CToiletSafeScreen>(new Vector2(0, -1), 24, 41);
            Func<ToiletSafeStateEnum> pState = () => GameFixture.Field<ToiletSafeStateEnum>(pCToiletSafeScreen, "m_pToiletSafeStateEnum");

            if (bWin)
            {
                // Red right three times (108), green left once (324), blue left four times (216): the code 7, 1, 4.
                foreach (int iArrow in new[] { 10512, 10512, 10512, 10513, 10515, 10515, 10515, 10515 })
                {
                    // Each arrow is clicked only once the screen is ready for input again.
                    m_pGameFixture.Fast(() => pState() == ToiletSafeStateEnum.WaitingForInput || pState() == ToiletSafeStateEnum.TurnLightsOff);
                    Click(pCToiletSafeScreen, iArrow);
                }
                Assert.Equal(108, m_pCLevel.FindActor((int)EntitiesEnum.RedDial).Angle);
                m_pGameFixture.Fast(() => pState() == ToiletSafeStateEnum.TurnLightsOff);
                m_pGameFixture.Send(Buttons.B);
            }
            else
            {
                m_pGameFixture.Fast(() => pState() == ToiletSafeStateEnum.WaitingForInput);
                // Arrow 10511 turns the red dial one step the other way: 36 degrees below 0 wraps
                // to 324, which leaves the code wrong.
                Click(pCToiletSafeScreen, 10511);
                m_pGameFixture.Fast(() => pState() == ToiletSafeStateEnum.WaitingForInput);
                Assert.Equal(324, m_pCLevel.FindActor((int)EntitiesEnum.RedDial).Angle);
                m_pGameFixture.Send(Buttons.B);
            }
            AssertResult(bWin);
            // Both outcomes leave the ToiletCellExit actor hidden.
            Assert.False(m_pCLevel.FindActor((int)EntitiesEnum.ToiletCellExit).Visible);
        }

        /// <summary>
        /// Where to aim so that the bullet, which lands after a number of frames, meets the target there.
        /// </summary>
        private static Vector2 Lead(CTarget pCTarget)
        {
            // The target is taken to keep moving by m_vecMovement on every frame.
            Vector2 vecMovement = GameFixture.Field<Vector2>(pCTarget, "m_vecMovement");
            Vector2 vecAim = pCTarget.Position;
            // Each round fires a throwaway bullet at the current aim and counts its frames until
            // it dies. The aim is then shifted by the gap between the target's future position and
            // where the bullet ended. Five rounds let the aim settle when the flight time depends
            // on the aim.
            for (int i = 0; i < 5; i++)
            {
                CBullet pCBullet = new CBullet(vecAim);
                pCBullet.Initialize();
                int iFrames = 0;
                while (!pCBullet.IsDead)
                {
                    pCBullet.Update(new GameTime());
                    iFrames++;
                }
                // The frame count includes the update on which the bullet died, so the target is
                // moved one frame fewer. Example: a bullet that lives 20 updates is matched with
                // the target 19 movements ahead.
                vecAim += pCTarget.Position + vecMovement * (iFrames - 1) - pCBullet.Position;
            }
            return vecAim;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheBeerLifterDrinksTheBeersShotAndIsLostWhenItTipsOrWonByItsShoulderAndTrigger(bool bWin)
        {
            CBeerLifterScreen pCBeerLifterScreen = Open<CBeerLifterScreen>(new Vector2(-1, 0), 23, 31);
            Func<BeerLifterStateEnum> pState = () => GameFixture.Field<BeerLifterStateEnum>(pCBeerLifterScreen, "m_pBeerLifterStateEnum");
            // Holds the screen's own beer list, so the beers' positions and IsDead values stay
            // current between frames.
            List<CTarget> pCTargetList = GameFixture.Field<List<CTarget>>(pCBeerLifterScreen, "m_pCBeerTargetsList");
            CMiniGame pCMiniGame = CModelLocator.GetMiniGame();
            m_pGameFixture.Fast(() => pState() == BeerLifterStateEnum.WaitingForDrinkingBeerInput);

            // Green beers are drunk from the left keg only: the lifter leans until it tips.
            for (int iShots = 0; iShots < 200 && pState() == BeerLifterStateEnum.WaitingForDrinkingBeerInput; iShots++)
            {
                // Only live green beers well inside the screen edges are chosen as targets.
                CTarget pCTarget = pCTargetList.Where(pCBeer => !pCBeer.IsDead && pCBeer.KegColorEmum == KegColorEmum.Green
                    && pCBeer.Position.X > 80 && pCBeer.Position.X < 1200 && pCBeer.Position.Y > 80 && pCBeer.Position.Y < 640).FirstOrDefault();
                if (pCTarget == null)
                {
                    // When no beer qualifies, the test idles 10 frames and looks again; each idle
                    // pass still counts toward the 200-pass limit.
                    m_pGameFixture.Stick(Vector2.Zero, 10);
                    continue;
                }
                for (int i = 0; i < 200; i++)
                {
                    // Steering stops once the cursor is within 3 pixels of the lead point.
                    Vector2 vecDelta = Lead(pCTarget) - GameFixture.Field<Vector2>(pCBeerLifterScreen, "m_vecMousePosition");
                    if (vecDelta.Length() < 3)
                    {
                        break;
                    }
                    // Stick deflection is the gap divided by 12 and clamped to one, with Y negated
                    // for the stick. Example: a gap of (24, -6) gives (2, 0.5), which clamps to
                    // (1, 0.5).
                    m_pGameFixture.Stick(Vector2.Clamp(new Vector2(vecDelta.X, -vecDelta.Y) / 12, -Vector2.One, Vector2.One), 1);
                }
                // Fires with A, then waits 22 frames for the shot to land.
                m_pGameFixture.Stick(Vector2.Zero, 1, Buttons.A);
                m_pGameFixture.Stick(Vector2.Zero, 22);
                if (pCTarget.IsDead)
                {
                    // A hit must have taken the left keg below 58.7 liters. On the win path,
                    // LeftShoulder is pressed after each hit.
                    Assert.True(pCMiniGame.LitersInLeftKeg < 58.7f);
                    if (bWin)
                    {
                        m_pGameFixture.Stick(Vector2.Zero, 1, Buttons.LeftShoulder, 1);
                    }
                }
            }

            // B on the result's banner leaves the result as it is.
            m_pGameFixture.Fast(() => pState() == BeerLifterStateEnum.ValidatingCode);
            m_pGameFixture.Send(Buttons.B);
            AssertResult(bWin);
        }
    }
}

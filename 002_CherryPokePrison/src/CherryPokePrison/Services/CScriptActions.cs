/*
 * Runs scripted game commands one step at a time. Each call works on the first command in a list
 * that is not yet complete. The list overload finds that command and passes it to the
 * single-command overload. That overload's switch changes level, player, actor, conversation,
 * sound and screen state, and marks the command complete when its step is done. Waiting commands
 * stay incomplete and are tried again on the next call, while some commands mark later commands
 * complete to jump ahead in the list. Initialize must supply the screen manager before any command
 * that pushes a screen or reads a font runs, and act titles, the act flag and two timers are kept
 * in fields between calls.
 */
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Scripts;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Text;


namespace VELRALIX.CherryPokePrison.Services
{
    /// <summary>
    /// Holds the state that must survive between update calls, because a waiting command is
    /// revisited once per call rather than blocking. That state is the accumulated timers, the act
    /// title text and the two flags read through the getters.
    /// </summary>
    public class CScriptActions
    {
        #region Private Data Members
        /// <summary>
        /// Set by Initialize and null until then. The cases that add screens, exit to the main menu
        /// or look up the GUI font all read it.
        /// </summary>
        private CScreenManager m_pCScreenManager;

        /// <summary>
        /// Set to true by DISPLAY_ACT and back to false when a WAIT_FOR_TIMER command completes.
        /// Callers read it through GetDisplayAct.
        /// </summary>
        private bool m_bDisplayAct;
        /// <summary>
        /// Starts true and is set to false by the list Update once every command has stayed
        /// complete for more than 300 milliseconds of game time.
        /// </summary>
        private bool m_bExecuteCommands = true;

        /// <summary>
        /// Both builders are created once and refilled in place by DISPLAY_ACT. A caller that keeps
        /// the reference returned by GetActTitle or GetActSubTitle therefore sees later titles
        /// without asking again.
        /// </summary>
        private StringBuilder m_sbActTitle = new StringBuilder();
        private StringBuilder m_sbActSubTitle = new StringBuilder();

        /// <summary>
        /// Game time accumulated across calls while a WAIT_FOR_TIMER command waits. Only one value
        /// is kept, so it is reset to zero when that command completes and the next timer starts
        /// from nothing.
        /// </summary>
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Game time accumulated by the list Update while every command is complete, compared
        /// against 300 milliseconds before the list is reset.
        /// </summary>
        private TimeSpan m_tsCommandDelay = TimeSpan.Zero;
        #endregion


        #region Constructor
        /// <summary>
        /// Leaves the screen manager null; Initialize must run before commands that use it.
        /// </summary>
        public CScriptActions() { }
        #endregion


        #region Public Methods
        /// <summary>
        /// Must be called before LOTTERY_GAME, DIALOGUE_BOX, CREDITS or LOAD_TRAILER runs, since
        /// each of those reads the screen manager.
        /// </summary>
        public void Initialize(CScreenManager pCScreenManager)
        {
            m_pCScreenManager = pCScreenManager;
        }

        /// <summary>
        /// Returns the builder itself rather than a copy of its text, so its contents change when
        /// DISPLAY_ACT runs again.
        /// </summary>
        public StringBuilder GetActTitle() { return m_sbActTitle; }
        public StringBuilder GetActSubTitle() { return m_sbActSubTitle; }
        public bool GetDisplayAct() { return m_bDisplayAct; }
        public bool GetExecuteCommands() { return m_bExecuteCommands; }


        /// Command Object Singular
        public void Update(GameTime pGameTime, CCommand pCCommand, List<CCommand> pCCommandList, CTrailerScreen pCTrailerScreen)
        {
            // Runs one step of pCCommand. Instant commands apply their change and complete in the
            // same call. Waiting commands (the AWAIT and WAIT_FOR families, the fades,
            // ROTATE_ACTOR) complete only when their condition holds; otherwise they return and
            // the same command comes back next call. pCCommandList is the whole script and is used
            // only by commands that mark others complete. pCTrailerScreen may be null: some cases
            // then skip their trailer call and others throw.
            CLocation cLocation = null;
            CStage cStage = null;
            CActor cActor = null;
            CConversation cConversation = null;
            // The level, player and hamster ball are fetched before the null check on the command,
            // so the model locator must already hold a level with a player even when no command is
            // passed.
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            CHamsterBall pCHamsterBall = pCPlayer.HamsterBall;
            string[] values = null;
            bool bFound;
            int iCounter;
            // Scratch vectors shared by the big head, hamster ball, rotation and position cases;
            // each case overwrites the parts it reads.
            Vector2 vOriginalPos = Vector2.Zero;
            Vector2 vGoalToVector = Vector2.Zero;

            // A null command does nothing at all.
            if (pCCommand != null)
            {
                // values stays null when Param1 is null or empty, so any case that indexes values
                // needs a non-empty Param1. Otherwise Param1 is split on commas: "5,2,true"
                // becomes three strings. Cases that read Param1 or Param2 directly ignore values.
                if (pCCommand.Param1 != null && pCCommand.Param1.Length > 0)
                {
                    // NOTE: This is a special case for ActionType.DIALOGUE_BOX to handle appended inner commas
                    if (pCCommand.Action != ActionType.DIALOGUE_BOX)
                        values = pCCommand.Param1.Split(',');
                    else
                    {
                        // Dialogue text is kept whole as one element so that commas inside a
                        // sentence are not taken as separators between parameters.
                        values = new string[1];
                        values[0] = pCCommand.Param1;
                    }
                }

                // Any action without a case here reaches default and throws, so a new ActionType
                // value also needs a case in this switch.
                switch (pCCommand.Action)
                {
                    #region STATIC SET
                    case ActionType.STATIC_ON:
                        {
                            pCLevel.IsStaticVisible = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region STATIC OFF
                    case ActionType.STATIC_OFF:
                        {
                            pCLevel.IsStaticVisible = false;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region ENABLE WHITE LIGHT
                    case ActionType.ENABLE_WHITE_LIGHT:
                        {
                            // Param1 must read "true" or "false" in any letter case; other text
                            // makes bool.Parse throw and the command stays incomplete.
                            pCLevel.EnableWhiteLight = bool.Parse(pCCommand.Param1);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CHANGE LOCATION DESTINATION
                    case ActionType.CHANGE_LOCATION_DESTINATION:
                        {
                            // Only sets where the player is headed. AWAIT_EXIT_DESTINATION is the
                            // command that waits for the player to arrive.
                            CLocation pCLocation = pCLevel.FindLocationByOID(Int32.Parse(values[0]));
                            pCLevel.GetPlayer().SetPlayersDestination(pCLocation);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region AWAIT EXIT DESTINATION
                    case ActionType.AWAIT_EXIT_DESTINATION:
                        {
                            // Stays incomplete, and is retried on every call, until the player
                            // reports being at its destination.
                            if (pCLevel.GetPlayer().IsAtDestination())
                                pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region LOTTERY GAME
                    case ActionType.LOTTERY_GAME:
                        {
                            // values holds the mini-game name, a location OID and a 1-based stage
                            // number; for "OpenSafe,12,2" the stage is StageList[1] of location
                            // 12. Each branch resets the shared mini-game model before pushing its
                            // screen. That same model is later read through IsSuccess by
                            // ON_MINIGAME_LOST and CONVERSATION_OVERRIDE_WIN. Each branch then
                            // raises IsMiniGameOpen, which AWAIT_CLOSED_MINI_GAME waits to see
                            // lowered.
                            if (values[0] == "OpenSafe")
                            {
                                CLocation cMiniGameLocation = pCLevel.FindLocationByOID(Int32.Parse(values[1]));
                                // Subtracting one turns the script's 1-based stage number into a
                                // list index. A stage number of 0 gives index -1, which List
                                // indexing rejects with an exception.
                                cStage = cMiniGameLocation.StageList[Int32.Parse(values[2]) - 1];
                                CModelLocator.GetMiniGame().Reset();
                                m_pCScreenManager.AddScreen(new CSafeScreen(cStage, CModelLocator.GetMiniGame()));
                                pCLevel.IsMiniGameOpen = true;
                                pCCommand.SetComplete(true);
                            }
                            else if (values[0] == "ToasterPuzzle")
                            {
                                CLocation cMiniGameLocation = pCLevel.FindLocationByOID(Int32.Parse(values[1]));
                                cStage = cMiniGameLocation.StageList[Int32.Parse(values[2]) - 1];
                                CModelLocator.GetMiniGame().Reset();
                                m_pCScreenManager.AddScreen(new CToasterPuzzleScreen(cStage, CModelLocator.GetMiniGame()));
                                pCLevel.IsMiniGameOpen = true;
                                pCCommand.SetComplete(true);
                            }
                            else if (values[0] == "BeerLifter")
                            {
                                CLocation cMiniGameLocation = pCLevel.FindLocationByOID(Int32.Parse(values[1]));
                                cStage = cMiniGameLocation.StageList[Int32.Parse(values[2]) - 1];
                                CModelLocator.GetMiniGame().Reset();
                                m_pCScreenManager.AddScreen(new CBeerLifterScreen(cStage, CModelLocator.GetMiniGame()));
                                pCLevel.IsMiniGameOpen = true;
                                pCCommand.SetComplete(true);
                            }
                            else if (values[0] == "VendingMachine")
                            {
                                CLocation cMiniGameLocation = pCLevel.FindLocationByOID(Int32.Parse(values[1]));
                                cStage = cMiniGameLocation.StageList[Int32.Parse(values[2]) - 1];
                                CModelLocator.GetMiniGame().Reset();
                                m_pCScreenManager.AddScreen(new CVendingMachineScreen(cStage, CModelLocator.GetMiniGame()));
                                pCLevel.IsMiniGameOpen = true;
                                pCCommand.SetComplete(true);
                            }
                            else if (values[0] == "ToiletSafe")
                            {
                                CLocation cMiniGameLocation = pCLevel.FindLocationByOID(Int32.Parse(values[1]));
                                cStage = cMiniGameLocation.StageList[Int32.Parse(values[2]) - 1];
                                CModelLocator.GetMiniGame().Reset();
                                m_pCScreenManager.AddScreen(new CToiletSafeScreen(cStage, CModelLocator.GetMiniGame()));
                                pCLevel.IsMiniGameOpen = true;
                                pCCommand.SetComplete(true);
                            }
                            else
                            {
                                // Names are compared exactly and case-sensitively; any other name
                                // stops the script with an exception.
                                throw new System.Exception("Error: Unknown Mini-Game");
                            }
                        } break;
                    #endregion

                    #region DIALOGUE BOX
                    case ActionType.DIALOGUE_BOX:
                        {
                            // The font is obtained through the screen manager's Game, so
                            // Initialize must have run first.
                            SpriteFont pCSpriteFont = CFontFactory.GetInstance().GetGuiFont(m_pCScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

                            // CFormatText.AddLineBreaks receives the font, the whole unsplit text
                            // and 930. Its result replaces the level's map message, which
                            // END_DIALOGUE_BOX later clears.
                            pCLevel.SetMapMessage(CFormatText.AddLineBreaks(pCSpriteFont, values[0], 930));
                            pCCommand.SetComplete(true);
                        } break;

                    case ActionType.END_DIALOGUE_BOX:
                        {
                            pCLevel.ClearMapMessage();
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region AWAIT CLOSED MINI GAME
                    case ActionType.AWAIT_CLOSED_MINI_GAME:
                        {
                            // Completes only once something else has lowered IsMiniGameOpen after
                            // LOTTERY_GAME raised it; until then the script waits on this command.
                            if (pCLevel.IsMiniGameOpen == false)
                                pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region ADD TO ITEM LIST
                    case ActionType.ADD_TO_ITEM_LIST:
                        {
                            // The item is built up front but added only when the actor exists and
                            // the duplicate rule allows it.
                            CItem cItem = new CItem();
                            bool bDuplicateItemFound = false;

                            cActor = pCLevel.FindActor(Int32.Parse(values[0]));

                            if (cActor != null)
                            {
                                // A second value of true adds the actor even if it is already
                                // listed. Without a second value, or with false, an existing entry
                                // for the same Actor means nothing is added. Both paths complete
                                // the command, so a skipped duplicate is not an error. For
                                // "7,true" actor 7 is added again; for "7" it ends up listed once.
                                if (values.Length > 1 && Boolean.Parse(values[1]))
                                {
                                    cItem.Actor = cActor;
                                    pCLevel.ItemList.Add(cItem);
                                }
                                else
                                {
                                    foreach (CItem item in pCLevel.ItemList)
                                    {
                                        if (item.Actor == cActor)
                                        {
                                            bDuplicateItemFound = true;
                                            break;
                                        }
                                    }

                                    if (!bDuplicateItemFound)
                                    {
                                        cItem.Actor = cActor;
                                        pCLevel.ItemList.Add(cItem);
                                    }
                                }

                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new System.Exception("Error: Actor NOT found!");
                        } break;
                    #endregion

                    #region REMOVE FROM ITEM LIST
                    case ActionType.REMOVE_FROM_ITEM_LIST:
                        {
                            bool bFoundInList = false;

                            cActor = pCLevel.FindActor(Int32.Parse(values[0]));

                            if (cActor != null)
                            {
                                // Only the first item whose Actor matches is removed. The break
                                // right after Remove leaves the foreach before it steps on a list
                                // it has just changed, which List enumeration rejects with an
                                // exception.
                                foreach (CItem item in pCLevel.ItemList)
                                {
                                    if (item.Actor == cActor)
                                    {
                                        bFoundInList = true;
                                        pCLevel.ItemList.Remove(item);
                                        pCCommand.SetComplete(true);
                                        break;
                                    }
                                }

                                // An actor that exists but is not in the item list is treated as a
                                // script error, and the command is not completed.
                                if (!bFoundInList)
                                {
                                    throw new System.Exception("Error: Unable to Find Item");
                                }
                            }
                            else
                                throw new System.Exception("Error: Actor NOT found!");
                        } break;
                    #endregion

                    #region UNLOCK CONVERSATIONS
                    case ActionType.UNLOCK_CONVERSATIONS:
                        {
                            // Param1 and Param2 bound an inclusive OID range and are read straight
                            // from the command, not from values. With 10 and 12, conversations 10,
                            // 11 and 12 are visited, and each Param is parsed again for every
                            // conversation.
                            foreach (CConversation conversation in pCLevel.ConversationList)
                            {
                                // NOTE: Inclusive Between
                                if (conversation.OID >= Int32.Parse(pCCommand.Param1) && conversation.OID <= Int32.Parse(pCCommand.Param2))
                                {
                                    // Conversations flagged ExcludeWordCount are skipped by this
                                    // unlock, but not by LOCK_CONVERSATIONS below.
                                    if (conversation.ExcludeWordCount == false)
                                    {
                                        conversation.Unlock();
                                    }
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region LOCK CONVERSATIONS
                    case ActionType.LOCK_CONVERSATIONS:
                        {
                            foreach (CConversation conversation in pCLevel.ConversationList)
                            {
                                // NOTE: Inclusive Between
                                if (conversation.OID >= Int32.Parse(pCCommand.Param1) && conversation.OID <= Int32.Parse(pCCommand.Param2))
                                {
                                    // Every conversation in the range goes through SetLock(1),
                                    // whatever its ExcludeWordCount flag.
                                    conversation.SetLock(1);
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region HIDE ALL ACTORS
                    case ActionType.HIDE_ALL_ACTORS:
                        {
                            // Walks every actor of every stage of every location and turns off
                            // both Visible and Enabled. Nothing is searched for, so no OID can be
                            // missing.
                            foreach (CLocation location in pCLevel.LocationList)
                            {
                                foreach (CStage stage in location.StageList)
                                {
                                    foreach (CActor actor in stage.ActorList)
                                    {
                                        actor.Visible = false;
                                        actor.Enabled = false;
                                    }
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET ACTOR VISIBILITY
                    case ActionType.SET_ACTOR_VISIBILITY:
                        {
                            foreach (CLocation location in pCLevel.LocationList)
                            {
                                foreach (CStage stage in location.StageList)
                                {
                                    foreach (CActor actor in stage.ActorList)
                                    {
                                        // The break only leaves the actor loop of the current
                                        // stage, so the search goes on through the remaining
                                        // stages and locations. An OID present in several stages
                                        // is changed in each of them, and an OID that matches
                                        // nothing is not reported; the command still completes.
                                        if (actor.OID == Int32.Parse(pCCommand.Param1))
                                        {
                                            actor.Visible = Boolean.Parse(pCCommand.Param2);
                                            break;
                                        }
                                    }
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                 #region SHOW ACTOR
                    case ActionType.SHOW_ACTOR:
                        {
                            // values lists actor OIDs: "3,8" shows actors 3 and 8. For each OID
                            // the nested loops stop at the first match anywhere in the level,
                            // using bFound to break out of the stage and location loops as well.
                            // An OID with no match throws after the earlier OIDs have already been
                            // shown, and the command stays incomplete.
                            for (int i = 0; i < values.Length; i++)
                            {
                                bFound = false;

                                foreach (CLocation location in pCLevel.LocationList)
                                {
                                    foreach (CStage stage in location.StageList)
                                    {
                                        foreach (CActor actor in stage.ActorList)
                                        {
                                            if (actor.OID == Int32.Parse(values[i]))
                                            {
                                                actor.Visible = true;
                                                bFound = true;
                                                break;
                                            }
                                        }

                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                                if (!bFound)
                                {
                                    throw new System.Exception("Error: Unable to find Actor = " + values[i]);
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                     #region HIDE ACTOR
                    case ActionType.HIDE_ACTOR:
                        {
                            // Same search as SHOW_ACTOR, but clears Visible. A missing OID throws
                            // after the earlier ones have been hidden.
                            for (int i = 0; i < values.Length; i++)
                            {
                                bFound = false;

                                foreach (CLocation location in pCLevel.LocationList)
                                {
                                    foreach (CStage stage in location.StageList)
                                    {
                                        foreach (CActor actor in stage.ActorList)
                                        {
                                            if (actor.OID == Int32.Parse(values[i]))
                                            {
                                                actor.Visible = false;
                                                bFound = true;
                                                break;
                                            }
                                        }

                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                                if (!bFound)
                                {
                                    throw new System.Exception("Error: Unable to find Actor = " + values[i]);
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region ENABLE ACTOR
                    case ActionType.ENABLE_ACTOR:
                        {
                            // Same search as SHOW_ACTOR, but sets Enabled and leaves Visible as it
                            // is.
                            for (int i = 0; i < values.Length; i++)
                            {
                                bFound = false;

                                foreach (CLocation location in pCLevel.LocationList)
                                {
                                    foreach (CStage stage in location.StageList)
                                    {
                                        foreach (CActor actor in stage.ActorList)
                                        {
                                            if (actor.OID == Int32.Parse(values[i]))
                                            {
                                                actor.Enabled = true;
                                                bFound = true;
                                                break;
                                            }
                                        }

                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                                if (!bFound)
                                {
                                    throw new System.Exception("Error: Unable to find Actor = " + values[i]);
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                     #region DISABLE ACTOR
                    case ActionType.DISABLE_ACTOR:
                        {
                            // Same search again, clearing Enabled only. A missing OID throws after
                            // the earlier ones have been disabled.
                            for (int i = 0; i < values.Length; i++)
                            {
                                bFound = false;

                                foreach (CLocation location in pCLevel.LocationList)
                                {
                                    foreach (CStage stage in location.StageList)
                                    {
                                        foreach (CActor actor in stage.ActorList)
                                        {
                                            if (actor.OID == Int32.Parse(values[i]))
                                            {
                                                actor.Enabled = false;
                                                bFound = true;
                                                break;
                                            }
                                        }

                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                                if (!bFound)
                                {
                                    throw new System.Exception("Error: Unable to find Actor = " + values[i]);
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET BIG HEAD X
                    case ActionType.SET_BIG_HEAD_X:
                        {
                            // Param1 is a 1-based position in the big head list, not an OID. With
                            // Param1 "2", the second entry gets the X from Param2 and the others
                            // are untouched. The loop does not stop at the match, and an index
                            // past the end changes nothing but the command still completes.
                            iCounter = 1;

                            foreach (CBigHead bigHead in pCLevel.GetBigHeadList())
                            {
                                if (iCounter == Int32.Parse(pCCommand.Param1))
                                {
                                    vOriginalPos = Vector2.Zero;
                                    // Position is copied into a local, changed and assigned back.
                                    // Vector2 is a struct, so a field of the value returned by a
                                    // property cannot be set directly; the whole vector has to be
                                    // written.
                                    vOriginalPos = bigHead.Position;
                                    vOriginalPos.X = Int32.Parse(pCCommand.Param2);
                                    bigHead.Position = vOriginalPos;
                                }

                                iCounter++;
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET BIG HEAD Y
                    case ActionType.SET_BIG_HEAD_Y:
                        {
                            iCounter = 1;

                            foreach (CBigHead bigHead in pCLevel.GetBigHeadList())
                            {
                                if (iCounter == Int32.Parse(pCCommand.Param1))
                                {
                                    vOriginalPos = Vector2.Zero;
                                    vOriginalPos = bigHead.Position;
                                    // Same copy, change and write-back as SET_BIG_HEAD_X, applied
                                    // to Y only.
                                    vOriginalPos.Y = Int32.Parse(pCCommand.Param2);
                                    bigHead.Position = vOriginalPos;
                                }

                                iCounter++;
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET BIG HEAD VISIBILITY
                    case ActionType.SET_BIG_HEAD_VISIBILITY:
                        {
                            iCounter = 1;

                            foreach (CBigHead bigHead in pCLevel.GetBigHeadList())
                            {
                                // Uses the same 1-based counter as the position cases; Param2 must
                                // parse as a boolean.
                                if (iCounter == Int32.Parse(pCCommand.Param1))
                                {
                                    bigHead.Visible = Boolean.Parse(pCCommand.Param2);
                                }

                                iCounter++;
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET ACTOR ENABLED
                    case ActionType.SET_ACTOR_ENABLED:
                        {
                            foreach (CLocation location in pCLevel.LocationList)
                            {
                                foreach (CStage stage in location.StageList)
                                {
                                    foreach (CActor actor in stage.ActorList)
                                    {
                                        // Same stage-by-stage search as SET_ACTOR_VISIBILITY: the
                                        // first actor with the OID in each stage is changed, and
                                        // no match is not an error.
                                        if (actor.OID == Int32.Parse(pCCommand.Param1))
                                        {
                                            actor.Enabled = Boolean.Parse(pCCommand.Param2);
                                            break;
                                        }
                                    }
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET SHEEP ENABLED
                    case ActionType.SET_SHEEP_ENABLED:
                        {
                            pCPlayer.EnableSheep = Boolean.Parse(pCCommand.Param1);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET HAMSTER BALL X
                    case ActionType.SET_HAMSTER_BALL_X:
                        {
                            vOriginalPos = Vector2.Zero;
                            // The ball's Y is kept and only X comes from Param1. Param1 is parsed
                            // as an integer, so "120.5" throws.
                            vOriginalPos = pCHamsterBall.Position;
                            vOriginalPos.X = Int32.Parse(pCCommand.Param1);
                            pCHamsterBall.Position = vOriginalPos;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET HAMSTER BALL Y
                    case ActionType.SET_HAMSTER_BALL_Y:
                        {
                            vOriginalPos = Vector2.Zero;
                            vOriginalPos = pCHamsterBall.Position;
                            vOriginalPos.Y = Int32.Parse(pCCommand.Param1);
                            pCHamsterBall.Position = vOriginalPos;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET HAMSTER BALL VISIBILITY
                    case ActionType.SET_HAMSTER_BALL_VISIBILITY:
                        {
                            pCHamsterBall.Visible = Boolean.Parse(pCCommand.Param1);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET GAME OVER
                    case ActionType.GAME_OVER:
                        {
                            pCPlayer.TrailIsOver = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CREDITS
                    case ActionType.CREDITS:
                        {
                            // ExitToMainMenu is called before AddScreen. Swapping the two calls
                            // would run the exit after the credits screen has already been added.
                            m_pCScreenManager.ExitToMainMenu();
                            m_pCScreenManager.AddScreen(new CCreditsScreen());

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CHANGE LOCATION
                    case ActionType.CHANGE_LOCATION:
                        {
                            // Param1 is a location OID. The player and the sheep are both moved to
                            // it, and the trailer screen is told only when one was passed in.
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));

                            pCLevel.GetPlayer().Location = cLocation;
                            pCLevel.GetPlayer().SheepLocation = cLocation;

                            if (pCTrailerScreen != null)
                            {
                                pCTrailerScreen.ChangeLocation(cLocation);

                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CHANGE STAGE
                    case ActionType.CHANGE_STAGE:
                        {
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                            // Param2 is stored directly as ActiveStage, whereas LOTTERY_GAME and
                            // SET_LOCATION_EXIT_LOCKED subtract one from their stage number to
                            // index StageList.
                            cLocation.ActiveStage = Int32.Parse(pCCommand.Param2);

                            if (pCTrailerScreen != null)
                            {
                                pCTrailerScreen.ChangeStage(cLocation);
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region UNLOCK CONVERSATION
                    case ActionType.UNLOCK_CONVERSATION:
                        {
                            // The conversation is looked up by Param1 twice, once for the check
                            // and once for the unlock. A conversation with ExcludeWordCount set
                            // throws here instead of being unlocked.
                            if (pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).ExcludeWordCount == false)
                            {
                                pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).Unlock();
                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new System.Exception("Error: Unable to find Conversation = " + pCCommand.Param1);
                        } break;
                    #endregion

                    #region LOCK CONVERSATION
                    case ActionType.LOCK_CONVERSATION:
                        {
                            // Same rule as UNLOCK_CONVERSATION, but calls Lock: an
                            // ExcludeWordCount conversation throws.
                            if (pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).ExcludeWordCount == false)
                            {
                                pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).Lock();
                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new System.Exception("Error: Unable to find Conversation = " + pCCommand.Param1);
                        } break;
                    #endregion

                    #region LOCK SET OF CONVERSATIONS
                    case ActionType.LOCK_SET_OF_CONVERSATIONS:
                        {
                            // values lists conversation OIDs such as "4,9", each looked up and
                            // locked in order. A null lookup or an ExcludeWordCount conversation
                            // throws, leaving the earlier ones locked and this command incomplete.
                            if (values.Length > 0)
                            {
                                for (int i = 0; i < values.Length; i++)
                                {
                                    cConversation = pCLevel.GetConversation(Int32.Parse(values[i]));

                                    if (cConversation != null && cConversation.ExcludeWordCount == false)
                                    {
                                        cConversation.Lock();
                                    }
                                    else
                                        throw new System.Exception("Error: Unable to find Conversation = " + values[i]);
                                }

                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new System.Exception("Error: No Params provided!");
                        } break;
                    #endregion

                    #region UNLOCK SET OF CONVERSATIONS
                    case ActionType.UNLOCK_SET_OF_CONVERSATIONS:
                        {
                            // Unlock counterpart of LOCK_SET_OF_CONVERSATIONS, with the same
                            // lookup order and the same reasons to throw.
                            if (values.Length > 0)
                            {
                                for (int i = 0; i < values.Length; i++)
                                {
                                    cConversation = pCLevel.GetConversation(Int32.Parse(values[i]));

                                    if (cConversation != null && cConversation.ExcludeWordCount == false)
                                    {
                                        cConversation.Unlock();
                                    }
                                    else
                                        throw new System.Exception("Error: Unable to find Conversation = " + values[i]);
                                }

                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new System.Exception("Error: No Params provided!");
                        } break;
                    #endregion

                    #region SET END OF DAY TO TRUE
                    case ActionType.END_OF_DAY:
                        {
                            // Raises IsEndOfDay for a later WAIT_FOR_END_OF_DAY to consume, and
                            // locks the player's movement at the same moment;
                            // PLAYERS_MOVEMENT_NORMAL releases the lock.
                            pCLevel.IsEndOfDay = true;
                            pCLevel.GetPlayer().IsMovementLocked = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region LOSE ON MINI GAME
                    case ActionType.ON_MINIGAME_LOST:
                        {
                            // When the mini-game did not succeed, incomplete commands are marked
                            // complete from the start of the list up to and including the first
                            // incomplete ON_MINIGAME_WON. Since earlier commands are already
                            // complete, this covers this command and everything after it up to
                            // that marker. For LOST, A, B, WON, C, commands A and B never run and
                            // the list resumes at C. On success only this command completes, so A
                            // and B run next.
                            if(!CModelLocator.GetMiniGame().IsSuccess)
                            {
                                foreach(CCommand cmd in pCCommandList)
                                {
                                    cmd.IsComplete();
                                }

                                foreach (CCommand cmd in pCCommandList)
                                {
                                    if(!cmd.IsComplete())
                                    {
                                        // The walk stops once it has completed the marker. With no
                                        // incomplete ON_MINIGAME_WON in the list, every command
                                        // ends up complete and the list Update moves into its
                                        // end-of-list delay.
                                        if(cmd.Action == ActionType.ON_MINIGAME_WON)
                                        {
                                            cmd.SetComplete(true);
                                            break;
                                        }
                                        else
                                        {
                                            cmd.SetComplete(true);
                                        }
                                    }
                                }

                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region WIN ON MINI GAME
                    // Serves only as the marker that ON_MINIGAME_LOST skips to; reaching it
                    // normally just completes it.
                    case ActionType.ON_MINIGAME_WON:
                        {
                            // Do nothing at the moment.

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region EXECUTE SCRIPT AND WAIT
                    case ActionType.EXECUTE_SCRIPT_AND_WAIT:
                        {
                            // When Param2 is true, commands are marked complete from the start of
                            // the list up to and including the first EXECUTE_SCRIPT_WAIT_NO_DELAY
                            // whose Param1 equals this command's Param1, so the script jumps past
                            // that marker. With Param2 false, only this command completes. If no
                            // marker matches, the whole list ends up complete.
                            if (bool.Parse(pCCommand.Param2))
                            {
                                foreach (CCommand command in pCCommandList)
                                {
                                    // The Param1 strings are compared with ==, which for strings
                                    // compares their text and is case-sensitive.
                                    if (command.Action == ActionType.EXECUTE_SCRIPT_WAIT_NO_DELAY &&
                                        command.Param1 == pCCommand.Param1)
                                    {
                                        command.SetComplete(true);
                                        break;
                                    }
                                    else
                                    {
                                        command.SetComplete(true);
                                    }
                                }
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region EXECUTE SCRIPT AND WAIT NO DELAY
                    case ActionType.EXECUTE_SCRIPT_WAIT_NO_DELAY:
                        {
                            // Has no effect of its own; it is the target that
                            // EXECUTE_SCRIPT_AND_WAIT jumps to.
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region TRAILER LIGHT FADE IN
                    case ActionType.TRAILER_LIGHT_FADE_IN:
                        {
                            // Fades need the trailer screen that owns the lights alpha; without
                            // one the command throws.
                            if (pCTrailerScreen != null)
                            {
                                // Each call adds 1000 / (Param1 * 60) to the alpha. With Param1
                                // 2000 that is 1/120 per call, so going from 0 to 1 takes 120
                                // calls, which is 2000 milliseconds at 60 calls a second. The
                                // alpha is clamped to 1 on arrival and the command then completes;
                                // a Param1 of zero or below sets it to 1 at once.
                                float alpha = pCTrailerScreen.GetLightsAlpha();

                                if (float.Parse(pCCommand.Param1) > 0)
                                {
                                    alpha+=(1000 / (float.Parse(pCCommand.Param1) * 60));

                                    if (alpha >= 1)
                                    {
                                        alpha = 1;
                                        pCCommand.SetComplete(true);
                                    }
                                }
                                else
                                {
                                    alpha = 1;
                                    pCCommand.SetComplete(true);
                                }

                                // The alpha is written back on every call, including unfinished
                                // steps, so the fade shows while the command is still waiting.
                                pCTrailerScreen.SetLightsAlpha(alpha);
                            }
                            else
                                throw new System.Exception("Error: Command NOT Defined for Trailer Park Screen");
                        } break;
                    #endregion

                    #region TRAILER LIGHT FADE OUT
                    case ActionType.TRAILER_LIGHT_FADE_OUT:
                        {
                            if (pCTrailerScreen != null)
                            {
                                // Mirror of the fade in: each call subtracts 1000 / (Param1 * 60)
                                // and clamps at 0 on arrival. A Param1 of exactly zero sets the
                                // alpha to 0 at once.
                                float alpha = pCTrailerScreen.GetLightsAlpha();

                                if (float.Parse(pCCommand.Param1) != 0)
                                {
                                    alpha -= (1000/(float.Parse(pCCommand.Param1)*60));

                                    if (alpha <= 0)
                                    {
                                        alpha = 0;
                                        pCCommand.SetComplete(true);
                                    }
                                }
                                else
                                {
                                    alpha = 0;
                                    pCCommand.SetComplete(true);
                                }

                                pCTrailerScreen.SetLightsAlpha(alpha);
                            }
                            else
                                throw new System.Exception("Error: Command NOT Defined for Trailer Park Screen");
                        } break;
                    #endregion

                    #region INCREMENT QUEST COUNTER
                    case ActionType.INCREMENT_QUEST_COUNTER:
                        {
                            // The Alert sound plays once per command, just before the counter goes
                            // up by one.
                            CAudioRenderer.PlaySound("Alert");

                            pCLevel.CompletedQuestCounter += 1;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region RESET QUEST COUNTER
                    case ActionType.RESET_QUEST_COUNTER:
                        {
                            pCLevel.CompletedQuestCounter = 0;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region WAIT FOR QUEST COUNTER
                    case ActionType.WAIT_FOR_QUEST_COUNTER:
                        {
                            // values[0] is the target count. With "3" the command waits until
                            // CompletedQuestCounter is at least 3; a higher count passes too.
                            if (pCLevel.CompletedQuestCounter >= Int32.Parse(values[0]))
                                pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region WAIT FOR END OF DAY EVENT
                    case ActionType.WAIT_FOR_END_OF_DAY:
                        {
                            // The flag is cleared as it is consumed, so each END_OF_DAY satisfies
                            // one wait, and a second wait needs a new END_OF_DAY.
                            if (pCLevel.IsEndOfDay)
                            {
                                pCLevel.IsEndOfDay = false;
                                pCCommand.SetComplete(true);
                            }
                        } break;
                    #endregion

                    #region WAIT FOR EOD AND SKIP TO THIS
                    case ActionType.WAIT_FOR_EOD_AND_SKIP_TO_THIS:
                        {
                            // Param1 counts WAIT_FOR_END_OF_DAY commands from the start of the
                            // list, and every command up to and including the Param1-th such wait
                            // is marked complete. With Param1 2, the first wait drops the count to
                            // 1 and is completed by the general line below; the second drops it to
                            // 0 and is completed before the break. A Param1 of 0 or less stops at
                            // the first wait.
                            int numberToSkip = Int32.Parse(pCCommand.Param1);

                            foreach (CCommand cmd in pCCommandList)
                            {
                                if (cmd.Action == ActionType.WAIT_FOR_END_OF_DAY)
                                {
                                    numberToSkip--;

                                    if (numberToSkip <= 0)
                                    {
                                        cmd.SetComplete(true);
                                        break;
                                    }
                                }

                                cmd.SetComplete(true);
                            }

                            // Reached whether or not enough waits were found; with too few, every
                            // command in the list is already complete.
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region PLAY SOUND
                    case ActionType.PLAY_SOUND:
                        {
                            // There are three forms. The name EngineInLoop plays looped with 0.5
                            // as the third argument. Three values "name,percent,loop", such as
                            // "Alert,80,true", play looped with 0.8. Otherwise Param1 is the name
                            // and Param2 a percent played once, so Param2 "50" gives 0.5.
                            // EngineInLoop is tested first and ignores any other parameters.
                            if (pCCommand.Param1 == "EngineInLoop")
                                CAudioRenderer.PlaySoundInstance(pCCommand.Param1, true, .5f);
                            else if (values.Length == 3)
                                CAudioRenderer.PlaySoundInstance(values[0], Boolean.Parse(values[2]), (Int32.Parse(values[1]) * .01f));
                            else
                                CAudioRenderer.PlaySoundInstance(pCCommand.Param1, false, (Int32.Parse(pCCommand.Param2) * .01f));

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region STOP SOUND
                    case ActionType.STOP_SOUND:
                        {
                            // Stops the sound named by Param1; WAIT_FOR_SOUND_FINISHED polls a
                            // name in the same way.
                            CAudioRenderer.StopSound(pCCommand.Param1);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region END GAME EXPLOSION
                    case ActionType.END_GAME_EXPLOSION:
                        {
                            pCLevel.EnableExplosion = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region WAIT FOR SOUND FINISHED
                    case ActionType.WAIT_FOR_SOUND_FINISHED:
                        {
                            // Asks the audio renderer on every call and completes once the sound
                            // named by Param1 is no longer playing.
                            if (!CAudioRenderer.IsSoundPlaying(pCCommand.Param1))
                                pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region WAIT FOR TIMER
                    case ActionType.WAIT_FOR_TIMER:
                        {
                            // Elapsed game time is added on each call, so the wait follows game
                            // time rather than a count of calls. Param1 is in milliseconds and
                            // must be exceeded, not just reached: with "500" the command completes
                            // on the first call where the total passes 500 ms.
                            m_tsWaitForTimerDelay += pGameTime.ElapsedGameTime;

                            if (m_tsWaitForTimerDelay > TimeSpan.FromMilliseconds(Double.Parse(pCCommand.Param1)))
                            {
                                m_tsWaitForTimerDelay = TimeSpan.Zero;
                                // Completing a timer also lowers the act flag raised by
                                // DISPLAY_ACT.
                                m_bDisplayAct = false;
                                pCCommand.SetComplete(true);
                            }
                        } break;
                    #endregion

                    #region LOAD TRAILER
                    case ActionType.LOAD_TRAILER:
                        {
                            // The player's location is set before the trailer screen is built,
                            // because the screen is created from pCPlayer.Location, the same
                            // player object. InTrailer is raised here, and WAIT_FOR_SHOW_TRAILER
                            // waits for it to be lowered.
                            pCLevel.GetPlayer().Location = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                            pCLevel.InTrailer = true;

                            m_pCScreenManager.AddScreen(new CTrailerScreen(pCPlayer.Location));
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region DISPLAY ACT
                    case ActionType.DISPLAY_ACT:
                        {
                            // Setting Length to 0 empties each builder in place before the new
                            // text goes in, keeping the same instances that the getters hand out.
                            m_sbActTitle.Length = 0;
                            m_sbActTitle.Append(pCCommand.Param1);

                            m_sbActSubTitle.Length = 0;
                            m_sbActSubTitle.Append(pCCommand.Param2);

                            // Completes at once. How long the title stays up is left to later
                            // commands such as WAIT_FOR_TIMER, which lowers the flag.
                            m_bDisplayAct = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET VIBRATION
                    case ActionType.SET_VIBRATION:
                        {
                            // Both values are fixed at 0.5 and not read from the command;
                            // RESET_VIBRATION sets them to zero for the same player index from the
                            // service locator.
                            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), .5f, .5f);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region RESET VIBRATION
                    case ActionType.RESET_VIBRATION:
                        {
                            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0f, 0f);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CHANGE LOCK COUNT
                    case ActionType.CHANGE_LOCK_DECREASE:
                        {
                            // The location must exist and have an active stage; otherwise the
                            // command stays incomplete and is retried on every call instead of
                            // failing. Each completion lowers Locked by one, for example from 2 to
                            // 1.
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));

                            if (cLocation != null && cLocation.GetActiveStage() != null)
                            {
                                cLocation.Locked -= 1;
                                pCCommand.SetComplete(true);
                            }
                        } break;
                    #endregion

                    #region SET LOCK COUNT
                    case ActionType.SET_LOCK_COUNT:
                        {
                            // Same guard and retry as CHANGE_LOCK_DECREASE, but Param2 replaces
                            // the count: "5,0" sets location 5's Locked to 0.
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));

                            if (cLocation != null && cLocation.GetActiveStage() != null)
                            {
                                cLocation.Locked = Int32.Parse(pCCommand.Param2);
                                pCCommand.SetComplete(true);
                            }
                        } break;
                    #endregion

                    #region CHANGE STAGE TYPE
                    case ActionType.CHANGE_STAGE_TYPE:
                        {
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(pCCommand.Param1));

                            if (cLocation != null && cLocation.GetActiveStage() != null)
                            {
                                // Param2 is cast to StageTypeEnum as a raw integer; C# accepts
                                // numbers outside the named values without error.
                                cLocation.GetActiveStage().StageType = (StageTypeEnum)Int32.Parse(pCCommand.Param2);
                                pCCommand.SetComplete(true);
                            }
                        } break;
                    #endregion

                    #region WAIT FOR SHOW TRAILER
                    case ActionType.WAIT_FOR_SHOW_TRAILER:
                        {
                            // Waits until InTrailer, which LOAD_TRAILER raised, has been lowered
                            // again.
                            if (!pCLevel.InTrailer)
                                pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region PLAYER MOVEMENT LOCKED
                    case ActionType.PLAYER_MOVEMENT_LOCKED:
                        {
                            pCLevel.GetPlayer().IsMovementLocked = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region PLAYERS MOVEMENT NORMAL
                    case ActionType.PLAYERS_MOVEMENT_NORMAL:
                        {
                            pCLevel.GetPlayer().IsMovementLocked = false;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET IS DARK TO FALSE
                    case ActionType.SET_IS_DARK_TO_FALSE:
                        {
                            pCLevel.IsDark = false;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET IS DARK TO TRUE
                    case ActionType.SET_IS_DARK_TO_TRUE:
                        {
                            pCLevel.IsDark = true;
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region SET ACTOR RANDOM
                    case ActionType.SET_ACTOR_RANDOM:
                        {
                            // Param1 is the actor OID and Param2 the boolean stored as the actor's
                            // RandomAlpha.
                            pCLevel.FindActor(Int32.Parse(pCCommand.Param1)).RandomAlpha = Boolean.Parse(pCCommand.Param2);
                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region ROTATE ACTOR
                    case ActionType.ROTATE_ACTOR:
                        {
                            // values holds the actor OID, goal X, goal Y and a step size. Each
                            // call moves the actor's Offset toward the goal by one step, measured
                            // from Position plus Offset, and completes once the goal lies within
                            // one step. Position itself is never changed here.
                            CActor pCActor = pCLevel.FindActor(Int32.Parse(values[0]));

                            Vector2 vTempOffset = Vector2.Zero;

                            if (pCActor != null)
                            {
                                vOriginalPos.X = pCActor.Position.X;
                                vOriginalPos.Y = pCActor.Position.Y;

                                vTempOffset.X = pCActor.Offset.X;
                                vTempOffset.Y = pCActor.Offset.Y;

                                vGoalToVector.X = Int32.Parse(values[1]);
                                vGoalToVector.Y = Int32.Parse(values[2]);

                                // The angle and distance both run from the actor's current point,
                                // Position plus Offset, to the goal.
                                float angle = CVectorUtility.CalculateAngleBetween(vOriginalPos + vTempOffset, vGoalToVector);
                                float distance = (float)CVectorUtility.CalculateDistance(vOriginalPos + vTempOffset, vGoalToVector);

                                // Within one step the offset snaps so that Position plus Offset
                                // equals the goal exactly, without overshoot. For Position (100,
                                // 100), Offset zero, goal (110, 100) and step 20, the distance is
                                // 10 and the offset becomes (10, 0).
                                if (distance <= Int32.Parse(values[3]))
                                {
                                    vTempOffset = vGoalToVector - vOriginalPos;
                                    pCActor.Offset = vTempOffset;
                                    pCCommand.SetComplete(true);
                                }
                                else
                                {
                                    // Otherwise the offset moves one step along the angle: X adds
                                    // Sin times the step and Y subtracts Cos times the step, so an
                                    // angle of 0 moves toward smaller Y. The command stays
                                    // incomplete and steps again next call.
                                    vTempOffset.X = vTempOffset.X + ((float)Math.Sin(angle) * Int32.Parse(values[3]));
                                    vTempOffset.Y = vTempOffset.Y - ((float)Math.Cos(angle) * Int32.Parse(values[3]));
                                    pCActor.Offset = vTempOffset;
                                }
                            }
                            else
                            {
                                throw new System.Exception("Error: Actor NOT found!");
                            }
                        } break;
                    #endregion

                    #region SET POSITION
                    case ActionType.SET_POSITION:
                        {
                            CActor pCActor = pCLevel.FindActor(Int32.Parse(values[0]));

                            if (pCActor != null)
                            {
                                // Unlike ROTATE_ACTOR, this sets Position directly and leaves
                                // Offset alone; values are the OID, then X, then Y.
                                vOriginalPos.X = Int32.Parse(values[1]);
                                vOriginalPos.Y = Int32.Parse(values[2]);

                                pCActor.Position = vOriginalPos;

                                pCCommand.SetComplete(true);
                            }
                            else
                            {
                                throw new System.Exception("Error: Actor NOT found!");
                            }
                        } break;
                    #endregion

                    #region LOCATION EXIT LOCKED
                    case ActionType.SET_LOCATION_EXIT_LOCKED:
                        {
                            cLocation = pCLevel.FindLocationByOID(Int32.Parse(values[0]));
                            // values are a location OID, a 1-based stage number and a boolean:
                            // "4,1,true" locks the exit of the first stage of location 4.
                            cStage = cLocation.StageList[Int32.Parse(values[1]) - 1];

                            if (Boolean.Parse(values[2]))
                            {
                                cStage.ExitLocked = true;
                            }
                            else
                            {
                                cStage.ExitLocked = false;
                            }

                            pCCommand.SetComplete(true);
                        } break;
                    #endregion

                    #region CONVERSATION OVERRIDE
                    case ActionType.CONVERSATION_OVERRIDE_WIN:
                        {
                            if (pCTrailerScreen != null)
                            {
                                // Reads the conversation currently active on the trailer screen.
                                // After a successful mini-game, its current line gets values[0] as
                                // the next line OID and is flagged to use it; otherwise nothing
                                // changes. Either way the command completes, while a missing
                                // conversation or trailer screen throws.
                                cConversation = pCTrailerScreen.GetActiveConversation();

                                if (cConversation != null)
                                {
                                    if (CModelLocator.GetMiniGame().IsSuccess)
                                    {
                                        cConversation.GetCurrentLine().CommandOverrideNextLineOID = Int32.Parse(values[0]);
                                        cConversation.GetCurrentLine().CommandOverride = true;
                                    }

                                    pCCommand.SetComplete(true);
                                }
                                else
                                    throw new System.Exception("Error: Conversation NOT found!");
                            }
                            else
                                throw new System.Exception("Error: Command NOT Defined for Trailer Park Screen");
                        } break;
                    #endregion

                    // Reports the unknown action by name and leaves the command incomplete.
                    default: { throw new Exception("Error: Command = " + pCCommand.Action + " NOT Found!"); }
                }
            }
        }

        /// Command Object Pairs
        public void Update(GameTime pGameTime, List<CCommand> pCCommandList, CTrailerScreen pCTrailerScreen)
        {
            // Each call runs one step of the first incomplete command only. The script therefore
            // advances at most one command per call, and a waiting command holds back everything
            // after it. Commands marked complete by a skip are simply passed over by this search.
            CCommand cCommand = null;

            // Stays true when every command is complete, including when the list is empty.
            bool bCompleteCommands = true;

            foreach (CCommand command in pCCommandList)
            {
                if (!command.IsComplete())
                {
                    bCompleteCommands = false;
                    cCommand = command;
                    break;
                }
            }

            // The single-command Update may complete more commands than the one passed in, but
            // this call does not look at them again.
            if (!bCompleteCommands)
                this.Update(pGameTime, cCommand, pCCommandList, pCTrailerScreen);

            // Uses the flag from the search above, so the call that completes the last command
            // adds nothing to the delay; counting starts on the following call.
            if (bCompleteCommands)
            {
                m_tsCommandDelay += pGameTime.ElapsedGameTime;

                // After more than 300 ms of game time with everything complete, execution is
                // flagged off, the delay is reset and every command is marked incomplete again, so
                // a later call would start from the first command.
                if (m_tsCommandDelay > TimeSpan.FromMilliseconds(300))
                {
                    m_bExecuteCommands = false;
                    m_tsCommandDelay = TimeSpan.Zero;

                    foreach (CCommand command in pCCommandList)
                    {
                        command.SetComplete(false);
                    }
                }
            }
        }
        #endregion
    }
}

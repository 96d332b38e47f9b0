/*
 * Holds one level's loaded content together with the player and the flags the game reads while it
 * runs. That content is locations with their stages and actors, conversations, images, items,
 * script commands, waypoints, robots, bullets and big heads. Most members are plain accessors, and
 * the rest are linear searches over these lists. Initialize needs SetPlayer and the filled lists
 * first: it initializes each location and conversation, then the player, then adds two fresh big
 * heads. PositionLevel moves the script forward to a chosen act and locks every conversation, and
 * GetWordCount totals dialogue words for one act.
 */
namespace VELRALIX.CherryPokePrison.Models.Containers {
    using VELRALIX.CherryPokePrison.Enumerations;
    using VELRALIX.CherryPokePrison.Models.Entities;
    using VELRALIX.CherryPokePrison.Models.Scripts;
    using VELRALIX.Utilities;
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class CLevel {
        private bool m_bInTrailer = false;
        private bool m_bIsEndOfDay = false;
        private bool m_bIsMiniGameOpen = false;
        private bool m_bIsInventoryOpen = false;
        private bool m_bIsStaticVisible = false;
        private bool m_bEnableExplosion = false;
        private bool m_bEnableWhiteLight = false;
        private CPlayer m_pCPlayer = null;
        private CItem m_pSelectedItem = null;
        private List<CImage> m_pCImageList = new List<CImage>();
        private List<CLocation> m_pCLocationList = new List<CLocation>();
        private int m_iCompletedQuestCounter = 0;
        private List<Vector2> m_vecWaypointList = new List<Vector2>();
        private List<CCommand> m_pCScriptCommandList = new List<CCommand>();
        private List<CConversation> m_pCConversationList = new List<CConversation>();
        private List<CItem> m_pCItemList = new List<CItem>();
        private List<CBigHead> m_pCBigHeadList = new List<CBigHead>();
        private List<CBullet> m_pCBulletList = new List<CBullet>();
        private List<CRobot> m_pCRobotList = new List<CRobot>();
        /// <summary>
        /// Starts true, so a new level is dark until something clears the flag; the other state
        /// flags start false.
        /// </summary>
        private bool m_bIsDark = true;
        private bool m_bAllowMusicToChange = true;
        /// <summary>
        /// One reused buffer for the map message, created with room for 200 characters.
        /// SetMapMessage and ClearMapMessage empty and refill it in place, so the reference handed
        /// out by GetMapMessage always shows the current text.
        /// </summary>
        private StringBuilder m_sbMapMessage = new StringBuilder(200);

        public CLevel() {

        }

        public void Initialize() {
            foreach (CLocation pCLocation in m_pCLocationList) {
                pCLocation.Initialize();
            }

            foreach (CConversation pCConversation in m_pCConversationList) {
                pCConversation.Initialize();
            }

            // The player is used without a null check, so SetPlayer must have been called before
            // Initialize.
            m_pCPlayer.Initialize();
            // The big-head list is not cleared here, so each call to Initialize appends two more
            // heads.
            CBigHead pCP1BigHead = new CBigHead();
            pCP1BigHead.Reset();
            m_pCBigHeadList.Add(pCP1BigHead);

            CBigHead pCP2BigHead = new CBigHead();
            pCP2BigHead.Reset();
            m_pCBigHeadList.Add(pCP2BigHead);
        }

        public void Dispose() {
            foreach (CLocation pCLocation in m_pCLocationList) {

            }

            // Only the location list is emptied; conversations, images and the other lists keep
            // their contents.
            m_pCLocationList.Clear();
        }

        public List<Vector2> WaypointList {
            get {
                return m_vecWaypointList;
            }

            set {
                m_vecWaypointList = value;
            }
        }

        public List<CCommand> ScriptCommandList {
            get {
                return m_pCScriptCommandList;
            }

            set {
                m_pCScriptCommandList = value;
            }
        }

        public List<CItem> ItemList {
            get {
                return m_pCItemList;
            }
            set {
                m_pCItemList = value;
            }
        }

        public List<CConversation> ConversationList {
            get {
                return m_pCConversationList;
            }

            set {
                m_pCConversationList = value;
            }
        }

        public List<CImage> ImageList {
            get {
                return m_pCImageList;
            }

            set {
                m_pCImageList = value;
            }
        }

        public List<CBullet> BulletList {
            get {
                return m_pCBulletList;
            }

            set {
                m_pCBulletList = value;
            }
        }

        public List<CRobot> RobotList {
            get {
                return m_pCRobotList;
            }

            set {
                m_pCRobotList = value;
            }
        }

        public bool InTrailer {
            get {
                return m_bInTrailer;
            }
            set {
                m_bInTrailer = value;
            }
        }

        public CItem SelectedItem {
            get {
                return m_pSelectedItem;
            }
            set {
                m_pSelectedItem = value;
            }
        }

        public bool IsMiniGameOpen {
            get {
                return m_bIsMiniGameOpen;
            }

            set {
                m_bIsMiniGameOpen = value;
            }
        }

        public bool IsEndOfDay {
            get {
                return m_bIsEndOfDay;
            }

            set {
                m_bIsEndOfDay = value;
            }
        }

        public bool IsDark {
            get {
                return m_bIsDark;
            }

            set {
                m_bIsDark = value;
            }
        }

        public bool IsStaticVisible {
            get {
                return m_bIsStaticVisible;
            }

            set {
                m_bIsStaticVisible = value;
            }
        }

        public bool AllowMusicToChange {
            get {
                return m_bAllowMusicToChange;
            }

            set {
                m_bAllowMusicToChange = value;
            }
        }

        public bool IsInventoryOpen {
            get {
                return m_bIsInventoryOpen;
            }

            set {
                m_bIsInventoryOpen = value;
            }
        }

        public bool EnableExplosion {
            get {
                return m_bEnableExplosion;
            }

            set {
                m_bEnableExplosion = value;
            }
        }

        public bool EnableWhiteLight {
            get {
                return m_bEnableWhiteLight;
            }

            set {
                m_bEnableWhiteLight = value;
            }
        }

        public List<CLocation> LocationList {
            get {
                return m_pCLocationList;
            }

            set {
                m_pCLocationList = value;
            }
        }

        public int CompletedQuestCounter {
            get {
                return m_iCompletedQuestCounter;
            }

            set {
                m_iCompletedQuestCounter = value;
            }
        }

        public void ClearRobotList() {
            m_pCRobotList.Clear();
        }

        public CPlayer GetPlayer() {
            return m_pCPlayer;
        }

        public void SetPlayer(CPlayer pCPlayer) {
            m_pCPlayer = pCPlayer;
        }

        public void Reset() {

        }

        public List<CBigHead> GetBigHeadList() {
            return m_pCBigHeadList;
        }

        public void SetMapMessage(StringBuilder sbText) {
            // Setting Length to 0 empties the same buffer without allocating, then the given text
            // is copied in.
            m_sbMapMessage.Length = 0;
            m_sbMapMessage.Append(sbText);
        }

        public void ClearMapMessage() {
            m_sbMapMessage.Length = 0;
        }

        public StringBuilder GetMapMessage() {
            return m_sbMapMessage;
        }

        /// <summary>
        /// Moves the level script forward to an act entry point. The label is "ACT " plus the
        /// number, so 3 gives "ACT 3". Commands are walked in list order and each is marked
        /// complete, up to and including the first GOTO whose Param1 equals that label. Commands
        /// after it keep their state, and if no GOTO matches, every command ends up complete.
        /// </summary>
        public void PositionLevel(int iSelectedLevel) {
            StringBuilder pText = new StringBuilder(200);
            pText.Append("ACT ");
            pText.Append(iSelectedLevel);

            foreach (CCommand pCCommand in m_pCScriptCommandList) {
                if (pCCommand.Action != ActionType.GOTO) {
                    pCCommand.SetComplete(true);
                    continue;
                }

                // check to see if its the proper entry point.
                if (pCCommand.Param1 == pText.ToString()) {
                    pCCommand.SetComplete(true);
                    break;
                }

                pCCommand.SetComplete(true);
            }


            // Afterwards every conversation is locked, whichever act was chosen.
            foreach (var pCConversation in m_pCConversationList) {
                pCConversation.Lock();
            }
        }

        /// <summary>
        /// Returns the conversation with the smallest OID strictly greater than iOID, or null if
        /// there is none. With OIDs 5, 12 and 9 and iOID 7, the result is 9. The list need not be
        /// sorted, and on equal OIDs the earlier entry wins because the comparison is strict.
        /// </summary>
        public CConversation FindNextConversation(int iOID) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.OID > iOID) {
                    if (pCFoundConversation == null || pCConversation.OID < pCFoundConversation.OID) {
                        pCFoundConversation = pCConversation;
                    }
                }
            }

            return pCFoundConversation;
        }

        /// <summary>
        /// Same nearest-higher search as FindNextConversation, over images.
        /// </summary>
        public CImage FindNextImage(int iOID) {
            CImage pCFoundImage = null;

            foreach (CImage pCImage in m_pCImageList) {
                if (pCImage.OID > iOID) {
                    if (pCFoundImage == null || pCImage.OID < pCFoundImage.OID) {
                        pCFoundImage = pCImage;
                    }
                }
            }

            return pCFoundImage;
        }

        /// <summary>
        /// Mirror of FindNextConversation: returns the largest OID strictly below iOID, so OIDs 5,
        /// 12 and 9 with iOID 10 give 9. Returns null when nothing is lower.
        /// </summary>
        public CConversation FindPreviousConversation(int iOID) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.OID < iOID) {
                    if (pCFoundConversation == null || pCConversation.OID > pCFoundConversation.OID) {
                        pCFoundConversation = pCConversation;
                    }
                }
            }

            return pCFoundConversation;
        }

        /// <summary>
        /// Same nearest-lower search as FindPreviousConversation, over images.
        /// </summary>
        public CImage FindPreviousImage(int iOID) {
            CImage pCFoundImage = null;

            foreach (CImage pCImage in m_pCImageList) {
                if (pCImage.OID < iOID) {
                    if (pCFoundImage == null || pCImage.OID > pCFoundImage.OID) {
                        pCFoundImage = pCImage;
                    }
                }
            }

            return pCFoundImage;
        }

        /// <summary>
        /// Returns the first image whose OID equals iOID, or null; a later image with the same OID
        /// does not replace it, since its OID is not greater.
        /// </summary>
        public CImage FindImage(int iOID) {
            CImage pCFoundImage = null;

            foreach (CImage pCImage in m_pCImageList) {
                if (pCImage.OID == iOID) {
                    if (pCFoundImage == null || pCImage.OID > pCFoundImage.OID) {
                        pCFoundImage = pCImage;
                    }
                }
            }

            return pCFoundImage;
        }

        /// <summary>
        /// First conversation in list order with exactly this OID, or null.
        /// </summary>
        public CConversation GetConversation(int iOID) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.OID == iOID) {
                    pCFoundConversation = pCConversation;
                    break;
                }
            }

            return pCFoundConversation;
        }
        
        /// <summary>
        /// Returns the first conversation, in list order, that is tied to this actor instance, is
        /// enabled for clicking and has a locked state equal to bLock. Actors are compared by
        /// reference. Passing false finds an available conversation, as CStage.OnHover does.
        /// </summary>
        public CConversation FindConversation(CActor pCActor, bool bLock) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.Actor == pCActor && pCConversation.OnClickEnabled && pCConversation.IsLocked() == bLock) {
                    pCFoundConversation = pCConversation;
                    break;
                }
            }

            return pCFoundConversation;
        }

        /// <summary>
        /// Like FindConversation, but for using an item on an actor. Both the target actor and the
        /// item's actor must match by reference, and the conversation must be enabled for item use.
        /// </summary>
        public CConversation FindUseConversation(CActor pCActor, CActor pItemActor, bool bLock) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.Actor == pCActor && pCConversation.UseItemEnabled && pCConversation.ItemActor == pItemActor && pCConversation.IsLocked() == bLock) {
                    pCFoundConversation = pCConversation;
                    break;
                }
            }

            return pCFoundConversation;
        }

        /// <summary>
        /// Same filter as FindConversation(CActor, bool), but it gathers every match into a new
        /// list, which is empty when nothing matches.
        /// </summary>
        public List<CConversation> FindConversationList(CActor pCActor, bool bLock) {
            List<CConversation> pCConvList = new List<CConversation>();

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.Actor == pCActor && pCConversation.OnClickEnabled && pCConversation.IsLocked() == bLock) {
                    pCConvList.Add(pCConversation);
                }
            }

            return pCConvList;
        }

        /// <summary>
        /// Finds the first auto-start conversation for a stage type with the requested lock state.
        /// The argument is nullable, and a null argument matches only a conversation whose
        /// StageType compares equal to null.
        /// </summary>
        public CConversation FindConversation(StageTypeEnum? pStageTypeEnum, bool bLock) {
            CConversation pCFoundConversation = null;

            foreach (CConversation pCConversation in m_pCConversationList) {
                if (pCConversation.StageType == pStageTypeEnum && pCConversation.AutoStartEnabled && pCConversation.IsLocked() == bLock) {
                    pCFoundConversation = pCConversation;
                    break;
                }
            }

            return pCFoundConversation;
        }

        /// <summary>
        /// Searches each location, then each of its stages, then each stage's actors, and returns
        /// the first actor with the OID, or null. An OID present in two stages resolves to the one
        /// met first in this order.
        /// </summary>
        public CActor FindActor(int iOID) {
            foreach (CLocation pCLocation in m_pCLocationList) {
                foreach (CStage pCStage in pCLocation.StageList) {
                    foreach (CActor pCActor in pCStage.ActorList) {
                        if (pCActor.OID == iOID) {
                            return pCActor;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same walk as FindActor(int), but matches the name by exact, case-sensitive string
        /// equality.
        /// </summary>
        public CActor FindActor(string sName) {
            foreach (CLocation pCLocation in m_pCLocationList) {
                foreach (CStage pCStage in pCLocation.StageList) {
                    foreach (CActor pCActor in pCStage.ActorList) {
                        if (pCActor.Name == sName) {
                            return pCActor;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search that returns the first location with the OID, or null.
        /// </summary>
        public CLocation FindLocationByOID(int iOID) {
            foreach (CLocation pCLocation in m_pCLocationList) {
                if (pCLocation.OID == iOID) {
                    return pCLocation;
                }
            }

            return null;
        }

        /// <summary>
        /// Same nearest-higher OID search as FindNextConversation, over locations.
        /// </summary>
        public CLocation FindNextLocation(int iOID) {
            CLocation pCFoundLocation = null;

            foreach (CLocation pCLocation in m_pCLocationList) {
                if (pCLocation.OID > iOID) {
                    if (pCFoundLocation == null || pCLocation.OID < pCFoundLocation.OID) {
                        pCFoundLocation = pCLocation;
                    }
                }
            }

            return pCFoundLocation;
        }

        /// <summary>
        /// Same nearest-lower OID search as FindPreviousConversation, over locations.
        /// </summary>
        public CLocation FindPreviousLocation(int iOID) {
            CLocation pCFoundLocation = null;

            foreach (CLocation pCLocation in m_pCLocationList) {
                if (pCLocation.OID < iOID) {
                    if (pCFoundLocation == null || pCLocation.OID > pCFoundLocation.OID) {
                        pCFoundLocation = pCLocation;
                    }
                }
            }

            return pCFoundLocation;
        }

        /// <summary>
        /// Counts dialogue words for one act. A line counts only if its text begins with one of the
        /// prefixes in aElements. The text after the prefix is split on single spaces, and each
        /// piece counts as a word. The conversation's OID must fall in the act's block of ten
        /// thousand. Its ExcludeWordCount flag decides which total receives the words, and
        /// bExcludedWords picks which total is returned.
        /// </summary>
        public int GetWordCount(int iAct, bool bExcludedWords) {
            string[] aElements = { "CLYDE: ", "KING: ", "JUDGE RACK: ", "JADE: ", "RAVEN: ", "PARIS: ", "CHERRY: ", "DR. JOY: ", "THE GEEK: ", "NIKKI: ", "GAMER GIRL: ", "GINGER: ",
            "HAPPY GUARD: ", "HAPPY TRUCK: ", "FAT GUARD: ", "FAT TRUCK: ", "HUNTER GUARD: ", "HUNTER TRUCK: ", "BEEFY GUARD: ", "BEEFY TRUCK: ", "HOBO GUARD: ", "HOBO TRUCK: ",
            "FRENCH GUARD: ", "FRENCH TRUCK: ", "WARDEN: ", "THE WARDEN: ", "THE CREATOR: ", "TV: ", "DRUNK: ", "DRUNKS: "};
            string[] aWords;
            int[] aWordCounter = new int[aElements.Length];
            int iWordCount = 0;
            int iExcludedWordCount = 0;

            for (int iIndex = 0; iIndex < aElements.Length; iIndex++) {
                aWordCounter[iIndex] = 0;

                foreach (CConversation pCConversation in m_pCConversationList) {
                    foreach (CLine pCLine in pCConversation.LineList) {
                        // The length check keeps lines shorter than the prefix away from the Left
                        // comparison.
                        if (pCLine.Text.Length >= aElements[iIndex].Length && pCLine.Text.Left(aElements[iIndex].Length) == aElements[iIndex]) {
                            // For example, "CHERRY: Hi there" leaves "Hi there", which splits into
                            // 2 words; a double space adds an empty piece, and that piece is
                            // counted too.
                            aWords = pCLine.Text.Right(pCLine.Text.Length - aElements[iIndex].Length).Split(' ');

                            // check to see if its the current level
                            if (pCConversation.OID >= iAct * 10000 && pCConversation.OID < (iAct + 1) * 10000) {
                                if (pCConversation.ExcludeWordCount == false) {
                                    aWordCounter[iIndex] += aWords.Length;
                                    iWordCount += aWords.Length;
                                } else {
                                    iExcludedWordCount += aWords.Length;
                                }
                            }
                        }
                    }
                }
            }

            if (bExcludedWords == false) {
                return iWordCount;
            }

            return iExcludedWordCount;
        }

        public void Update(GameTime pGameTime) {

        }
    }
}

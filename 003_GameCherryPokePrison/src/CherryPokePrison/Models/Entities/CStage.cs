/*
 * One stage of a location: its actors, its script commands, its music, exit and display settings,
 * and hit-testing for hover and click. OnHover and OnClick both visit actors sorted by DrawOrder
 * descending, then OID ascending. So the actor with the highest DrawOrder is tested first, and
 * ties go to the lower OID. OnClick refreshes each visited actor's circle positions before
 * testing, while OnHover tests against whatever positions were last computed. OnHover also asks
 * the level from the locator for an unlocked, clickable conversation for the actor it finds.
 */
namespace VELRALIX.CherryPokePrison.Models.Entities {
    using VELRALIX.CherryPokePrison.Enumerations;
    using VELRALIX.CherryPokePrison.Models.Containers;
    using VELRALIX.CherryPokePrison.Models.Locator;
    using VELRALIX.CherryPokePrison.Models.Scripts;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;
    using System.Linq;

    public class CStage : ITrailer {
        private int m_iOID;
        private string m_sName;
        private StageTypeEnum m_pStageTypeEnum;
        private bool m_bShowBeer = false;
        private string m_sMusicName;
        private int m_iMusicVolume = 0;
        private bool m_bExitToMap = false;
        private bool m_bExitLocked = false;
        private bool m_bPlayEntrySound = false;
        private List<CActor> m_pCActorList = new List<CActor>();
        private List<CCommand> m_pCScriptCommandList = new List<CCommand>();

        public CStage() {

        }

        public void Initialize() {
 
        }

        public int OID {
            get {
                return m_iOID;
            }

            set {
                m_iOID = value;
            }
        }

        public string Name {
            get {
                return m_sName;
            }

            set {
                m_sName = value;
            }
        }

        public StageTypeEnum StageType {
            get {
                return m_pStageTypeEnum;
            }

            set {
                m_pStageTypeEnum = value;
            }
        }

        public bool ShowBeer {
            get {
                return m_bShowBeer;
            }

            set {
                m_bShowBeer = value;
            }
        }

        public string MusicName {
            get {
                return m_sMusicName;
            }

            set {
                m_sMusicName = value;
            }
        }

        public int MusicVolume {
            get {
                return m_iMusicVolume;
            }

            set {
                m_iMusicVolume = value;
            }
        }

        public bool ExitToMap {
            get {
                return m_bExitToMap;
            }

            set {
                m_bExitToMap = value;
            }
        }

        public bool ExitLocked {
            get {
                return m_bExitLocked;
            }

            set {
                m_bExitLocked = value;
            }
        }

        public bool PlayEntrySound {
            get {
                return m_bPlayEntrySound;
            }

            set {
                m_bPlayEntrySound = value;
            }
        }

        public List<CActor> ActorList {
            get {
                return m_pCActorList;
            }

            set {
                m_pCActorList = value;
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

        /// <summary>
        /// Returns true only when the topmost enabled actor under the point has an unlocked,
        /// clickable conversation. If that actor has none, the search stops there rather than
        /// trying actors underneath, so an actor hidden below never triggers the hover. Disabled
        /// actors are passed over and the search continues.
        /// </summary>
        public bool OnHover(Vector2 vecPosition) {
            CLevel pCLevel = CModelLocator.GetLevel();

            var pOrderedActor =
                from element in m_pCActorList
                orderby element.DrawOrder descending, element.OID
                select element;

            foreach (CActor pCActor in pOrderedActor) {
                if (pCActor.Intersects(vecPosition, pCActor.Scale) && pCActor.Enabled) {
                    var pCConversation = pCLevel.FindConversation(pCActor, false);
                    if (pCConversation != null) {
                        return true;
                    } else {
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the topmost enabled actor under the point, or null.
        /// </summary>
        public CActor OnClick(Vector2 vecPosition) {
            CActor pCOnClickedActor = null;
            var pOrderedActor =
                from element in m_pCActorList
                orderby element.DrawOrder descending, element.OID
                select element;

            // intersect is based on the angle
            foreach (CActor pCActor in pOrderedActor) {
                // Circle positions are recomputed from the actor's position plus offset, its angle
                // converted from degrees to radians, and its scale. Only actors visited before the
                // hit are refreshed, since the loop stops there.
                foreach (CCircle pCCircle in pCActor.Image.CircleList) {
                    pCCircle.CalcTransformedPosition(pCActor.Position + pCActor.Offset, MathHelper.ToRadians(pCActor.Angle), pCActor.Scale);
                }

                // An actor that intersects but is disabled does not block the click; actors
                // beneath it are still tested.
                if (pCActor.Intersects(vecPosition, pCActor.Scale) && pCActor.Enabled) {
                    pCOnClickedActor = pCActor;
                    break;
                }
            }

            return pCOnClickedActor;
        }

        /// <summary>
        /// First actor in list order with the OID, or null.
        /// </summary>
        public CActor FindActor(int iOID) {
            CActor pCFoundActor = null;

            foreach (CActor pCActor in m_pCActorList) {
                if (pCActor.OID == iOID) {
                    pCFoundActor = pCActor;
                    break;
                }
            }

            return pCFoundActor;
        }

        /// <summary>
        /// Nearest higher OID in this stage, whatever the list order; null when none is higher.
        /// </summary>
        public CActor FindNextActor(int iOID) {
            CActor pCFoundActor = null;

            foreach (CActor pCActor in m_pCActorList) {
                if (pCActor.OID > iOID) {
                    if (pCFoundActor == null || pCActor.OID < pCFoundActor.OID) {
                        pCFoundActor = pCActor;
                    }
                }
            }

            return pCFoundActor;
        }

        /// <summary>
        /// Nearest lower OID: with OIDs 3, 8 and 5 and iOID 6, the result is 5.
        /// </summary>
        public CActor FindPreviousActor(int iOID) {
            CActor pCFoundActor = null;

            foreach (CActor pCActor in m_pCActorList) {
                if (pCActor.OID < iOID) {
                    if (pCFoundActor == null || pCActor.OID > pCFoundActor.OID) {
                        pCFoundActor = pCActor;
                    }
                }
            }

            return pCFoundActor;
        }
    }
}

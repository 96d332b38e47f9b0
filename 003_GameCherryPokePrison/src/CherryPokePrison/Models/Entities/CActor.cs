/*
 * Holds the state of one placeable scene object: its identity, visibility and enable flags, a
 * position plus a separate offset, scale, rotation angle, draw order, a scene image and an
 * inventory image, and flags for inventory, person and combining. Clone builds a separate actor
 * record from another actor. Hit testing is handed to the circles of the scene image through
 * CVectorUtility.BoundingCircle. The fields are plain storage, and nothing here links them, so
 * callers decide how offset, scale and draw order combine.
 */
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CActor
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private int m_iOID;
        private string m_sName;
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecOffset = new Vector2();
        private bool m_bVisible;
        private bool m_bEnabled;
        /// <summary>
        /// Scale defaults to 1, so an actor made without setting it is drawn and tested at natural
        /// size; Clone copies it explicitly.
        /// </summary>
        private float m_fScale = 1;
        private bool m_bRandomAlpha;
        private CImage m_pCImage;
        private CImage m_pCInventoryImage;
        private int m_iDrawOrder;
        private float m_fAngle;
        private bool m_bIsViewableAsInventory;
        private bool m_bIsPerson;
        /// <summary>
        /// Nullable so an actor can belong to no combine group; null is distinct from group 0, and
        /// Clone carries null through unchanged.
        /// </summary>
        private int? m_iCombineGroup;
        private bool m_bIsCombineResult;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CActor() { }

        public void Initialize()
        {

        }

        /// <summary>
        /// Copies from the argument, not from the instance the method is called on, so any existing
        /// actor can make the call. Value fields are copied and the two Vector2 fields are rebuilt
        /// component by component. Image and InventoryImage are class references, so the clone
        /// shares the same CImage objects, and their circle lists, with the source. A null argument
        /// throws on the first property read.
        /// </summary>
        public CActor Clone(CActor pCActor)
        {
            CActor pCActorClone = new CActor();

            pCActorClone.OID = pCActor.OID;
            pCActorClone.Name = pCActor.Name;
            pCActorClone.Visible = pCActor.Visible;
            pCActorClone.Enabled = pCActor.Enabled;
            pCActorClone.RandomAlpha = pCActor.RandomAlpha;
            pCActorClone.m_vecPosition = new Vector2(pCActor.m_vecPosition.X, pCActor.m_vecPosition.Y);
            pCActorClone.m_vecOffset = new Vector2(pCActor.m_vecOffset.X, pCActor.m_vecOffset.Y);
            pCActorClone.Image = pCActor.Image;
            pCActorClone.InventoryImage = pCActor.InventoryImage;
            // Reads the source's backing field directly, which gives the same value as its
            // DrawOrder property.
            pCActorClone.DrawOrder = pCActor.m_iDrawOrder;
            pCActorClone.Angle = pCActor.Angle;
            pCActorClone.IsViewableAsInventory = pCActor.IsViewableAsInventory;
            pCActorClone.IsPerson = pCActor.IsPerson;
            pCActorClone.CombineGroup = pCActor.CombineGroup;
            pCActorClone.IsCombineResult = pCActor.IsCombineResult;
            pCActorClone.Scale = pCActor.Scale;
            return (pCActorClone);
        }

        //--------------------------------------------
        // Properties 
        //--------------------------------------------
        public int OID
        {
            get
            {
                return this.m_iOID;
            }
            set
            {
                this.m_iOID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                this.m_sName = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                this.m_bVisible = value;
            }
        }


        public bool Enabled
        {
            get
            {
                return this.m_bEnabled;
            }
            set
            {
                this.m_bEnabled = value;
            }
        }


        public bool RandomAlpha
        {
            get
            {
                return this.m_bRandomAlpha;
            }
            set
            {
                this.m_bRandomAlpha = value;
            }
        }

        public Vector2 Position
        {
            get
            {
                return this.m_vecPosition;
            }
            set
            {
                this.m_vecPosition = value;
            }
        }

        public Vector2 Offset
        {
            get
            {
                return this.m_vecOffset;
            }
            set
            {
                this.m_vecOffset = value;
            }
        }

        public CImage Image
        {
            get
            {
                return this.m_pCImage;
            }
            set
            {
                this.m_pCImage = value;
            }
        }

        public CImage InventoryImage
        {
            get
            {
                return this.m_pCInventoryImage;
            }
            set
            {
                this.m_pCInventoryImage = value;
            }
        }

        public int DrawOrder
        {
            get
            {
                return this.m_iDrawOrder;
            }
            set
            {
                this.m_iDrawOrder = value;
            }
        }

        public float Angle
        {
            get
            {
                return this.m_fAngle;
            }
            set
            {
                this.m_fAngle = value;
            }
        }

        public bool IsViewableAsInventory
        {
            get
            {
                return this.m_bIsViewableAsInventory;
            }
            set
            {
                this.m_bIsViewableAsInventory = value;
            }
        }

        public bool IsPerson
        {
            get
            {
                return this.m_bIsPerson;
            }
            set
            {
                this.m_bIsPerson = value;
            }
        }

        public int? CombineGroup
        {
            get
            {
                return this.m_iCombineGroup;
            }
            set
            {
                this.m_iCombineGroup = value;
            }
        }

        public bool IsCombineResult
        {
            get
            {
                return this.m_bIsCombineResult;
            }
            set
            {
                this.m_bIsCombineResult = value;
            }
        }

        public float Scale
        {
            get
            {
                return this.m_fScale;
            }
            set
            {
                this.m_fScale = value;
            }
        }

        //--------------------------------------------
        // Behavior
        //--------------------------------------------
        public bool Intersects(Vector2 vecPosition)
        {
            // An actor with no scene image can never be hit, so this returns false instead of
            // throwing.
            if (m_pCImage != null)
            {
                // Returns on the first circle that contains the point, and an empty circle list
                // gives false. Circle centres come from GetTransformedPosition, not from this
                // actor's Position or Offset.
                foreach (CCircle pCCircle in m_pCImage.CircleList)
                {
                    if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), pCCircle.GetRadius(), vecPosition, 1))
                    {
                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Same test as the overload above, except that each circle radius is multiplied by fScale
        /// first.
        /// </summary>
        public bool Intersects(Vector2 vecPosition, float fScale)
        {
            if (m_pCImage != null)
            {
                foreach (CCircle pCCircle in m_pCImage.CircleList)
                {
                    // The scaled radius is truncated to an int, so fractions are dropped toward
                    // zero: a radius of 15 at scale 0.5 gives 7.5, which becomes 7.
                    if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), (int)(pCCircle.GetRadius() * fScale), vecPosition, 1))
                    {
                        return (true);
                    }
                }
            }

            return (false);
        }
    }
}

/*
 * A drifting target built from a CImage. Initialize copies the image's identity and hit circles,
 * picks a random direction of unit length, and stores a start position, keg colour and quantity.
 * Each Update moves the target one step along that direction and wraps it around a 1280 by 720
 * area. Intersects tests a point against the copied circle list.
 */
using System;
using System.Collections.Generic;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CTarget
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private int m_iOID;
        public SpriteSheetEnum m_pSpriteSheetEnum;
        private string m_sName;
        private string m_sFileName;
        /// <summary>
        /// Initialize replaces this with the image's own list object, not a copy, so the target and
        /// its CImage share one hit area.
        /// </summary>
        private List<CCircle> m_pCCircleList = new List<CCircle>();
        private CImage m_pCImage;
        private Vector2 m_vecPosition = new Vector2();
        /// <summary>
        /// Drift per update: unit length, or zero if both random components came out 0.
        /// </summary>
        private Vector2 m_vecMovement = new Vector2();
        private bool m_bIsDead;
        private KegColorEmum m_pKegColorEmum;
        private int m_iQuantity;

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CTarget() { }


        //--------------------------------------------
        // Methods 
        //--------------------------------------------
        public void Initialize(CImage pCImage, Vector2 vecPosition, KegColorEmum pKegColorEmum, int iQuantity)
        {
            // pCImage must not be null, since its fields are read first. Name and file name are
            // copied once, so later changes to the image are not seen here.
            m_iOID = pCImage.OID;
            m_sName = pCImage.Name;
            m_sFileName = pCImage.FileName;
            m_pSpriteSheetEnum = pCImage.SpriteSheet;
            m_pCCircleList = pCImage.CircleList;
            m_pCImage = pCImage;
            // Each component is drawn separately from CRandonUtility.RandomBetween(-1, 1) and then
            // normalized, so speed is one unit per update in any direction; for example (0.5, 0.5)
            // becomes about (0.707, 0.707).
            m_vecMovement.X = CRandonUtility.RandomBetween(-1,1);
            m_vecMovement.Y = CRandonUtility.RandomBetween(-1,1);
            // Normalizing a zero vector would divide by a zero length and give NaN coordinates, so
            // a zero draw leaves the target stationary instead.
            if (m_vecMovement.Length() > 0) { this.m_vecMovement.Normalize(); }
            m_vecPosition = vecPosition;
            m_pKegColorEmum = pKegColorEmum;
            m_iQuantity = iQuantity;
        }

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

        public string FileName
        {
            get
            {
                return this.m_sFileName;
            }
            set
            {
                this.m_sFileName = value;
            }
        }

        public SpriteSheetEnum SpriteSheet
        {
            get
            {
                return this.m_pSpriteSheetEnum;
            }
            set
            {
                this.m_pSpriteSheetEnum = value;
            }
        }

        public List<CCircle> CircleList
        {
            get
            {
                return this.m_pCCircleList;
            }
            set
            {
                this.m_pCCircleList = value;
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

        public CImage Image
        {
            get
            {
                return  this.m_pCImage;
            }
            set
            {
                this.m_pCImage = value;
            }
        }

        public bool IsDead
        {
            get
            {
                return this.m_bIsDead;
            }
            set
            {
                this.m_bIsDead = value;
            }
        }

        public int Quantity
        {
            get
            {
                return this.m_iQuantity;
            }
            set
            {
                this.m_iQuantity = value;
            }
        }

        public KegColorEmum KegColorEmum
        {
            get
            {
                return this.m_pKegColorEmum;
            }
            set
            {
                this.m_pKegColorEmum = value;
            }

        }

        //--------------------------------------------
        // Behavior
        //--------------------------------------------
        public bool Intersects(Vector2 vecPosition)
        {
            // Uses the circles' transformed positions; an empty list gives false.
            foreach (CCircle pCCircle in m_pCCircleList)
            {
                if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), pCCircle.GetRadius(), vecPosition, 1))
                {
                    return (true);
                }
            }

            return (false);
        }

        public void Update(Microsoft.Xna.Framework.GameTime pGameTime)
        {
            // Moves one fixed step per call, so speed follows the update rate.
            m_vecPosition = m_vecPosition + m_vecMovement;

            // Wraps by subtracting one screen width, which is enough because a step is at most 1
            // unit: X 1280.6 becomes 0.6, and X -0.4 becomes 1279.6. Exactly 1280 or 0 is left as
            // is.
            if (m_vecPosition.X > 1280)
            {
                m_vecPosition.X -= 1280;
            }
            else if (m_vecPosition.X < 0)
            {
                m_vecPosition.X += 1280;
            }

            // The same single wrap applied vertically over 720.
            if (m_vecPosition.Y > 720)
            {
                m_vecPosition.Y -= 720;
            }
            else if (m_vecPosition.Y < 0)
            {
                m_vecPosition.Y += 720;
            }
        }
    }
}

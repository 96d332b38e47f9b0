/*
 * Describes one sprite by ID, name, file name and sprite sheet, together with a list of circles
 * that form its hit area. Intersects reports whether a point falls inside any of those circles.
 * Each circle supplies its own transformed position, so the image itself holds no position.
 */
using System.Collections.Generic;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
    public class CImage
    {
        //--------------------------------------------
        // Variables
        //--------------------------------------------
        private int m_iOID;
        /// <summary>
        /// Public backing field for SpriteSheet; writing either one changes the same value.
        /// </summary>
        public SpriteSheetEnum m_pSpriteSheetEnum;
        private string m_sName;
        private string m_sFileName;
        /// <summary>
        /// Starts as an empty list, so an image with no circles reports no hits instead of
        /// throwing. CTarget keeps this same list object, so adding or removing circles here also
        /// changes a target's hit area.
        /// </summary>
        private List<CCircle> m_pCCircleList = new List<CCircle>();

        //--------------------------------------------
        // Constructors
        //--------------------------------------------
        public CImage() { }


        //--------------------------------------------
        // Methods 
        //--------------------------------------------
        public void Initialize()
        {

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
            // Replaces the list object; a CTarget initialized before this keeps the old list.
            set
            {
                this.m_pCCircleList = value;
            }
        }

        //--------------------------------------------
        // Behavior
        //--------------------------------------------
        public bool Intersects(Vector2 vecPosition)
        {
            // Stops at the first circle that contains the point, so the list order affects only
            // speed, not the result.
            foreach (CCircle pCCircle in m_pCCircleList)
            {
                if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), pCCircle.GetRadius(), vecPosition, 1))
                {
                    return (true);
                }
            }

            return (false);
        }
    }
}

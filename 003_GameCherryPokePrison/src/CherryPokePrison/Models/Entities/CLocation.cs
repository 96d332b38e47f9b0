using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	/// <summary>
	/// This class controls one location.
	/// </summary>
	public class CLocation
	{
		#region Property
		private int m_iOID;

		public int OID { get { return m_iOID; } set { m_iOID = value; } }


		/// <summary>
		/// One-based: ActiveStage 1 selects StageList[0]. It is a list position, not a stage OID.
		/// </summary>
		private int m_iActiveStage = 1;

		public int ActiveStage { get { return m_iActiveStage; } set { m_iActiveStage = value; } }

		private string m_sName;

		public string Name { get { return m_sName; } set { m_sName = value; } }

		private int m_iLocked;

		public int Locked { get { return m_iLocked; } set { m_iLocked = value; } }

		private Vector2 m_vecPosition;

		public Vector2 Position { get { return m_vecPosition; } set { m_vecPosition = value; } }

		private float m_fRotation;

		public float Rotation { get { return m_fRotation; } set { m_fRotation = value; } }

		private Vector2 m_vecScale;

		public Vector2 Scale { get { return m_vecScale; } set { m_vecScale = value; } }


		private List<CStage> m_pCStageList = new List<CStage>();

		public List<CStage> StageList { get { return m_pCStageList; } set { m_pCStageList = value; } }

		private List<CLocation> m_pCConnectedLocationList = new List<CLocation>();

		/// <summary>
		/// Skipped by the XNA content serializer, so after loading this is the empty list from the
		/// initializer.
		/// </summary>
		[ ContentSerializerIgnore ]
		public List<CLocation> ConnectedLocationList { get { return m_pCConnectedLocationList; } set { m_pCConnectedLocationList = value; } }
		#endregion

		#region Variable
		/// <summary>
		/// Starts at zero and only ever decreases in Update, so it goes negative.
		/// </summary>
		private TimeSpan m_pElapsedTime = TimeSpan.Zero;
		#endregion

		#region Constructor
		public CLocation( )
		{
		}
		#endregion

		#region Methods
		public void Initialize()
		{
		}

		/// <summary>
		/// Gets the active stage.
		/// </summary>
		public CStage GetActiveStage()
		{
			// Returns null only for an empty list. An ActiveStage of 0, or one above Count, throws
			// ArgumentOutOfRangeException.
			if ( m_pCStageList.Count( ) > 0 )
				return m_pCStageList[ m_iActiveStage - 1 ];
			else
				return null;
		}

		/// <summary>
		/// Gets the stage by OID.
		/// </summary>
		/// <param name="iOID">The stage OID.</param>
		/// <returns>
		/// The stage with the given OID, or null.
		/// </returns>
		public CStage GetStageByOID( int iOID )
		{
			CStage pCStage = null;

			// If OIDs repeat, the first match in list order wins. Returns null when nothing
			// matches.
			foreach ( CStage pCS in m_pCStageList )
				if ( pCS.OID == iOID )
				{
					pCStage = pCS;

					break;
				}

			return pCStage;
		}

		/// <summary>
		/// Finds the next stage from the stage OID.
		/// </summary>
		/// <param name="iOID">The stage OID.</param>
		public CStage FindNextStage( int iOID )
		{
			CStage pCStage = null;

			// Picks the smallest OID above iOID, whatever the list order. With OIDs {5, 1, 3},
			// iOID 3 gives 5 and iOID 5 gives null.
			foreach ( CStage pCS in m_pCStageList )
				if ( pCS.OID > iOID )
					if ( pCStage == null || pCS.OID < pCStage.OID )
						pCStage = pCS;

			return pCStage;
		}

		/// <summary>
		/// Finds the previous stage from the stage OID.
		/// </summary>
		/// <param name="iOID">The stage OID.</param>
		public CStage FindPreviousStage( int iOID )
		{
			CStage pCStage = null;

			// Mirror of FindNextStage: picks the largest OID below iOID. With {5, 1, 3}, iOID 3
			// gives 1.
			foreach ( CStage pCS in m_pCStageList )
				if ( pCS.OID < iOID )
					if ( pCStage == null || pCS.OID > pCStage.OID )
						pCStage = pCS;

			return pCStage;
		}

		/// <summary>
		/// Updates the location with the elapsed game time.
		/// </summary>
		/// <param name="pGameTime">The game time.</param>
		public void Update( GameTime pGameTime )
		{
			// Subtract the elapsed game time from the location time.
			m_pElapsedTime -= pGameTime.ElapsedGameTime;
		}
		#endregion
	}
}

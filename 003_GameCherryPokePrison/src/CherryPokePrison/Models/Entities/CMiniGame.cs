/*
 * Holds state for two minigames: a sliding-tile board of 20 tiles in rows of five, and a pair of
 * beer kegs. Initialize takes actors 51 to 70 from the current level and lays them out from the
 * board position. It then shuffles them with 2000 random legal moves and calls Reset to refill the
 * kegs. The disabled actor marks the empty slot, and IsMoveable checks whether a tile borders it.
 * QueueBeer adds to a queue for each keg, ConsumeBeer drains the queues in fixed steps, and
 * CalcWeight scales the remaining liters.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.Utilities;

using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	public class CMiniGame
	{
		private bool m_bIsSuccess;

		private float m_fLitersInLeftKeg;

		private float m_fLitersInRightKeg;

		private float m_fQueueFromLeftKeg;

		private float m_fQueueFromRightKeg;

		/// <summary>
		/// The board is row-major: slot i is column i % 5 and row i / 5, which gives four rows of
		/// five.
		/// </summary>
		private CActor[] m_pCTileArray = new CActor[ 20 ];

		private Vector2 m_vecToasterPuzzleBoardPosition = new Vector2();

		private Vector2 m_vecToasterPuzzleTileDimensions = new Vector2();

		public CMiniGame( int iToasterPuzzleBoardPositionX, int iToasterPuzzleBoardPositionY, int iToasterPuzzleTileDimensionX, int iToasterPuzzleTileDimensionY )
		{
			m_vecToasterPuzzleBoardPosition.X = iToasterPuzzleBoardPositionX;
			m_vecToasterPuzzleBoardPosition.Y = iToasterPuzzleBoardPositionY;
			m_vecToasterPuzzleTileDimensions.X = iToasterPuzzleTileDimensionX;
			m_vecToasterPuzzleTileDimensions.Y = iToasterPuzzleTileDimensionY;
		}
		public void Initialize()
		{
			// A level holding actors 51 to 70 must already be available, because every slot is
			// used right after it is looked up.
			CLevel pCLevel = CModelLocator.GetLevel();
			int iIndex = 0;

			Vector2 vecCanvasPosition = m_vecToasterPuzzleBoardPosition;
			for ( int iActorOID = 51 ; iActorOID < 71 ; iActorOID++ )
			{
				m_pCTileArray[ iIndex ] = pCLevel.FindActor( iActorOID );

				m_pCTileArray[ iIndex ].Position = vecCanvasPosition;

				// After every fifth tile the cursor drops one tile height and returns to the left
				// edge. With origin (100, 50) and 64 by 48 tiles, slot 4 sits at (356, 50) and
				// slot 5 at (100, 98).
				if ( ( iIndex + 1 ) % 5 == 0 )
				{
					vecCanvasPosition.Y += m_vecToasterPuzzleTileDimensions.Y;
					vecCanvasPosition.X = m_vecToasterPuzzleBoardPosition.X;
				}
				else
				{
					vecCanvasPosition.X += m_vecToasterPuzzleTileDimensions.X;
				}

				iIndex++;
			}

			int iEmptyIndex = 0, iRandomIndex = 0;
			CActor pCActor = null;
			Vector2 vecSwap = new Vector2();

			// The shuffle uses only legal moves starting from the solved layout, so the board
			// stays solvable.
			for ( int iRandom = 0 ; iRandom < 2000 ; iRandom++ )
			{
				iRandomIndex = (int) CRandonUtility.RandomBetween( 0, 19 );

				if ( IsMoveable( m_pCTileArray[ iRandomIndex ] ) )
				{
					// The empty slot is the first disabled tile. It is searched again on each pass
					// because every swap moves it.
					for ( int iTileIndex = 0 ; iTileIndex < 20 ; iTileIndex++ )
					{
						if ( !m_pCTileArray[ iTileIndex ].Enabled )
						{
							iEmptyIndex = iTileIndex;

							break;
						}
					}

					if ( iEmptyIndex != iRandomIndex )
					{
						pCActor = m_pCTileArray[ iEmptyIndex ];

						m_pCTileArray[ iEmptyIndex ] = m_pCTileArray[ iRandomIndex ];
						m_pCTileArray[ iRandomIndex ] = pCActor;

						// The array entries are already swapped, so exchanging the two positions
						// puts each actor where its new slot is drawn.
						vecSwap = m_pCTileArray[ iEmptyIndex ].Position;

						m_pCTileArray[ iEmptyIndex ].Position = m_pCTileArray[ iRandomIndex ].Position;
						m_pCTileArray[ iRandomIndex ].Position = vecSwap;
					}
				}
			}

			// Reset runs last, so the kegs start full once the board is ready.
			Reset();
		}
		public void Reset()
		{
			// Both kegs start at 58.7 liters with nothing queued. The tile board is left as it is.
			m_fLitersInLeftKeg = 58.7f;
			m_fLitersInRightKeg = 58.7f;
			m_fQueueFromLeftKeg = 0.0f;
			m_fQueueFromRightKeg = 0.0f;
		}
		public float CalcWeight()
		{
			// The total liters are scaled by a fixed factor. With both kegs full, (58.7 + 58.7) ×
			// 2.734242 ≈ 321.0.
			return ( ( m_fLitersInLeftKeg + m_fLitersInRightKeg ) * 2.734242f );
		}
		public void QueueBeer( int iBeers, KegColorEmum pKegColorEmum )
		{
			// GOLD draws from the left keg and every other color from the right. Each beer queues
			// 0.7826667 liters, so 3 beers add about 2.348.
			if ( pKegColorEmum.Equals( KegColorEmum.GOLD ) )
				m_fQueueFromLeftKeg += ( iBeers * 0.7826667f );
			else
				m_fQueueFromRightKeg += ( iBeers * 0.7826667f );
		}
		/// <summary>
		/// Each call takes 0.013044445 liters from every non-empty queue and its keg, so one beer
		/// drains in 60 calls. The clamps are separate: an empty keg stays at zero while its queue
		/// keeps draining.
		/// </summary>
		public void ConsumeBeer()
		{
			if ( m_fQueueFromLeftKeg > 0.0f )
			{
				m_fLitersInLeftKeg -= 0.013044445f;

				if ( m_fLitersInLeftKeg < 0.0f )
					m_fLitersInLeftKeg = 0.0f;

				m_fQueueFromLeftKeg -= 0.013044445f;

				if ( m_fQueueFromLeftKeg < 0.0f )
					m_fQueueFromLeftKeg = 0.0f;
			}

			if ( m_fQueueFromRightKeg > 0.0f )
			{
				m_fLitersInRightKeg -= 0.013044445f;

				if ( m_fLitersInRightKeg < 0.0f )
					m_fLitersInRightKeg = 0.0f;

				m_fQueueFromRightKeg -= 0.013044445f;

				if ( m_fQueueFromRightKeg < 0.0f )
					m_fQueueFromRightKeg = 0.0f;
			}
		}
		/// <summary>
		/// Finds the actor's slot by OID and the empty slot as the first disabled tile. If either
		/// is not found, that index stays 0.
		/// </summary>
		public bool IsMoveable( CActor pCActor )
		{
			int iActorPosition = 0;
			int iEmptyTilePosition = 0;

			for ( int iIndex = 0 ; iIndex < 20 ; iIndex++ )
			{
				if ( pCActor.OID == m_pCTileArray[ iIndex ].OID )
				{
					iActorPosition = iIndex;

					break;
				}
			}

			for ( int iIndex = 0 ; iIndex < 20 ; iIndex++ )
			{
				if ( !m_pCTileArray[ iIndex ].Enabled )
				{
					iEmptyTilePosition = iIndex;

					break;
				}
			}

			// Left tile;
			if ( iActorPosition + 1 == iEmptyTilePosition )
			{
				// A +1 neighbour counts only if the actor is not in the last column. Otherwise
				// actor 4 and empty slot 5 would look adjacent across rows.
				if ( ( iActorPosition + 1 ) % 5 != 0 )
					return true;
			}

			// Right tile;
			if ( iActorPosition - 1 == iEmptyTilePosition )
			{
				// The same wrap check applies to the -1 case: for empty slot 4 and actor 5, (4 +
				// 1) % 5 == 0 rejects the move.
				if ( ( iEmptyTilePosition + 1 ) % 5 != 0 )
					return true;
			}

			// Top tile;
			if ( iActorPosition + 5 == iEmptyTilePosition )
				return true;

			// Bottom tile;
			if ( iActorPosition - 5 == iEmptyTilePosition )
				return true;

			// Any other distance is not a move, including the case where the actor is the empty
			// slot itself.
			return false;
		}
		#region Properties
		public bool IsSuccess { get { return m_bIsSuccess; } set { m_bIsSuccess = value; } }

		/// <summary>
		/// Replacing the board requires an array of 20 entries, since Initialize and IsMoveable
		/// index slots 0 to 19.
		/// </summary>
		public CActor[] TileArray { get { return m_pCTileArray; } set { m_pCTileArray = value; } }

		public float LitersInLeftKeg { get { return m_fLitersInLeftKeg; } set { m_fLitersInLeftKeg = value; } }

		public float LitersInRightKeg { get { return m_fLitersInRightKeg; } set { m_fLitersInRightKeg = value; } }

		public float QueueFromLeftKeg { get { return m_fQueueFromLeftKeg; } set { m_fQueueFromLeftKeg = value; } }

		public float QueueFromRightKeg { get { return m_fQueueFromRightKeg; } set { m_fQueueFromRightKeg = value; } }
		#endregion
	}
}

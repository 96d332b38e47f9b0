/*
 * Pairs an actor with a flag that marks the item as picked for combining. There is no logic, and
 * the actor stays null until it is set.
 */
namespace VELRALIX.CherryPokePrison.Models.Entities
{
	public class CItem
	{
		#region Property Section
		private CActor m_pCActor;

		public CActor Actor { get { return m_pCActor; } set { m_pCActor = value; } }

		private bool m_bIsCombineSelected;

		public bool IsCombineSelected { get { return m_bIsCombineSelected; } set { m_bIsCombineSelected = value; } }
		#endregion

		#region Constructor Section
		public CItem()
		{

		}
		#endregion
	}
}

/*
 * Stores one answer choice: its text, the line and conversation it leads to by OID, a command list
 * and a completion flag. The class has no logic of its own, and the command list starts empty
 * rather than null.
 */
using System.Collections.Generic;

using VELRALIX.CherryPokePrison.Models.Scripts;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	public class CAnswer
	{
		private string m_sText;

		private int m_iNextLineOID;

		private int m_iNextConversationOID;

		private bool m_bIsComplete;

		private List<CCommand> m_pCCommandList = new List<CCommand>();

		public CAnswer() { }

		public void Initialize() { }

		#region Properties
		public string Text { get { return m_sText; } set { m_sText = value; } }
		
		public int NextLineOID { get { return m_iNextLineOID; } set { m_iNextLineOID = value; } }

		public int NextConversationOID { get { return m_iNextConversationOID; } set { m_iNextConversationOID = value; } }
		
		public List<CCommand> CommandList { get { return m_pCCommandList; } set { m_pCCommandList = value; } }
		#endregion

		#region Methods
		/// <summary>
		/// The completion flag starts false, and only SetComplete changes it.
		/// </summary>
		public bool IsComplete() { return m_bIsComplete; }

		public void SetComplete( bool bStatus ) { m_bIsComplete = bStatus; }
		#endregion
	}
}

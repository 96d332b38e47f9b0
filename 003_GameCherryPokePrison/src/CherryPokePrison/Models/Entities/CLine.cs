/*
 * Describes one line of dialogue: its OID, text, voice-over file and volume, the line or
 * conversation that follows, command lists held before and after it, and answers to choose from.
 * The class only stores these values and chooses nothing itself.
 */
using System.Collections.Generic;

using VELRALIX.CherryPokePrison.Models.Scripts;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	public class CLine
	{
		private int m_iOID;

		private string m_sText;

		private string m_sVoiceOverFileName;

		private int m_iNextLineOID;

		/// <summary>
		/// An alternative next-line OID kept beside the CommandOverride flag. This class holds both
		/// values and does not pick between them.
		/// </summary>
		private int m_iCommandOverrideNextLineOID;

		private int m_iNextConversationOID;

		private bool m_bCommandOverride;

		/// <summary>
		/// Voice-over volume is 80 unless it is assigned.
		/// </summary>
		private int m_iVoiceOverVolume = 80;

		private List<CCommand> m_pCPreCommandList = new List<CCommand>();

		private List<CCommand> m_pCPostCommandList = new List<CCommand>();

		/// <summary>
		/// Unlike the two command lists, the answer list is not created here. It stays null until
		/// it is assigned, so check for null before counting answers.
		/// </summary>
		private List<CAnswer> m_pCAnswerList;

		public CLine() { }

		public void Initialize() { }

		#region Properties
		public int OID { get { return m_iOID; } set { m_iOID = value; } }

		public string Text { get { return m_sText; } set { m_sText = value; } }

		public string VoiceOverFileName { get { return m_sVoiceOverFileName; } set { m_sVoiceOverFileName = value; } }

		public int VoiceOverVolume { get { return m_iVoiceOverVolume; } set { m_iVoiceOverVolume = value; } }

		public int NextLineOID { get { return m_iNextLineOID; } set { m_iNextLineOID = value; } }

		public int CommandOverrideNextLineOID { get { return m_iCommandOverrideNextLineOID; } set { m_iCommandOverrideNextLineOID = value; } }

		public int NextConversationOID { get { return m_iNextConversationOID; } set { m_iNextConversationOID = value; } }

		public bool CommandOverride { get { return m_bCommandOverride; } set { m_bCommandOverride = value; } }

		public List<CCommand> PreCommandList { get { return m_pCPreCommandList; } set { m_pCPreCommandList = value; } }

		public List<CCommand> PostCommandList { get { return m_pCPostCommandList; } set { m_pCPostCommandList = value; } }

		public List<CAnswer> AnswerList { get { return m_pCAnswerList; } set { m_pCAnswerList = value; } }
		#endregion
	}
}

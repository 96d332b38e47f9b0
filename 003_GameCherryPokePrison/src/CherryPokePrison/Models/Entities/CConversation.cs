using System;
using System.Collections.Generic;

using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	/// <summary>
	/// The conversation represents a collection of lines. A conversation usually takes place with
	/// an actor or a collection of actors. The conversation also represents the pick up/usage of a 
	/// item, and the appropriate conversations and actions that take place for taking/using/reading
	/// the item.
	/// </summary>
	public class CConversation
	{
		private Int32							m_iOID;
		private String							m_sText;				
		private Boolean							m_bAutoStartEnabled;	// Conversation auto starts.
		private Boolean							m_bOnClickEnabled;		// Conversation starts on click.
		private Boolean							m_bAutoExitEnabled;		// Conversation auto exits.
		private Boolean							m_bLeaveConversationEnabled;
		private Boolean							m_bUseItemEnabled;
		public	Int32							m_iLock;	// Number of locks on this conversation.
		private CActor							m_pCActor;				// The actor that this conversation takes
																		// place with.
		private CActor							m_pCItemActor;
		private CLine							m_pCCurrentLine;		// The current line in the conversation.
		private Boolean							m_bExcludeWordCount;
		
		private List<CLine>						m_pCLineList = new List<CLine>();

		/// <summary>
		/// This stays null unless the conversation is used to take or use an item.
		/// </summary>
		private StageTypeEnum?					m_pStageTypeEnum = null;

		/// <summary>
		/// The constructor.
		/// </summary>
		public CConversation()
		{
		}

		/// <summary>
		/// Initialize
		/// </summary>
		public void Initialize()
		{	// Set the current line to be the first line.
			// With an empty list the current line is left as it was, which is null if it was never
			// set.
			if(m_pCLineList != null && m_pCLineList.Count > 0)
			{
				m_pCCurrentLine = m_pCLineList[0];
			}
		}

		/// <summary>
		/// Is locked.
		/// </summary>
		public Boolean IsLocked()
		{
			// The lock is a count, so two Lock calls need two Unlock calls before this returns
			// false.
			if(m_iLock > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lock
		/// </summary>
		public void Lock()
		{
			m_iLock++;
		}

		/// <summary>
		/// UnLock
		/// </summary>
		public void Unlock()
		{
			m_iLock--;
		}
		
		/// <summary>
		/// GetLock
		/// </summary>
		public Int32 GetLock()
		{
			return m_iLock;
		}

		/// <summary>
		/// SetLock
		/// </summary>
		public void SetLock(Int32 iLock)
		{
			// This replaces the count outright, whatever Lock calls are still outstanding.
			m_iLock = iLock;
		}

		/// <summary>
		/// GetLineByOid
		/// </summary>
		public CLine GetLineByOid(Int32 iOID)
		{
			CLine pCLineReturn = null;
			// When OIDs repeat, the first match in list order wins. Null is returned when nothing
			// matches.
			foreach(CLine pCLine in m_pCLineList)
			{
				if(pCLine.OID == iOID)
				{
					pCLineReturn = pCLine;
					break;
				}
			}
			return pCLineReturn;
		}

		/// <summary>
		/// Get the current line.
		/// </summary>
		public CLine GetCurrentLine()
		{
			return m_pCCurrentLine;
		}

		/// <summary>
		/// Reset the conversation to the first line.
		/// </summary>
		public void Reset()
		{
			// Unlike Initialize, this needs at least one line in the list.
			m_pCCurrentLine = m_pCLineList[0];
		}

		/// <summary>
		/// Move to the next line based upon which answer has been selected.
		/// </summary>
		public void NextLine(Int32 iAnswer)
		{
			// Answers are numbered from 1, so iAnswer 1 follows AnswerList[0]. If no line has the
			// target OID, the current line becomes null.
			m_pCCurrentLine = GetLineByOid(GetCurrentLine().AnswerList[iAnswer-1].NextLineOID);
		}
		
		public void NextLine()
		{
			// The override is cleared before it is followed, so it applies to one advance only.
			// The next call follows NextLineOID again.
			if(GetCurrentLine().CommandOverride)
			{
				GetCurrentLine().CommandOverride = false;
				m_pCCurrentLine = GetLineByOid(GetCurrentLine().CommandOverrideNextLineOID);
			}
			else
			{
				m_pCCurrentLine = GetLineByOid(GetCurrentLine().NextLineOID);
			}
		}

		public void QueueNextLine(Int32 iNextLine)
		{
			// This writes into the current CLine itself, so the queued OID stays for every later
			// pass through that line. Reset does not restore it.
			GetCurrentLine().NextLineOID = iNextLine;
		}

		public void QueueNextConversation(Int32 iNextConversation)
		{
			GetCurrentLine().NextConversationOID = iNextConversation;
		}

		#region
		/// <summary>
		/// The internal unique ID of this conversation.
		/// </summary>
		public Int32 OID
		{
			get{return m_iOID;}
			set{m_iOID = value;}
		}

		/// <summary>
		/// The textual value of this conversation.
		/// </summary>
		public String Text
		{
			get{return m_sText;}
			set{m_sText = value;}
		}

		/// <summary>
		/// Auto Start Enabled flag.
		/// </summary>
		public Boolean AutoStartEnabled
		{
			get{return m_bAutoStartEnabled;}
			set{m_bAutoStartEnabled = value;}
		}

		/// <summary>
		/// On Click Enabled flag.
		/// </summary>
		public Boolean OnClickEnabled
		{
			get{return m_bOnClickEnabled;}
			set{m_bOnClickEnabled = value;}
		}

		/// <summary>
		/// Auto Exit Enabled flag.
		/// </summary>
		public Boolean AutoExitEnabled
		{
			get{return m_bAutoExitEnabled;}
			set{m_bAutoExitEnabled = value;}
		}

		/// <summary>
		/// Leave Conversation Enabled flag.
		/// </summary>
		public Boolean LeaveConversationEnabled
		{
			get{return m_bLeaveConversationEnabled;}
			set{m_bLeaveConversationEnabled = value;}
		}

		/// <summary>
		/// UseItem Enabled flag.
		/// </summary>
		public Boolean UseItemEnabled
		{
			get{return m_bUseItemEnabled;}
			set{m_bUseItemEnabled = value;}
		}

		/// <summary>
		/// If this conversation is used to take or use an item;
		/// then the StageType is used to identify the type of 
		/// conversation this is.
		/// </summary>
		public StageTypeEnum? StageType
		{
			get{return m_pStageTypeEnum;}
			set{m_pStageTypeEnum = value;}
		}

		/// <summary>
		/// The actor that this conversation takes place with.
		/// </summary>
		public CActor Actor
		{
			get{return m_pCActor;}
			set{m_pCActor = value;}
		}

		/// <summary>
		/// The item actor of this conversation.
		/// </summary>
		public CActor ItemActor
		{
			get{return m_pCItemActor;}
			set{m_pCItemActor = value;}
		}

		/// <summary>
		/// The collection of lines of this conversation.
		/// </summary>
		public List<CLine> LineList
		{
			get{return m_pCLineList;}
			set{m_pCLineList = value;}
		}

		/// <summary>
		/// Exclude overall word count
		/// </summary>
		public Boolean ExcludeWordCount
		{
			get{return m_bExcludeWordCount;}
			set{m_bExcludeWordCount = value;}
		}
		#endregion
	}
}

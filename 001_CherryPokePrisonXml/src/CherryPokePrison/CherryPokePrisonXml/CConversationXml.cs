/*
 * Holds one conversation for XNA's content serializer: flags for how it starts and ends, optional
 * links to a stage type and actors, and the ordered list of CLineXml entries it contains. Every
 * scalar except OID is optional, so a sparse XML entry loads with false flags, null text, null
 * nullable IDs and 0 for m_iLock. Properties wrap the same fields and are excluded from
 * serialization. Private fields are still serialized because they carry the attribute. Initialize
 * does nothing.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// Weitere Dialog XML Parser Klasse.
  /// </summary>
  public class CConversationXml
  {
    [ContentSerializerAttribute]
    public int m_iOID;

    [ContentSerializerIgnore]
    public int OID
    {
      get { return m_iOID; }
      set { m_iOID = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public string m_sText;

    [ContentSerializerIgnore]
    public string Text
    {
      get { return m_sText; }
      set { m_sText = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public bool m_bAutoStartEnabled;

    [ContentSerializerIgnore]
    public bool AutoStartEnabled
    {
      get { return m_bAutoStartEnabled; }
      set { m_bAutoStartEnabled = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public bool m_bOnClickEnabled;

    [ContentSerializerIgnore]
    public bool OnClickEnabled
    {
      get { return m_bOnClickEnabled; }
      set { m_bOnClickEnabled = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public bool m_bAutoExitEnabled;

    [ContentSerializerIgnore]
    public bool AutoExitEnabled
    {
      get { return m_bAutoExitEnabled; }
      set { m_bAutoExitEnabled = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    private bool m_bLeaveConversationEnabled;

    [ContentSerializerIgnore]
    public bool LeaveConversationEnabled
    {
      get { return m_bLeaveConversationEnabled; }
      set { m_bLeaveConversationEnabled = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    private bool m_bUseItemEnabled;

    [ContentSerializerIgnore]
    public bool UseItemEnabled
    {
      get { return m_bUseItemEnabled; }
      set { m_bUseItemEnabled = value; }
    }

    /// <summary>
    /// m_iLock has no property, so code reads and writes this field directly, and it is 0 when the
    /// element is missing.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public int m_iLock;

    [ContentSerializerAttribute(Optional = true)]
    private bool m_bExcludeWordCount;

    [ContentSerializerIgnore]
    public bool ExcludeWordCount
    {
      get { return m_bExcludeWordCount; }
      set { m_bExcludeWordCount = value; }
    }

    /// <summary>
    /// Nullable, so an entry without a StageType element loads as null rather than the enum's zero
    /// value.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    private StageTypeEnum? m_pStageTypeEnum = null;

    [ContentSerializerIgnore]
    public StageTypeEnum? StageType
    {
      get { return m_pStageTypeEnum; }
      set { m_pStageTypeEnum = value; }
    }

    /// <summary>
    /// A null ActorOID or ItemActorOID means the element was absent, which is distinct from an OID
    /// of 0.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public int? m_iActorOID = null;

    [ContentSerializerIgnore]
    public int? ActorOID
    {
      get { return m_iActorOID; }
      set { m_iActorOID = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public int? m_iItemActorOID = null;

    [ContentSerializerIgnore]
    public int? ItemActorOID
    {
      get { return m_iItemActorOID; }
      set { m_iItemActorOID = value; }
    }

    /// <summary>
    /// This element is not Optional, so the serializer expects it in every conversation. The
    /// initializer gives an empty list to objects built in code.
    /// </summary>
    [ContentSerializerAttribute]
    public List<CLineXml> m_pCLineXmlList = new List<CLineXml>();

    [ContentSerializerIgnore]
    public List<CLineXml> LineXmlList
    {
      get { return m_pCLineXmlList; }
      set { m_pCLineXmlList = value; }
    }

    public CConversationXml()
    {
    }

    public void Initialize()
    {
    }

  } // end of class CConversationXml

} // end of namespace

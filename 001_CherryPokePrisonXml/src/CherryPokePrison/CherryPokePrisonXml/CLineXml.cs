/*
 * Holds one dialogue line for XNA's content serializer: its text, an optional voice-over file and
 * volume, where to continue next, commands listed before and after the line, and answer choices.
 * Only OID and Text are required, and the other fields fall back to their initializers when
 * missing from the XML. Properties wrap the same fields and are excluded from serialization.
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
  public class CLineXml
  {
    [ContentSerializerAttribute]
    public int m_iOID;

    [ContentSerializerIgnore]
    public int OID
    {
      get { return m_iOID; }
      set { m_iOID = value; }
    }

    [ContentSerializerAttribute]
    public string m_sText;

    [ContentSerializerIgnore]
    public string Text
    {
      get { return m_sText; }
      set { m_sText = value; }
    }

    /// <summary>
    /// Defaults to string.Empty, and the volume below defaults to 80. A line without voice-over
    /// elements therefore still has a non-null file name and a volume of 80.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public string m_sVoiceOverFileName = string.Empty;

    [ContentSerializerIgnore]
    public string VoiceOverFileName
    {
      get { return m_sVoiceOverFileName; }
      set { m_sVoiceOverFileName = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public int m_iVoiceOverVolume = 80;

    [ContentSerializerIgnore]
    public int VoiceOverVolume
    {
      get { return m_iVoiceOverVolume; }
      set { m_iVoiceOverVolume = value; }
    }

    /// <summary>
    /// Both next OIDs are plain ints and load as 0 when absent, the same as an explicit 0 in the
    /// XML.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public int m_iNextLineOID;

    [ContentSerializerIgnore]
    public int NextLineOID
    {
      get { return m_iNextLineOID; }
      set { m_iNextLineOID = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public int m_iNextConversationOID;

    [ContentSerializerIgnore]
    public int NextConversationOID
    {
      get { return m_iNextConversationOID; }
      set { m_iNextConversationOID = value; }
    }

    /// <summary>
    /// The pre-command, post-command and answer lists have no initializer and stay null when their
    /// elements are missing, so check for null before iterating.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public List<CCommandXml> m_pCPreCommandXmlList;

    [ContentSerializerIgnore]
    public List<CCommandXml> PreCommandXmlList
    {
      get { return m_pCPreCommandXmlList; }
      set { m_pCPreCommandXmlList = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public List<CCommandXml> m_pCPostCommandXmlList;

    [ContentSerializerIgnore]
    public List<CCommandXml> PostCommandXmlList
    {
      get { return m_pCPostCommandXmlList; }
      set { m_pCPostCommandXmlList = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public List<CAnswerXml> m_pCAnswerXmlList;

    [ContentSerializerIgnore]
    public List<CAnswerXml> AnswerXmlList
    {
      get { return m_pCAnswerXmlList; }
      set { m_pCAnswerXmlList = value; }
    }

    public CLineXml()
    {
    }

    public void Initialize()
    {
    }

  } // end of class CLineXml

} // end of namespace

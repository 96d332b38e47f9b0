/*
 * Holds one answer choice for XNA's content serializer: its text, the line and conversation to
 * continue with, and a list of commands. Each property wraps the serialized field for the same
 * value.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML serializable class FÜR JEDE ANTWORT.
  /// </summary>
  public class CAnswerXml
  {
    public CAnswerXml()
    {
      // Creating the list here keeps it non-null when the optional command element is absent, so
      // Initialize can loop over it without a null check.
      this.m_pCCommandXmlList = new List<CCommandXml>();
    }

    public void Initialize()
    {
      // Throws NullReferenceException if CommandXmlList was set to null, while an empty list just
      // does nothing.
      foreach (CCommandXml pCCommandXml in this.m_pCCommandXmlList)
      {
        pCCommandXml.Initialize();
      }
    }

    [ContentSerializerAttribute]
    public string m_sText;

    [ContentSerializerIgnore]
    public string Text
    {
      get { return m_sText; }
      set { m_sText = value; }
    }

    [ContentSerializerAttribute]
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

    [ContentSerializerAttribute(Optional = true)]
    public List<CCommandXml> m_pCCommandXmlList;

    [ContentSerializerIgnore]
    public List<CCommandXml> CommandXmlList
    {
      get { return m_pCCommandXmlList; }
      set { m_pCCommandXmlList = value; }
    }
  }
}

/*
 * Holds one location for XNA's content serializer: OID, an int lock value, a position, an optional
 * name and an optional list of CStageXml entries. Each field is wrapped by a property that is
 * excluded from serialization.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// Vorgefertigter XML Schnipsel / hier Ortsklasse. Dient dem Einlesen und Speichern in eine XML Datei.
  /// </summary>
  public class CLocationXml
  {
    [ContentSerializerAttribute]
    public int m_iOID;

    [ContentSerializerIgnore]
    public int OID
    {
      get { return m_iOID; }
      set { m_iOID = value; }
    }

    /// <summary>
    /// Stored as an int rather than a bool, so the XML must supply a number and any int value is
    /// kept.
    /// </summary>
    [ContentSerializerAttribute]
    public int m_iLocked;

    [ContentSerializerIgnore]
    public int Locked
    {
      get { return m_iLocked; }
      set { m_iLocked = value; }
    }

    [ContentSerializerAttribute]
    public Vector2 m_vecPosition;

    [ContentSerializerIgnore]
    public Vector2 Position
    {
      get { return m_vecPosition; }
      set { m_vecPosition = value; }
    }

    /// <summary>
    /// Default : string.Empty
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public string m_sName = string.Empty;

    [ContentSerializerIgnore]
    public string Name
    {
      get { return m_sName; }
      set { m_sName = value; }
    }

    /// <summary>
    /// Null when the XML has no stage list, since this field has no initializer.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public List<CStageXml> m_pCStageXmlList;

    [ContentSerializerIgnore]
    public List<CStageXml> StageXmlList
    {
      get { return m_pCStageXmlList; }
      set { m_pCStageXmlList = value; }
    }

    public CLocationXml()
    {
    }

    /// <summary>
    /// Empty body, and CLevelXml.Initialize calls it for each location.
    /// </summary>
    public void Initialize()
    {

    }

  } // end of class CLocationXml

} // end of namespace

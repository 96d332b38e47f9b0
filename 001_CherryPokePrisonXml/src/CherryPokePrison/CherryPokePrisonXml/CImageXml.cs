/*
 * Holds one image record for XNA's content serializer: OID, name, sprite sheet, file name and an
 * optional list of CCircleXml entries. Each property wraps its serialized field.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML parser / serializable class für die Hintergründe, Orte / Connections, Sprites usw.
  /// </summary>
  public class CImageXml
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
    public string m_sName;

    [ContentSerializerIgnore]
    public string Name
    {
      get { return m_sName; }
      set { m_sName = value; }
    }

    /// <summary>
    /// Required, so every image entry in the XML must give a SpriteSheetEnum value.
    /// </summary>
    [ContentSerializerAttribute]
    public SpriteSheetEnum m_pSpriteSheetEnum;

    [ContentSerializerIgnore]
    public SpriteSheetEnum SpriteSheet
    {
      get { return m_pSpriteSheetEnum; }
      set { m_pSpriteSheetEnum = value; }
    }

    [ContentSerializerAttribute]
    public string m_sFileName;

    [ContentSerializerIgnore]
    public string FileName
    {
      get { return m_sFileName; }
      set { m_sFileName = value; }
    }

    /// <summary>
    /// This list has no initializer, so it is null whenever the XML omits it. Callers must check
    /// for null before iterating.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public List<CCircleXml> m_pCCircleXmlList;

    [ContentSerializerIgnore]
    public List<CCircleXml> CircleXmlList
    {
      get { return m_pCCircleXmlList; }
      set { m_pCCircleXmlList = value; }
    }

    public CImageXml()
    {
    }

    public void Initialize()
    {

    }

  } // end of class CImageXml

} // end of namespace

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{

  /// <summary>
  /// Vorgefertigter weiterer XML Schnipsel / hier Itemklasse. Dient dem Einlesen und Speichern in eine XML Datei.
  /// </summary>
  public class CItemXml
  {
    /// <summary>
    /// Required in the XML despite the initial 0.
    /// </summary>
    [ContentSerializerAttribute]
    public int m_iActorOID = 0;

    [ContentSerializerIgnore]
    public int ActorOID
    {
      get { return m_iActorOID; }
      set { m_iActorOID = value; }
    }

    public CItemXml()
    {
    }

  } // end of class CItemXml

} // end of namespace

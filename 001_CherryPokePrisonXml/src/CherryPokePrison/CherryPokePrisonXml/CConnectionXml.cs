using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML serialisierbare CConnection Class die in der Menükarte genutzt wird zum verschachteln von Orten bzw. Räumen.
  /// </summary>
  public class CConnectionXml
  {
    /// <summary>
    /// Both ends are required XML elements. Nothing here checks that either OID exists.
    /// </summary>
    [ContentSerializerAttribute]
    public int m_iOID1;

    [ContentSerializerIgnore]
    public int OID1
    {
      get { return m_iOID1; }
      set { m_iOID1 = value; }
    }

    [ContentSerializerAttribute]
    public int m_iOID2;

    [ContentSerializerIgnore]
    public int OID2
    {
      get { return m_iOID2; }
      set { m_iOID2 = value; }
    }

    public CConnectionXml()
    {
    }

    public void Initialize()
    {

    }

  } // end of class CConnectionXml

} // end of namespace

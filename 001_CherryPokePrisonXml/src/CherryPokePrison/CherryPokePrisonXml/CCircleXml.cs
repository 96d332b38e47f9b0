using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML serialisierbare / serializable Class.
  /// </summary>
  public class CCircleXml
  {
    [ContentSerializerAttribute]
    public int m_iRadius;

    [ContentSerializerAttribute]
    public Vector2 m_vecPosition = new Vector2();


    /// <summary>
    /// Returns the stored vector; Vector2 is a struct, so the caller gets a copy.
    /// </summary>
    public Vector2 GetPosition()
    {
      return m_vecPosition;
    }

    public int GetRadius()
    {
      return m_iRadius;
    }

  } // end of class CCircleXml

} // end of namespace

/*
 * Holds one unit's position, rotation and Race value for XNA's content serializer. Initialize
 * converts the stored rotation into radians.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML Parser.
  /// </summary>
  public class CUnitXml
  {
    [ContentSerializerAttribute(Optional = true)]
    public Vector2 m_vecPosition = new Vector2();

    [ContentSerializerIgnore]
    public Vector2 Position
    {
      get { return m_vecPosition; }
      set { m_vecPosition = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public float m_fRotation = 0.0f;

    [ContentSerializerIgnore]
    public float Rotation
    {
      get { return m_fRotation; }
      set { m_fRotation = value; }
    }

    [ContentSerializerAttribute]
    public int m_iRace;

    [ContentSerializerIgnore]
    public int Race
    {
      get { return m_iRace; }
      set { m_iRace = value; }
    }

    /// <summary>
    /// The constructor is private, so other code cannot create a CUnitXml with new.
    /// </summary>
    private CUnitXml()
    {
    }

    public void Initialize()
    {
      // Converts in place, so call it only once. For example, 180 becomes about 3.1416, and a
      // second call turns that into about 0.0548.
      Rotation = MathHelper.ToRadians( Rotation );
    }

  } // end of class CUnitXml

} // end of namespace

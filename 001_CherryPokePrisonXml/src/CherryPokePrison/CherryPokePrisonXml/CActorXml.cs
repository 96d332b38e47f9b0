/*
 * Holds one actor record for XNA's content serializer. Each value lives in a public field tagged
 * [ContentSerializer], and that field is what gets written to and read from XML. A matching
 * property tagged [ContentSerializerIgnore] reads and writes the same field, so the value is not
 * serialized a second time under another name. Fields marked Optional may be missing from the XML,
 * and a missing one keeps the value it had after construction: nullable ints stay null, booleans
 * stay false and Scale stays 1. Initialize does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// Serializable Class for actors ( persons )!
  /// </summary>
  public class CActorXml
  {
    /// <summary>
    /// Vector2 is a struct, so m_vecPosition is already (0, 0) from its initializer, and these
    /// assignments leave it unchanged.
    /// </summary>
    public CActorXml()
    {
      this.m_vecPosition.X = 0;
      this.m_vecPosition.Y = 0;
    }

    public void Initialize()
    {

    }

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

    [ContentSerializerAttribute]
    public bool m_bVisible;

    [ContentSerializerIgnore]
    public bool Visible
    {
      get { return m_bVisible; }
      set { m_bVisible = value; }
    }

    [ContentSerializerAttribute]
    public bool m_bEnabled;

    [ContentSerializerIgnore]
    public bool Enabled
    {
      get { return m_bEnabled; }
      set { m_bEnabled = value; }
    }

    [ContentSerializerAttribute]
    public Vector2 m_vecPosition = new Vector2();

    /// <summary>
    /// Because Vector2 is a value type, Position hands back a copy. To move an actor, assign a
    /// whole vector to Position or write m_vecPosition.X and m_vecPosition.Y directly.
    /// </summary>
    [ContentSerializerIgnore]
    public Vector2 Position
    {
      get { return m_vecPosition; }
      set { m_vecPosition = value; }
    }

    /// <summary>
    /// Null when no image OID element is present, which lets readers tell an absent value apart
    /// from an OID of 0.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public int? m_iImageOID;

    [ContentSerializerIgnore]
    public int? ImageOID
    {
      get { return m_iImageOID; }
      set { m_iImageOID = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public int? m_iInventoryImageOID = null;

    [ContentSerializerIgnore]
    public int? InventoryImageOID
    {
      get { return m_iInventoryImageOID; }
      set { m_iInventoryImageOID = value; }
    }

    [ContentSerializerAttribute]
    public int m_iDrawOrder;

    [ContentSerializerIgnore]
    public int DrawOrder
    {
      get { return m_iDrawOrder; }
      set { m_iDrawOrder = value; }
    }

    [ContentSerializerAttribute]
    public float m_fAngle;

    [ContentSerializerIgnore]
    public float Angle
    {
      get { return m_fAngle; }
      set { m_fAngle = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public bool m_bIsViewableAsInventory;

    [ContentSerializerIgnore]
    public bool IsViewableAsInventory
    {
      get { return m_bIsViewableAsInventory; }
      set { m_bIsViewableAsInventory = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public bool m_bIsPerson;

    [ContentSerializerIgnore]
    public bool IsPerson
    {
      get { return m_bIsPerson;  }
      set { m_bIsPerson = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public int? m_iCombineGroup = null;

    [ContentSerializerIgnore]
    public int? CombineGroup
    {
      get { return m_iCombineGroup; }
      set { m_iCombineGroup = value; }
    }

    /// <summary>
    /// It describes whether the actor is a combination with other given actors.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public bool m_bIsCombineResult;

    [ContentSerializerIgnore]
    public bool IsCombineResult
    {
      get { return m_bIsCombineResult; }
      set { m_bIsCombineResult = value; }
    }


    /// <summary>
    /// A file that omits this element loads with a scale of 1 rather than the float default of 0.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public float m_fScale = 1;

    [ContentSerializerIgnore]
    public float Scale
    {
      get { return m_fScale; }
      set { m_fScale = value; }
    }

  }
}

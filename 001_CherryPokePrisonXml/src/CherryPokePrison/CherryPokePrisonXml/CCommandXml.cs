/*
 * Describes one scripted command for XNA's content serializer as an ActionType with two optional
 * string parameters.
 */
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// Command für rel. alles, Scripting Klasse / Xml file (von außen, Extern).
  /// </summary>
  public class CCommandXml
  {
    /// <summary>
    /// The backing fields are private, but the [ContentSerializer] attribute still makes the
    /// serializer read and write them. The public properties are ignored so nothing is stored
    /// twice.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    private string m_sParam2;

    [ContentSerializerIgnore]
    public string Param2
    {
      get { return m_sParam2; }
      set { m_sParam2 = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    private string m_sParam1;

    [ContentSerializerIgnore]
    public string Param1
    {
      get { return m_sParam1; }
      set { m_sParam1 = value; }
    }

    [ContentSerializerAttribute]
    private ActionType m_enumAction;

    [ContentSerializerIgnore]
    public ActionType Action
    {
      get { return m_enumAction; }
      set { m_enumAction = value; }
    }

    public CCommandXml()
    {
    }

    public void Initialize()
    {

    }

    /// <summary>
    /// Execute and Initialize have empty bodies, so calling them has no effect.
    /// </summary>
    public void Execute()
    {

    }

  } // end of class CCommandXml

} // end of namespace

using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace VELRALIX.CherryPokePrison.Xml
{

  /// <summary>
  /// Command für rel. alles, Scripting Klasse / Xml file (von außen, Extern).
  /// </summary>
  public class CSetLightCommandXml : CCommandXml
  {

    /// <summary>
    /// Adds no members; it inherits Param1, Param2 and Action from CCommandXml.
    /// </summary>
    public CSetLightCommandXml()
    {
    }

  } // end of class CSetLightCommandXml

} // end of namespace

using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// Vorgefertigter XML Schnipsel / hier Bühnenklasse. Dient dem Einlesen und Speichern in eine XML Datei.
  /// </summary>
  public class CStageXml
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
    /// Required here, while CConversationXml stores a nullable stage type.
    /// </summary>
    [ContentSerializerAttribute]
    public StageTypeEnum m_pStageTypeEnum;

    [ContentSerializerIgnore]
    public StageTypeEnum StageType
    {
      get { return m_pStageTypeEnum; }
      set { m_pStageTypeEnum = value; }
    }  

    /// <summary>
    /// Required despite the string.Empty initializer, so the XML must contain it.
    /// </summary>
    [ContentSerializerAttribute]
    public string m_sName = string.Empty;

    [ContentSerializerIgnore]
    public string Name
    {
      get { return m_sName; }
      set { m_sName = value; }
    }

    /// <summary>
    /// The music file name.
    /// </summary>
    [ContentSerializerAttribute]
    public string m_sMusicName;

    [ContentSerializerIgnore]
    public string MusicName
    {
      get { return m_sMusicName; }
      set { m_sMusicName = value; }
    }

    /// <summary>
    /// The background music volume of the current stage.
    /// </summary>
    [ContentSerializerAttribute]
    public int m_iMusicVolume;

    [ContentSerializerIgnore]
    public int MusicVolume
    {
      get { return m_iMusicVolume; }
      set { m_iMusicVolume = value; }
    }

    /// <summary>
    /// Controls wether the stage has an exit back to the map.
    /// </summary>
    [ContentSerializerAttribute]
    public bool m_bExitToMap;

    [ContentSerializerIgnore]
    public bool ExitToMap
    {
      get { return m_bExitToMap; }
      set { m_bExitToMap = value; }
    }

    /// <summary>
    /// The music fields and both exit flags are required elements.
    /// </summary>
    [ContentSerializerAttribute]
    public bool m_bExitLocked;

    [ContentSerializerIgnore]
    public bool ExitLocked
    {
      get { return m_bExitLocked; }
      set { m_bExitLocked = value; }
    }

    /// <summary>
    /// The only optional flag of the stage; it has no property and stays false when absent.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public bool m_bPlayEntrySound = false;

    /// <summary>
    /// List of actors for the current stage.
    /// </summary>
    [ContentSerializerAttribute(Optional = true)]
    public List<CActorXml> m_pCActorXmlList;

    [ContentSerializerIgnore]
    public List<CActorXml> ActorXmlList
    {
      get { return m_pCActorXmlList; }
      set { m_pCActorXmlList = value; }
    }

    [ContentSerializerAttribute(Optional = true)]
    public List<CCommandXml> m_pCScriptCommandList;

    [ContentSerializerIgnore]
    public List<CCommandXml> ScriptCommandList
    {
      get { return m_pCScriptCommandList; }
      set { m_pCScriptCommandList = value; }
    }

    public CStageXml()
    {
    }

    public void Initialize()
    {
    }

  } // end of class CStageXml

} // end of namespace

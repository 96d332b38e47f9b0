/*
 * Holds one level as six lists for XNA's content serializer: images, locations, connections,
 * script commands, conversations and items. Each list starts empty and is required in the XML. The
 * Get methods return the stored list objects themselves, so adding or removing through them
 * changes the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Xml
{
  /// <summary>
  /// XML serialisierbare und eigenständig nutzbare Menükartenklasse mit Bildern, Orten, Verbindungen, Skriptbefehlen, Dialogen und Items.
  /// </summary>
  public class CLevelXml
  {
    [ContentSerializerAttribute]
    public List<CImageXml> m_pCImageXmlList = new List<CImageXml>();

    [ContentSerializerAttribute]
    public List<CLocationXml> m_pCLocationXmlList = new List<CLocationXml>();

    [ContentSerializerAttribute]
    public List<CConnectionXml> m_pCConnectionXmlList = new List<CConnectionXml>();

    [ContentSerializerAttribute]
    public List<CCommandXml> m_pCScriptCommandXmlList = new List<CCommandXml>();

    [ContentSerializerAttribute]
    public List<CConversationXml> m_pCConversationXmlList = new List<CConversationXml>();

    /// <summary>
    /// List of all items at the current level.
    /// </summary>
    [ContentSerializerAttribute]
    public List<CItemXml> m_pCItemXmlList = new List<CItemXml>();

    public CLevelXml()
    {
    }

    /// <summary>
    /// Initialize only reaches the locations, and CLocationXml.Initialize has an empty body.
    /// Images, conversations and the other lists are not visited.
    /// </summary>
    public void Initialize()
    {
      foreach (CLocationXml pCLocationXml in m_pCLocationXmlList)
      {
        pCLocationXml.Initialize();
      }
    }

    /// <summary>
    /// Dispose does nothing, and the class does not implement IDisposable.
    /// </summary>
    public void Dispose()
    {

    }

    public List<CItemXml> GetItemXmlList()
    {
      return m_pCItemXmlList;
    }

    public List<CLocationXml> GetLocationList()
    {
      return m_pCLocationXmlList;
    }

    public List<CConnectionXml> GetConnectionList()
    {
      return m_pCConnectionXmlList;
    }

    public List<CConversationXml> GetConversationList()
    {
      return m_pCConversationXmlList;
    }

    public List<CImageXml> GetImageList()
    {
      return m_pCImageXmlList;
    }

    public List<CCommandXml> GetScriptCommandList()
    {
      return m_pCScriptCommandXmlList;
    }

  } // end of class CLevelXml

} // end of namespace

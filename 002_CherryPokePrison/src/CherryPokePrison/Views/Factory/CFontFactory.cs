/*
 * Lazily created singleton that loads eight fixed GUI sprite fonts on the first GetGuiFont call
 * and then hands them out by enum value. The Game passed on that first call supplies the services
 * for the factory's own ContentManager. Later calls ignore their Game argument, because the loaded
 * flag is already set. The class never disposes that manager, so the fonts stay loaded for the
 * life of the instance, which the static field keeps for the rest of the process.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Enumerations;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.CherryPokePrison.Views.Factory
{
  internal class CFontFactory
  {
    /// <summary>
    /// The single shared instance, created by GetInstance on first use; the private constructor
    /// stops any other instance being made.
    /// </summary>
    static CFontFactory m_pCFontFactory;
    SpriteFont m_pMoireExtraBold18SpriteFont;
    SpriteFont m_pMoireExtraBold24SpriteFont;
    SpriteFont m_pMoire24SpriteFont;
    SpriteFont m_pMoire26SpriteFont;
    SpriteFont m_pMoireExtraBold30SpriteFont;
    SpriteFont m_pMoireExtraBold36SpriteFont;
    SpriteFont m_pMoireExtraBold42SpriteFont;
    SpriteFont m_pMoireExtraBold48SpriteFont;
    ContentManager m_pContentManager;
    bool m_bFontsAreLoaded;

    public static CFontFactory GetInstance()
    {
      if (CFontFactory.m_pCFontFactory == null)
      {
        CFontFactory.m_pCFontFactory = new CFontFactory();
      }

      return CFontFactory.m_pCFontFactory;
    }

    private CFontFactory()
    {
    }

    private void LoadFonts(Game pGame)
    {
      // Guard so the fonts load only once however many times GetGuiFont is called.
      if (!m_bFontsAreLoaded)
      {
        m_bFontsAreLoaded = true;

        m_pContentManager = new ContentManager(pGame.Services, "Content");

        m_pMoireExtraBold18SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-18");
        m_pMoireExtraBold24SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-24");
        m_pMoire24SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-24");
        m_pMoire26SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-26");
        m_pMoireExtraBold30SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-30");
        m_pMoireExtraBold36SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-36");
        m_pMoireExtraBold42SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-42");
        m_pMoireExtraBold48SpriteFont = m_pContentManager.Load<SpriteFont>("Textures\\Fonts\\Moire-Extra-Bold-48");

        // With a space as DefaultCharacter, characters missing from a font are drawn and measured
        // as a space, rather than making DrawString or MeasureString throw.
        m_pMoireExtraBold18SpriteFont.DefaultCharacter = ' ';
        m_pMoireExtraBold24SpriteFont.DefaultCharacter = ' ';
        m_pMoire24SpriteFont.DefaultCharacter = ' ';
        m_pMoire26SpriteFont.DefaultCharacter = ' ';
        m_pMoireExtraBold30SpriteFont.DefaultCharacter = ' ';
        m_pMoireExtraBold36SpriteFont.DefaultCharacter = ' ';
        m_pMoireExtraBold42SpriteFont.DefaultCharacter = ' ';
        m_pMoireExtraBold48SpriteFont.DefaultCharacter = ' ';
     }
    }

    /// <summary>
    /// Loads the fonts on demand, then maps the enum value to the matching cached font; every call
    /// for the same value returns the same SpriteFont object.
    /// </summary>
    public SpriteFont GetGuiFont(Game pGame, GuiFonts pGuiFont)
    {
      LoadFonts(pGame);

      switch (pGuiFont)
      {
        case GuiFonts.MoireExtraBold18SpriteFont:
          return (m_pMoireExtraBold18SpriteFont);
        case GuiFonts.MoireExtraBold24SpriteFont:
          return (m_pMoireExtraBold24SpriteFont);
        case GuiFonts.Moire24SpriteFont:
          return (m_pMoire24SpriteFont);
        case GuiFonts.Moire26SpriteFont:
          return (m_pMoire26SpriteFont);
        case GuiFonts.MoireExtraBold30SpriteFont:
          return (m_pMoireExtraBold30SpriteFont);
        case GuiFonts.MoireExtraBold36SpriteFont:
          return (m_pMoireExtraBold36SpriteFont);
        case GuiFonts.MoireExtraBold42SpriteFont:
          return (m_pMoireExtraBold42SpriteFont);
        case GuiFonts.MoireExtraBold48SpriteFont:
          return (m_pMoireExtraBold48SpriteFont);
        // Any GuiFonts value without a case above ends up here and throws.
        default:
          throw (new System.Exception("Error: Unable to find Font!"));
      }
    }
  }
}

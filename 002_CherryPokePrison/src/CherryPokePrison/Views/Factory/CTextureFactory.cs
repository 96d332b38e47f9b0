/*
 * Loads one background texture for each StageTypeEnum value and hands it out by stage kind.
 * Initialize must run before GetTexture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Views.Factory
{
  /// <summary>
  /// The background of each kind of stage.
  /// </summary>
  public class CTextureFactory
  {
    Dictionary<StageTypeEnum, Texture2D> m_pStageTextureDictionary = new Dictionary<StageTypeEnum, Texture2D>();

    public CTextureFactory()
    {
    }

    public void Initialize(Game pGame)
    {
      foreach (StageTypeEnum pStageTypeEnum in Enum.GetValues(typeof(StageTypeEnum)))
      {
        // The asset name is the enum member's name, so TOILET loads "Textures\Stages\TOILET".
        m_pStageTextureDictionary[pStageTypeEnum] = pGame.Content.Load<Texture2D>("Textures\\Stages\\" + pStageTypeEnum);
      }
    }

    public Texture2D GetTexture(StageTypeEnum pStageTypeEnum)
    {
      return (m_pStageTextureDictionary[pStageTypeEnum]);
    }
  }
}

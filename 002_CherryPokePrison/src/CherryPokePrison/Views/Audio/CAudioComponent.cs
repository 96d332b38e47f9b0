/*
 * Game component that wraps the XACT audio engine: Initialize loads the engine settings, wave bank
 * and sound bank from fixed content paths, Update pumps the engine each frame, and the other
 * methods hand out categories and cues by name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace VELRALIX.CherryPokePrison.Views.Audio
{
  public class CAudioComponent : GameComponent
  {
    private AudioEngine m_pAudioEngine;
    private WaveBank m_pWaveBank;
    private SoundBank m_pSoundBank;

    public CAudioComponent(Game game)
      : base(game)
    {
    }

    public override void Initialize()
    {
      m_pAudioEngine = new AudioEngine("Content\\audio.xgs");
      m_pWaveBank = new WaveBank(m_pAudioEngine, "Content\\Wave Bank.xwb");
      if (m_pWaveBank != null)
        m_pSoundBank = new SoundBank(m_pAudioEngine, "Content\\Sound Bank.xsb");

      m_pAudioEngine.Update();

      base.Initialize();
    }


    public override void Update(GameTime gameTime)
    {
      m_pAudioEngine.Update();
      base.Update(gameTime);
    }

    public AudioCategory GetAudioCategory(string sCategory)
    {
      return (m_pAudioEngine.GetCategory(sCategory));
    }

    public void PlayCue(string cue)
    {
      m_pSoundBank.PlayCue(cue);
    }

    public Cue GetCue(string cue)
    {
      try
      {

        return (m_pSoundBank.GetCue(cue));
      }
      catch(InstancePlayLimitException)
      {
        return (null);
      }
    }
    
  }
}

/*
 * Manages every sound the game plays through one shared instance: short effects, looping and
 * adjustable effect instances, background music from WAV assets, XACT cues or MediaPlayer songs,
 * and a single voice-over track. Initialize must run first, because it creates the instance,
 * registers it as a game component, looks up the CAudioComponent service and builds the
 * dictionaries and the two private content managers that all the static methods use through the
 * shared field. Assets are registered under string aliases by the Load methods, and the Play,
 * Pause, Resume and Stop methods later look them up by those aliases. Music and voice-over each
 * keep one live SoundEffectInstance, and each sits in its own ContentManager so the previous asset
 * can be unloaded when the next one starts. The name of the track last started is shared by the
 * XACT and WAV music paths and is what IsMusicPlaying and StopWavMusic compare against.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace VELRALIX.CherryPokePrison.Views.Audio
{
    /// <summary>
    /// A GameComponent that works as a singleton: its constructor is private, and callers use the
    /// static methods, which all reach the state through m_pCAudioRenderer.
    /// </summary>
    public class CAudioRenderer : GameComponent
    {
        #region Fields

        /// <summary>
        /// Audio service fetched from Game.Services in Initialize; it supplies the "Music" category
        /// and the XACT cues.
        /// </summary>
        private CAudioComponent                            m_pCAudioComponent;
        /// <summary>
        /// Refetched by each PlayXactMusic call so its volume can be set before the cue plays.
        /// </summary>
        private AudioCategory                              m_pMusicAudioCategory;
        /// <summary>
        /// The cue from the latest PlayXactMusic call; StopXactMusic, PauseXactMusic and
        /// ResumeXactMusic act on this cue only.
        /// </summary>
        private Cue                                        m_pMusicCue;
        /// <summary>
        /// One reusable instance per alias, so looping, volume and stopping can be controlled
        /// afterwards; filled by LoadSoundInstance.
        /// </summary>
        private Dictionary<string, SoundEffectInstance>    m_pSoundEffectInstanceDictionary;
        /// <summary>
        /// Plain effects per alias for fire-and-forget playback through PlaySound(string); filled
        /// by LoadSound.
        /// </summary>
        private Dictionary<string, SoundEffect>            m_pSoundEffectDictionary;
        /// <summary>
        /// Filled by LoadMusicInstance and handed to callers by GetMusicInstanceDictionary; the WAV
        /// music methods here use m_pMusicInstance instead.
        /// </summary>
        private Dictionary<string, SoundEffectInstance>    m_pMusicInstanceDictionary;
        /// <summary>
        /// Songs per alias for MediaPlayer playback through PlaySong; filled by LoadSong(string,
        /// string).
        /// </summary>
        private Dictionary<string, Song>                   musicBank;
        /// <summary>
        /// Only one voice-over exists at a time; PlayVoiceOver replaces it and
        /// CleanUpVoiceOverFiles releases it once stopped.
        /// </summary>
        private SoundEffectInstance                        m_pVoiceOverInstance;
        /// <summary>
        /// Only one WAV music track exists at a time; PlayWavMusic replaces it.
        /// </summary>
        private SoundEffectInstance                        m_pMusicInstance;
        /// <summary>
        /// Stays null until Initialize runs, so any static call made earlier fails with a
        /// NullReferenceException.
        /// </summary>
        private static CAudioRenderer                      m_pCAudioRenderer = null;
        /// <summary>
        /// Asset path prefixes relative to the content root; the content name passed to a Load or
        /// Play method is appended to the matching prefix.
        /// </summary>
        private static readonly string                     s_sSoundAssetLocation = "Audio/Sounds/Effects/";
        private static readonly string                     s_sMusicAssetLocation = "Audio/Music/";
        private static readonly string                     s_sVoiceOverAssetLocation = "Audio/Voice Overs/";

        /// <summary>
        /// Voice-overs and music load through their own managers instead of Game.Content, so
        /// calling Unload on one releases only that kind of asset and leaves effects and other
        /// content in place.
        /// </summary>
        private ContentManager m_pVoiceOversContentManager;
        private ContentManager m_pMusicContentManager;
        /// <summary>
        /// Name of the last music started by either PlayXactMusic or PlayWavMusic; an empty builder
        /// means no track is recorded, and reusing one builder avoids a new string per track
        /// change.
        /// </summary>
        private StringBuilder m_sbMusicTrackPlaying = new StringBuilder(100);

        /// <summary>
        /// Mute switch set by EnableMusic and read by IsMusicEnabled; it starts true, so music is
        /// enabled by default.
        /// </summary>
        private bool m_bMusicEnabled = true;

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Only Initialize constructs the renderer, which keeps a single shared instance.
        /// </summary>
        private CAudioRenderer(Game game)
            : base(game)
        {
        }

        #endregion

        #region Get Methods

        /// <summary>
        /// Returns null until Initialize has run.
        /// </summary>
        public static CAudioRenderer GetInstance
        {
            get
            {
                return m_pCAudioRenderer;
            }
        }

        #endregion

        #region Dictionary Methods

        /// <summary>
        /// Gets the playing music.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, SoundEffectInstance> GetMusicInstanceDictionary()
        {
            // Returns the live dictionary, not a copy, so changes a caller makes show up here too.
            return m_pMusicInstanceDictionary;
        }

        #endregion

        #region Load Methods

        /// <summary>
        /// Loads a sound, but as an instance!
        /// This is useful for adjusting volume, pitch, etc
        /// </summary>
        /// <param name="contentName"></param>
        /// <param name="alias"></param>
        public static void LoadSoundInstance(String contentName, String alias)
        {
            // Game.Content caches loaded assets by name, so loading the same content again returns
            // the already loaded effect.
            SoundEffect pSoundEffect = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sSoundAssetLocation + contentName);

            SoundEffectInstance pSoundEffectInstance = pSoundEffect.CreateInstance();

            // The first registration for an alias wins; a later call with the same alias leaves
            // the stored instance unchanged.
            if (!m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(alias))
            {
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Add(alias, pSoundEffectInstance);
            }
        }

        /// <summary>
        /// Adds a sound
        /// </summary>
        /// <param name="contentName"></param>
        /// <param name="alias"></param>
        public static void LoadSound(String contentName, String alias)
        {
            // Assets come from the shared Game.Content and stay loaded until that manager unloads,
            // unlike music and voice-overs.
            SoundEffect pSoundEffect = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sSoundAssetLocation + contentName);

            // Duplicate aliases are ignored, so the first effect registered under a name is the
            // one PlaySound plays.
            if (!m_pCAudioRenderer.m_pSoundEffectDictionary.ContainsKey(alias))
            {
                m_pCAudioRenderer.m_pSoundEffectDictionary.Add(alias, pSoundEffect);
            }
        }

        /// <summary>
        /// Loads a sound, but as an instance!
        /// This is useful for adjusting volume, pitch, etc
        /// </summary>
        /// <param name="contentName"></param>
        /// <param name="alias"></param>
        public static void LoadMusicInstance(String contentName, String alias)
        {
            // Music instances are loaded from the music folder but through Game.Content, not
            // through m_pMusicContentManager, so PlayWavMusic's unloading does not release them.
            SoundEffect pSoundEffect = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sMusicAssetLocation + contentName);

            SoundEffectInstance pSoundEffectInstance = pSoundEffect.CreateInstance();

            if (!m_pCAudioRenderer.m_pMusicInstanceDictionary.ContainsKey(alias))
            {
                m_pCAudioRenderer.m_pMusicInstanceDictionary.Add(alias, pSoundEffectInstance);
            }
        }

        /// <summary>
        /// Timer has expired we need to unload the current voice over before starting up another one and loading its content
        /// </summary>
        public static void CleanUpVoiceOverFiles()
        {
            // Releases the voice-over only once it has finished or been stopped; a playing or
            // paused voice-over is left alone, so calling this repeatedly from a timer is
            // harmless.
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null && m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Stopped)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Dispose();
                m_pCAudioRenderer.m_pVoiceOverInstance = null;
                // The manager itself is kept, so the next PlayVoiceOver takes its null-instance
                // branch and loads into this now empty manager.
                m_pCAudioRenderer.m_pVoiceOversContentManager.Unload();
            }
        }

        /// <summary>
        /// Loads a Song for MediaPlayer from the music folder; a duplicate alias keeps the first
        /// song.
        /// </summary>
        public static void LoadSong(string contentName, string alias)
        {
            Song song = m_pCAudioRenderer.Game.Content.Load<Song>(s_sMusicAssetLocation + contentName);

            if (!m_pCAudioRenderer.musicBank.ContainsKey(alias))
            {
                m_pCAudioRenderer.musicBank.Add(alias, song);
            }
        }

        /// <summary>
        /// Registers the game's effects with aliases equal to their asset names; this must run
        /// after Initialize, since it writes into the dictionaries created there.
        /// </summary>
        public static void LoadSounds()
        {
            LoadSoundInstance("Door.Opens.And.Shuts", "Door.Opens.And.Shuts");
            LoadSoundInstance("Light.Switch.Click", "Light.Switch.Click");
            LoadSoundInstance("Kis.Kis", "Kis.Kis");
            LoadSoundInstance("Old.Telephone.Ring", "Old.Telephone.Ring");
            LoadSoundInstance("Old.Telephone.Ring-Short", "Old.Telephone.Ring-Short");
            LoadSoundInstance("Engine.In.Loop", "Engine.In.Loop");
            LoadSoundInstance("Load.Shotgun.And.Fire", "Load.Shotgun.And.Fire");
            LoadSoundInstance("Shotgun.Butt", "Shotgun.Butt");
            LoadSoundInstance("Fall.To.Floor", "Fall.To.Floor");
            LoadSoundInstance("Victory", "Victory");
            LoadSoundInstance("Zipper.Down", "Zipper.Down");
            LoadSoundInstance("Zipper.Up", "Zipper.Up");
            LoadSoundInstance("Cash.Register.Purchase", "Cash.Register.Purchase");
            LoadSoundInstance("Long.Kiss", "Long.Kiss");
            LoadSoundInstance("Remote.Click", "Remote.Click");
            LoadSoundInstance("Transporter", "Transporter");
            LoadSoundInstance("Alert", "Alert");
            LoadSoundInstance("Sheep.Baa", "Sheep.Baa");
            LoadSoundInstance("To.Be.Continued", "To.Be.Continued");
            LoadSoundInstance("Camera.Shot", "Camera.Shot");
            LoadSoundInstance("Purchase.CPP", "Purchase.CPP");
            LoadSoundInstance("Fart", "Fart");
            LoadSoundInstance("Cigarette.Lighter", "Cigarette.Lighter");
            LoadSoundInstance("Fireball", "Fireball");
            LoadSoundInstance("Explosion", "Explosion");
            LoadSoundInstance("9MM.Triple.Shot", "9MM.Triple.Shot");
            LoadSoundInstance("Electricity", "Electricity");
            LoadSoundInstance("Clyde.Says.Locked", "Clyde.Says.Locked");
            LoadSoundInstance("Karate.1", "Karate.1");
            LoadSoundInstance("Karate.2", "Karate.2");
            LoadSoundInstance("Karate.3", "Karate.3");
            LoadSoundInstance("Karate.4", "Karate.4");
            LoadSoundInstance("Cell.Door.Opening", "Cell.Door.Opening");
            LoadSoundInstance("Chug", "Chug");
            LoadSoundInstance("Medical.Cabinet.Opening", "Medical.Cabinet.Opening");
            LoadSoundInstance("Medical.Cabinet.Closing", "Medical.Cabinet.Closing");
            LoadSoundInstance("Cuckoo.Clock.Chime", "Cuckoo.Clock.Chime");
            LoadSoundInstance("Women.Walking.In.Heels", "Women.Walking.In.Heels");
            LoadSoundInstance("Remove.Screw", "Remove.Screw");
            LoadSoundInstance("Removing.Vent", "Removing.Vent");
            LoadSoundInstance("Vent.Crawling", "Vent.Crawling");
            LoadSoundInstance("Scream.Of.Anguish", "Scream.Of.Anguish");
            LoadSoundInstance("Swoosh", "Swoosh");
            LoadSoundInstance("Suspence", "Suspence");
            LoadSoundInstance("Projector.Running", "Projector.Running");
            LoadSoundInstance("Safe.Opening", "Safe.Opening");
            LoadSoundInstance("Gavel.Hitting", "Gavel.Hitting");
            LoadSoundInstance("Falling.Impact", "Falling.Impact");
            LoadSoundInstance("Man.Walking.In.Boots", "Man.Walking.In.Boots");
            LoadSoundInstance("Scissors.Snip", "Scissors.Snip");
            LoadSoundInstance("Toilet.Tank-Remove.Lid", "Toilet.Tank-Remove.Lid");
            LoadSoundInstance("Toilet.Tank-Replace.Lid", "Toilet.Tank-Replace.Lid");
            LoadSoundInstance("Toilet.Flushing", "Toilet.Flushing");
            LoadSoundInstance("Key.Card.Swipe", "Key.Card.Swipe");
            LoadSoundInstance("Beep", "Beep");
            LoadSoundInstance("Sliding.Door.Opening", "Sliding.Door.Opening");
            LoadSoundInstance("Match.Lighting", "Match.Lighting");
            LoadSoundInstance("Unlock.Door", "Unlock.Door");
            LoadSoundInstance("Slide", "Slide");
            LoadSoundInstance("Alarm.Code.Rejected", "Alarm.Code.Rejected");
            LoadSoundInstance("Insert.Coin", "Insert.Coin");
            LoadSoundInstance("Kicking.Metal.Can", "Kicking.Metal.Can");
            LoadSoundInstance("Hammering", "Hammering");
            LoadSoundInstance("Telephone.Busy", "Telephone.Busy");
            LoadSoundInstance("Telephone.Out.Of.Service", "Telephone.Out.Of.Service");
            LoadSoundInstance("TV.Static", "TV.Static");

            // Some names, such as Karate.1 to Karate.4, Alert, Beep and Sheep.Baa, are registered
            // both here and as instances above, so they can be played either as overlapping
            // one-shots or as a single controllable instance.
            LoadSound("Sheep.Baa", "Sheep.Baa");
            LoadSound("Beer.Bottle.Open", "Beer.Bottle.Open");
            LoadSound("Footstep", "Footstep");
            LoadSound("Ladder.Step", "Ladder.Step");
            LoadSound("Shotgun.Fire", "Shotgun.Fire");
            LoadSound("Bottle.Smash", "Bottle.Smash");
            LoadSound("Karate.1", "Karate.1");
            LoadSound("Karate.2", "Karate.2");
            LoadSound("Karate.3", "Karate.3");
            LoadSound("Karate.4", "Karate.4");
            LoadSound("Keypad.Tone", "Keypad.Tone");
            LoadSound("Safe.Dial.Turning", "Safe.Dial.Turning");
            LoadSound("Bullet.Impacts.Metal", "Bullet.Impacts.Metal");
            LoadSound("Alert", "Alert");
            LoadSound("Beep", "Beep");
            LoadSound("Alarm.Code.Accepted", "Alarm.Code.Accepted");
            LoadSound("Alarm.Code.Rejected", "Alarm.Code.Rejected");
            LoadSound("Fall.To.Floor", "Fall.To.Floor");
            LoadSound("Scream.Of.Anguish", "Scream.Of.Anguish");
        }

        public static void LoadSong()
        {
        }

        #endregion

        #region Accessor Methods
        /// <summary>
        /// Property on CAudioRenderer to retrieve sound instances by a string, would suggest
        /// doing this sparingly
        /// </summary>
        /// <param name="soundName">name of sound</param>
        /// <returns>the sound instance</returns>
        public SoundEffectInstance this[string soundName]
        {
            // Returns null for an unknown name rather than throwing, unlike PlaySoundInstance;
            // callers must check the result.
            get
            {
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
                {
                    return m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName];
                }

                return null;
            }
        }

        /// <summary>
        /// Play's XACT Sound Track
        /// </summary>
        /// <param name="sTrackName"></param>
        /// <param name="fMusicVolume"></param>
        public static void PlayXactMusic(string sTrackName, float fMusicVolume)
        {
            // Records the track name first so IsMusicPlaying can match it against the cue started
            // below.
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sTrackName);
            m_pCAudioRenderer.m_pMusicAudioCategory = m_pCAudioRenderer.m_pCAudioComponent.GetAudioCategory("Music");
            // Volume is taken on a 0 to 100 scale: for example fMusicVolume 80 gives 80 * 0.01 =
            // 0.8 on the category.
            m_pCAudioRenderer.m_pMusicAudioCategory.SetVolume(fMusicVolume * 0.01f);
            // The new cue replaces the stored one without stopping it, so a cue already playing
            // keeps playing but can no longer be reached through m_pMusicCue.
            m_pCAudioRenderer.m_pMusicCue = m_pCAudioRenderer.m_pCAudioComponent.GetCue(sTrackName);
            m_pCAudioRenderer.m_pMusicCue.Play();
        }

        /// <summary>
        /// This functions as a Mute button for music so when we choose not to play music
        /// we can disable it from firing off
        /// </summary>
        /// <param name="bVolume"></param>
        public static void EnableMusic(bool bVolume)
        {
            // Only stores the flag; nothing in this class stops or starts music when it changes.
            m_pCAudioRenderer.m_bMusicEnabled = bVolume;
        }

        /// <summary>
        /// Is the music supposed to play?
        /// </summary>
        /// <returns></returns>
        public static bool IsMusicEnabled()
        {
            // Returns the flag last passed to EnableMusic, or true if it was never called.
            return m_pCAudioRenderer.m_bMusicEnabled;
        }

        /// <summary>
        /// Play's a sound out of its dictionary
        /// </summary>
        /// <param name="soundName"></param>
        public static void PlaySound(string soundName)
        {
            // A plain SoundEffect plays without a controllable handle, so several plays of the
            // same alias can overlap and none can be stopped through this class.
            if (m_pCAudioRenderer.m_pSoundEffectDictionary.ContainsKey(soundName))
            {
                m_pCAudioRenderer.m_pSoundEffectDictionary[soundName].Play();
            }
            else
            {
                // An unregistered alias is treated as an error and throws, unlike StopSound, which
                // ignores unknown names.
                throw new Exception("Error: Unable to PlaySound = " + soundName);
            }
        }

        /// <summary>
        /// Plays a sound as an instance
        /// </summary>
        /// <param name="sSoundName"></param>
        public static void PlayWavMusic(string sSoundName, float fVolume, bool bIsLooped)
        {
            // The recorded name changes before the old track is stopped, so IsMusicPlaying and
            // StopWavMusic refer to the new track from this point.
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sSoundName);

            // With a track already present, the old instance and everything in the music manager
            // are released and a fresh manager is built, so only the new track's asset stays in
            // memory.
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_pMusicInstance.Stop();
                m_pCAudioRenderer.m_pMusicInstance.Dispose();
                m_pCAudioRenderer.m_pMusicInstance = null;
                m_pCAudioRenderer.m_pMusicContentManager.Unload();

                m_pCAudioRenderer.m_pMusicContentManager.Dispose();
                m_pCAudioRenderer.m_pMusicContentManager = null;
                m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                // Loading goes through the rebuilt manager, so this asset is released again the
                // next time music is replaced.
                SoundEffect soundEffect = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = soundEffect.CreateInstance();

                // Looping is only ever switched on here; a fresh instance starts unlooped, so
                // passing false leaves it unlooped.
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                    if (bIsLooped)
                    {
                        m_pCAudioRenderer.m_pMusicInstance.IsLooped = bIsLooped;
                    }
                }
                // Volume uses the 0 to 100 scale: for example fVolume 50 gives an instance volume
                // of 0.5.
                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
            else
            {
                // First track: the manager created in Initialize is still empty, so it is used
                // directly without rebuilding.
                SoundEffect soundEffect = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = soundEffect.CreateInstance();
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                    if (bIsLooped)
                    {
                        m_pCAudioRenderer.m_pMusicInstance.IsLooped = bIsLooped;
                    }
                }

                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
        }

        /// <summary>
        /// Same replacement sequence as the three-argument overload, but the track always loops.
        /// </summary>
        public static void PlayWavMusic(string sSoundName, float fVolume)
        {
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sSoundName);

            // Releases the previous track and its content before loading the new one, as in the
            // other overload.
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_pMusicInstance.Stop();
                m_pCAudioRenderer.m_pMusicInstance.Dispose();
                m_pCAudioRenderer.m_pMusicInstance = null;
                m_pCAudioRenderer.m_pMusicContentManager.Unload();

                m_pCAudioRenderer.m_pMusicContentManager.Dispose();
                m_pCAudioRenderer.m_pMusicContentManager = null;
                m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                SoundEffect soundEffect = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = soundEffect.CreateInstance();

                // The new instance is forced to loop, so the track keeps repeating until
                // StopWavMusic or another PlayWavMusic call.
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                        m_pCAudioRenderer.m_pMusicInstance.IsLooped = true;
                }
                // For example fVolume 100 gives full volume 1.0.
                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
            else
            {
                // First track: loads into the manager created in Initialize.
                SoundEffect soundEffect = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = soundEffect.CreateInstance();
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                    m_pCAudioRenderer.m_pMusicInstance.IsLooped = true;
                }

                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
        }

        /// <summary>
        /// Stops specified sound instance from playing
        /// </summary>
        /// <param name="sSoundName"></param>
        public static void StopWavMusic(string sSoundName)
        {
            // Stops only if the named track is the one recorded and is currently playing; any
            // other name, or a paused track, leaves everything unchanged.
            if ((m_pCAudioRenderer.m_pMusicInstance != null) &&
                (m_pCAudioRenderer.m_sbMusicTrackPlaying.ToString() == sSoundName) &&
                (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing))
            {
                // Clearing the name makes IsMusicPlaying report false for this track from now on.
                m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
                m_pCAudioRenderer.m_pMusicInstance.Stop();

                // Blocks the calling thread, without sleeping, until the instance reports Stopped,
                // so the caller returns only once playback has ended.
                do
                {
                }while(m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Stopped);
            }
        }

        /// <summary>
        /// Stops whatever music is playing
        /// </summary>
        public static void StopWavMusic()
        {
            // Stops whichever WAV track is present, whatever its name or state, but keeps the
            // instance and its content loaded for a later PlayWavMusic.
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
                m_pCAudioRenderer.m_pMusicInstance.Stop();

                // Blocks without sleeping until the instance reports Stopped.
                do
                {
                }while(m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Stopped);
            }
        }


        /// <summary>
        /// Acts on the last cue from PlayXactMusic; it needs PlayXactMusic to have run first, since
        /// m_pMusicCue starts null. The recorded track name is not cleared here.
        /// </summary>
        public static void StopXactMusic()
        {
            m_pCAudioRenderer.m_pMusicCue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Plays a voice over
        /// </summary>
        /// <param name="sSoundName"></param>
        /// <param name="fVolume"></param>
        public static void PlayVoiceOver(string sSoundName, float fVolume)
        {
            // With a voice-over already present, it is stopped, released and its content unloaded,
            // and a new manager is created before the next file loads.
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Stop();
                m_pCAudioRenderer.m_pVoiceOverInstance.Dispose();
                m_pCAudioRenderer.m_pVoiceOverInstance = null;
                m_pCAudioRenderer.m_pVoiceOversContentManager.Unload();

                m_pCAudioRenderer.m_pVoiceOversContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                // Loads from the voice-over folder through the new manager, so
                // CleanUpVoiceOverFiles or the next PlayVoiceOver can unload it separately.
                SoundEffect soundEffect = m_pCAudioRenderer.m_pVoiceOversContentManager.Load<SoundEffect>(s_sVoiceOverAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pVoiceOverInstance = soundEffect.CreateInstance();
                // The voice-over volume is applied as given, with no 0.01 scaling, so callers pass
                // a value already in the instance's range, such as 0.8.
                m_pCAudioRenderer.m_pVoiceOverInstance.Volume = fVolume;
                m_pCAudioRenderer.m_pVoiceOverInstance.Play();
            }
            else
            {
                // No current voice-over: loads into the existing manager, which Initialize created
                // or CleanUpVoiceOverFiles emptied.
                SoundEffect soundEffect = m_pCAudioRenderer.m_pVoiceOversContentManager.Load<SoundEffect>(s_sVoiceOverAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pVoiceOverInstance = soundEffect.CreateInstance();
                m_pCAudioRenderer.m_pVoiceOverInstance.Volume = fVolume;
                m_pCAudioRenderer.m_pVoiceOverInstance.Play();
            }
        }

        /// <summary>
        /// Pause's the voice over
        /// </summary>
        public static void PauseVoiceOver()
        {
            // Only a playing voice-over is paused; a stopped or missing one is left alone.
            if ((m_pCAudioRenderer.m_pVoiceOverInstance != null) &&
                (m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Playing))
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Pause();
            }
        }

        /// <summary>
        /// Pauses the playing wav music
        /// </summary>
        public static void PauseWavMusic()
        {
            // Only a playing track is paused; the loop then blocks until the instance reports
            // Paused.
            if ((m_pCAudioRenderer.m_pMusicInstance != null) &&
                (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing))
            {
                m_pCAudioRenderer.m_pMusicInstance.Pause();

                do
                {
                } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Paused);
            }
        }

        /// <summary>
        /// Pauses the xact music
        /// </summary>
        public static void PauseXactMusic()
        {
            // Pauses the last cue from PlayXactMusic; it needs that call to have run first.
            m_pCAudioRenderer.m_pMusicCue.Pause();
        }

        /// <summary>
        /// Resume's playing wav music
        /// </summary>
        public static void ResumeWavMusic()
        {
            // Only a paused track is resumed, and the loop blocks until it reports Playing, so a
            // stopped track is not restarted here.
            if ((m_pCAudioRenderer.m_pMusicInstance != null) &&
                (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Paused))
            {
                m_pCAudioRenderer.m_pMusicInstance.Resume();

                do
                {
                } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Playing);
            }
        }

        /// <summary>
        /// Resume's xact music
        /// </summary>
        public static void ResumeXactMusic()
        {
            // Resumes the last cue from PlayXactMusic.
            m_pCAudioRenderer.m_pMusicCue.Resume();
        }

        /// <summary>
        /// Resume's voice over
        /// </summary>
        public static void ResumeVoiceOver()
        {
            // Only a paused voice-over is resumed; a stopped one needs PlayVoiceOver to play
            // again.
            if ((m_pCAudioRenderer.m_pVoiceOverInstance != null) &&
                (m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Paused))
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Resume();
            }
        }

        /// <summary>
        /// Stop's playing voice over
        /// </summary>
        public static void StopVoiceOver()
        {
            // Stops the voice-over but keeps it loaded; CleanUpVoiceOverFiles can release it
            // afterwards because its state is then Stopped.
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Stop();
            }
        }

        /// <summary>
        /// Plays a sound as an instance
        /// </summary>
        /// <param name="soundName">What instance to play</param>
        /// <param name="isLooped">loop</param>
        /// <param name="volume">volume to play</param>
        public static void PlaySoundInstance(string soundName, bool isLooped, float volume)
        {
            // Uses the single stored instance for this alias, so loop and volume settings persist
            // on it until changed by a later call.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
            {
                // IsLooped is written only when the requested value differs from the current one.
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped != isLooped)
                {
                    m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped = isLooped;
                }

                // Volume is applied as given, with no 0.01 scaling, unlike the music methods.
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Volume = volume;
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Play();
            }
            else
            {
                throw new Exception("Error: Unable to PlaySoundInstance = " + soundName);
            }
        }

        /// <summary>
        /// Same behaviour as PlaySoundInstance: despite the name, this overload plays from the
        /// instance dictionary, not the one-shot effects used by PlaySound(string).
        /// </summary>
        public static void PlaySound(string soundName, bool isLooped, float volume)
        {
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
            {
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped != isLooped)
                {
                    m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped = isLooped;
                }

                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Volume = volume;
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Play();
            }
            else
            {
                throw new Exception("Error: Unable to PlaySound = " + soundName);
            }
        }
        /// <summary>
        /// Go ahead and not care if sound instance doesn't exist...
        /// this is useful for RepeatableAction where they will come to the 
        /// point where certain effects will not be playing and it shouldnt cause the game
        /// to blow up
        /// </summary>
        /// <param name="soundName"></param>
        public static void StopSound(string soundName)
        {
            // Unknown names are skipped so callers can stop effects that may never have been
            // loaded.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
            {
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Stop();
            }
        }

        public static bool IsSoundPlaying(string sSoundName)
        {
            // Only instance-registered sounds can be queried; one-shot effects from LoadSound
            // always give false here, as do unknown names.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(sSoundName))
            {
                if ( m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[sSoundName].State == SoundState.Playing)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsMusicPlaying(string sSoundName)
        {
            // True only when the name matches the last track started and either the XACT cue or
            // the WAV instance is playing; for example after PlayWavMusic("A", 50) and then
            // StopWavMusic(), the cleared name makes IsMusicPlaying("A") false.
            if (m_pCAudioRenderer.m_sbMusicTrackPlaying.ToString() == sSoundName)
            {
                if ((m_pCAudioRenderer.m_pMusicCue != null && m_pCAudioRenderer.m_pMusicCue.IsPlaying) ||
                    (m_pCAudioRenderer.m_pMusicInstance != null && m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops all sounds from playing
        /// </summary>
        public static void StopSounds()
        {
            // Stops every instance-registered effect that is playing or paused; one-shot effects
            // and music are not affected.
            foreach (SoundEffectInstance soundEffectInstance in m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Values)
            {
                if (soundEffectInstance.State != SoundState.Stopped)
                {
                    soundEffectInstance.Stop();
                }
            }

        }

        public static void PauseResumeSounds(bool resumeSounds) // would use an enum but we dont have to for this funciton
        {
            // The flag selects which state to act on: true resumes instances that are Paused,
            // false pauses instances that are Playing, and instances in any other state are left
            // alone.
            SoundState currentState = (resumeSounds ? SoundState.Paused : SoundState.Playing);

            foreach (SoundEffectInstance soundEffectInstance in m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Values)
            {
                if (soundEffectInstance.State == currentState)
                {
                    if (resumeSounds)
                    {
                        soundEffectInstance.Resume();
                    }
                    else
                    {
                        soundEffectInstance.Pause();
                    }
                }
            }

        }

        public static void PlaySong(string musicSoundName)
        {
            // Unknown aliases are ignored without error.
            if (m_pCAudioRenderer.musicBank.ContainsKey(musicSoundName))
            {
                // Stops the current MediaPlayer song first so the new one replaces it.
                if (MediaPlayer.State != MediaState.Stopped)
                {
                    MediaPlayer.Stop();
                }

                // Songs started here always repeat until StopSong or another PlaySong call.
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(m_pCAudioRenderer.musicBank[musicSoundName]);
            }
        }

        public static void StopSong()
        {
            // Stops only when MediaPlayer is playing or paused.
            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases every cached effect and instance, then the music and voice-over instances and
        /// both private content managers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Each stored instance is disposed before its dictionary is cleared and set to
                    // null.
                    foreach (KeyValuePair<string, SoundEffectInstance> pair in m_pSoundEffectInstanceDictionary)
                    {
                        (pair.Value).Dispose();
                    }
                    m_pSoundEffectInstanceDictionary.Clear();
                    m_pSoundEffectInstanceDictionary = null;

                    // These effects were loaded through Game.Content, but they are disposed here
                    // as well.
                    foreach (KeyValuePair<string, SoundEffect> pair in m_pSoundEffectDictionary)
                    {
                        (pair.Value).Dispose();
                    }
                    m_pSoundEffectDictionary.Clear();
                    m_pSoundEffectDictionary = null;

                    // Music instances from LoadMusicInstance are released the same way.
                    foreach (KeyValuePair<string,SoundEffectInstance> pair in m_pMusicInstanceDictionary)
                    {
                        (pair.Value).Dispose();
                    }
                    m_pMusicInstanceDictionary.Clear();
                    m_pMusicInstanceDictionary = null;

                    if (m_pMusicInstance != null)
                    {
                        m_pMusicInstance.Dispose();
                    }
                    if (m_pVoiceOverInstance != null)
                    {
                        m_pVoiceOverInstance.Dispose();
                    }
                    m_pMusicContentManager.Dispose();
                    m_pVoiceOversContentManager.Dispose();
                }
            }
            finally
            {
                // Runs in finally so the base GameComponent is disposed even if releasing an audio
                // object throws.
                base.Dispose(disposing);
            }
        }

        #endregion

        /// <summary>
        /// Must be called once before any other member is used; calling it again replaces the
        /// shared instance and starts with empty dictionaries.
        /// </summary>
        public static void Initialize(Game pGame)
        {
            // Assigned before anything else so the setup lines below can fill in the shared
            // instance's fields.
            m_pCAudioRenderer = new CAudioRenderer(pGame);

            //Setup the Audio
            m_pCAudioRenderer.m_pCAudioComponent = (CAudioComponent)pGame.Services.GetService(typeof(CAudioComponent));
            // Requires the CAudioComponent service to be registered already; otherwise the cast
            // yields null and this call throws.
            m_pCAudioRenderer.m_pMusicAudioCategory = m_pCAudioRenderer.m_pCAudioComponent.GetAudioCategory("Music");

            m_pCAudioRenderer.m_pSoundEffectInstanceDictionary = new Dictionary<string, SoundEffectInstance>();
            m_pCAudioRenderer.m_pSoundEffectDictionary = new Dictionary<string, SoundEffect>();
            m_pCAudioRenderer.m_pMusicInstanceDictionary = new Dictionary<string, SoundEffectInstance>();
            m_pCAudioRenderer.musicBank = new Dictionary<string,Song>();

            // Adding the renderer to the game's components ties it to the game's lifetime, which
            // lets the game dispose it along with its other components.
            pGame.Components.Add(m_pCAudioRenderer);

            // Both managers share the "Content" root, and the asset path prefixes select the
            // subfolder for each load.
            m_pCAudioRenderer.m_pVoiceOversContentManager = new ContentManager(pGame.Services, "Content");
            m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(pGame.Services, "Content");
        }
    }
}

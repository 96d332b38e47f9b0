/*
 * Holds user settings as plain properties, with defaults set in the constructor.
 */
namespace VELRALIX.CherryPokePrison.Models.Storage
{
	public class CSettings
	{
		private const string m_sFilename = "Settings.xml";

		/// <summary>
		/// A new instance starts with effects at 100, voice-over at 1, thrust control at 0 and
		/// debug information off. These hold until the properties are changed.
		/// </summary>
		public CSettings( )
		{
			// Initialize default settings

			m_iEffectsVolume = 100;
			m_iVoiceOverVolume = 1;
			m_iThrustControl = 0;
			m_bDebugInformation = false;
		}

		private int m_iEffectsVolume;

		public int EffectsVolume
		{
			get { return m_iEffectsVolume; }
			set { m_iEffectsVolume = value; }
		}

		private int m_iVoiceOverVolume;

		public int VoiceOverVolume
		{
			get { return m_iVoiceOverVolume; }
			set { m_iVoiceOverVolume = value; }
		}

		private int m_iThrustControl;

		public int ThrustControl
		{
			get { return m_iThrustControl; }
			set { m_iThrustControl = value; }
		}

		private bool m_bDebugInformation;

		public bool DebugInformation
		{
			get { return m_bDebugInformation; }
			set { m_bDebugInformation = value; }
		}
	}
}

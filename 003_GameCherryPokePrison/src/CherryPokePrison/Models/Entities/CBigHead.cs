/*
 * Tracks an object that slides sideways. Reset puts it at (640, 760), stopped and hidden. Each
 * Update call adds VelocityX to X once.
 */
using Microsoft.Xna.Framework;

namespace VELRALIX.CherryPokePrison.Models.Entities
{
	public class CBigHead
	{
		private float m_fVelocityX;
		public float VelocityX { get { return m_fVelocityX; } set { m_fVelocityX = value; } }

		private bool m_bVisible;
		public bool Visible { get { return m_bVisible; } set { m_bVisible = value; } }

		private Vector2 m_vecPosition = new Vector2();
		/// <summary>
		/// Vector2 is a struct, so the getter returns a copy; to move the object, assign a whole
		/// new vector.
		/// </summary>
		public Vector2 Position { get { return m_vecPosition; } set { m_vecPosition = value; } }

		public void Initialize()
		{
			Reset();
		}

		public void Reset()
		{
			m_vecPosition.X = 640.0f;
			m_vecPosition.Y = 760.0f;

			m_fVelocityX = 0.0f;

			m_bVisible = false;
		}

		public void Update( GameTime pGameTime )
		{
			// Elapsed time is ignored, so speed is per call: after 60 calls with VelocityX 2, X
			// has moved 120.
			m_vecPosition.X += m_fVelocityX;
		}
	}
}

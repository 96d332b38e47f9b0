/*
 * Owns seven particle systems and turns gameplay events into particle bursts from them. Initialize
 * must run first: it creates each system against the shared screen manager and adds it to the
 * game's component collection, where the game's component loop, not this class, drives it from
 * then on. The Add methods then only push particles at a point. The explosion effects pair an
 * explosion system with its matching smoke system. The large explosion and the smoke plume use
 * fixed screen coordinates, and the others take the caller's position. The smoke plume is held
 * back by a countdown field that the caller advances by passing elapsed seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.GameStateManagement;





namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    public class CParticleRenderer
    {
        #region Constants
        private const int m_iNumberOfStates = 2;

        private const float m_fTimeBetweenExplosions = 6.0f;
        private const float TimeBetweenSmokePlumePuffs = 0.5f;
        #endregion Constants

        #region Fields
        private CScreenManager m_pCScreenManager;

        private CExplosionParticleSystem m_pCExplosionParticleSystem;
        private CExplosionSmokeParticleSystem m_pCExplosionSmokeParticleSystem;
        private CSmokePlumeParticleSystem m_pCSmokePlumeParticleSystem;
        private CBulletSmokeParticleSystem m_pCBulletSmokeParticleSystem;
        private CBulletExplosionParticleSystem m_pCBulletExplosionParticleSystem;
        private CHandSmokeParticleSystem m_pCHandSmokeParticleSystem;
        private CHandExplosionParticleSystem m_pCHandExplosionParticleSystem;

        /// <summary>
        /// Seconds left before the next smoke-plume puff. It starts at the float default of 0, so
        /// the first call with a positive dt emits at once, while a call with dt of 0 does not,
        /// because 0 &lt; 0 is false.
        /// </summary>
        private float timeTillPuff;
        #endregion Fields


        /// <summary>
        /// Declare the different states
        /// </summary>       
        private enum State
        {
            Explosions = 0,
            SmokePlume = 1
        }



        #region Constructor
        /// <summary>
        /// Initialize default settings
        /// </summary>
        public CParticleRenderer(CScreenManager pCScreenManager)
        {
            this.m_pCScreenManager = pCScreenManager;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Initialze all the subcomponent particles
        /// </summary>
        public void Initialize()
        {
            // Until this runs, every system field is null, so calling any Add method first throws
            // a NullReferenceException. Each system gets its own integer constructor argument, and
            // Components.Add hands it to the game.
            this.m_pCExplosionParticleSystem = new CExplosionParticleSystem(this.m_pCScreenManager, 1);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCExplosionParticleSystem);

            this.m_pCExplosionSmokeParticleSystem = new CExplosionSmokeParticleSystem(this.m_pCScreenManager, 2);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCExplosionSmokeParticleSystem);

            this.m_pCSmokePlumeParticleSystem = new CSmokePlumeParticleSystem(this.m_pCScreenManager, 9);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCSmokePlumeParticleSystem);

            this.m_pCBulletSmokeParticleSystem = new CBulletSmokeParticleSystem(this.m_pCScreenManager, 2);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCBulletSmokeParticleSystem);

            this.m_pCBulletExplosionParticleSystem = new CBulletExplosionParticleSystem(this.m_pCScreenManager, 1);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCBulletExplosionParticleSystem);

            this.m_pCHandSmokeParticleSystem = new CHandSmokeParticleSystem(this.m_pCScreenManager, 2);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCHandSmokeParticleSystem);

            this.m_pCHandExplosionParticleSystem = new CHandExplosionParticleSystem(this.m_pCScreenManager, 1);
            this.m_pCScreenManager.Game.Components.Add(this.m_pCHandExplosionParticleSystem);
        }

        /// <summary>
        /// Add smoke plume particles at a fixed interval
        /// </summary>
        /// <param name="dt"></param>
        public void AddSmokePlumeParticles(float dt)
        {
            // Worked example with dt = 0.2 per call after a reset: 0.5 becomes 0.3, then 0.1, then
            // -0.1, so the third call emits.
            this.timeTillPuff -= dt;

            if (this.timeTillPuff < 0.0f)
            {
                Vector2 vecPosition = Vector2.Zero;

                vecPosition.X = 640.0f;
                vecPosition.Y = 720.0f;

                this.m_pCSmokePlumeParticleSystem.AddParticles(vecPosition);
                // The countdown is reset to the full interval rather than carrying the overshoot,
                // so one long frame (dt = 2.0) still gives a single puff.
                this.timeTillPuff = TimeBetweenSmokePlumePuffs;
            }
        }

        /// <summary>
        /// Explosion effect
        /// </summary>
        public void AddLargeExplosions()
        {
            Vector2 vecPosition = Vector2.Zero;

            vecPosition.X = 640.0f;
            vecPosition.Y = 360.0f;

            // The fireball and its smoke share the fixed point (640, 360), so the two effects
            // overlap exactly.
            this.m_pCExplosionParticleSystem.AddParticles(vecPosition);
            this.m_pCExplosionSmokeParticleSystem.AddParticles(vecPosition);
        }

        /// <summary>
        /// Smoke effect
        /// </summary>
        public void AddSmallSmoke(Vector2 vecPosition)
        {
            // Smoke only, with no explosion flash, from the same bullet smoke system that
            // AddSmallExplosions also feeds.
            this.m_pCBulletSmokeParticleSystem.AddParticles(vecPosition);
        }

        /// <summary>
        /// Explosion effect
        /// </summary>
        public void AddSmallExplosions(Vector2 vecPosition)
        {
            // The flash comes first, then the smoke at the same caller-supplied point.
            this.m_pCBulletExplosionParticleSystem.AddParticles(vecPosition);
            this.m_pCBulletSmokeParticleSystem.AddParticles(vecPosition);
        }

        /// <summary>
        /// Explosion effect
        /// </summary>
        public void AddMediumExplosions(Vector2 vecPosition)
        {
            // This effect is the same explosion-plus-smoke pairing as the small one, but it uses
            // the hand systems instead of the bullet systems.
            this.m_pCHandExplosionParticleSystem.AddParticles(vecPosition);
            this.m_pCHandSmokeParticleSystem.AddParticles(vecPosition);
        }

        /// <summary>
        /// Goes through the living bullets of the current level.
        /// </summary>
        public void Update(GameTime pGameTime)
        {
            // The level is fetched from the model locator on each call, and only bullets not
            // marked dead are considered.
            CLevel pCLevel = CModelLocator.GetLevel();

            foreach (Models.Entities.CBullet pCBullet in pCLevel.BulletList)
            {
                if (pCBullet.IsDead == false)
                {
                    float fValue = pCBullet.Scale;
                }
            }
        }
        #endregion Methods
    }
}

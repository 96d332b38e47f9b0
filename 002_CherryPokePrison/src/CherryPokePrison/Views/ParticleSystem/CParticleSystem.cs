using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.GameStateManagement;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    /// <summary>
    /// A pool of particles sharing one texture and one blend state. The subclasses set the ranges each new
    /// particle takes its speed, acceleration, lifetime, scale and rotation from.
    /// </summary>
    public abstract class CParticleSystem : DrawableGameComponent
    {
        #region Fields

        private CScreenManager m_pCScreenManager;
        private int m_iHowManyEffects;
        private Texture2D m_pTexture;
        private Vector2 m_vecOrigin;
        private CParticle[] m_aCParticle;
        private Queue<CParticle> m_pCFreeParticleQueue;

        protected string textureFilename;
        protected int minNumParticles;
        protected int maxNumParticles;
        protected float minInitialSpeed;
        protected float maxInitialSpeed;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;
        protected float minLifetime;
        protected float maxLifetime;
        protected float minScale;
        protected float maxScale;
        protected BlendState blendState;

        #endregion Fields

        #region Initialization

        /// <summary>
        /// howManyEffects is how many effects of this system may be on screen at once.
        /// </summary>
        protected CParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager.Game)
        {
            m_pCScreenManager = pCScreenManager;
            m_iHowManyEffects = howManyEffects;
        }

        /// <summary>
        /// InitializeConstants runs first, because the pool size uses maxNumParticles and
        /// LoadContent uses textureFilename.
        /// </summary>
        public override void Initialize()
        {
            InitializeConstants();

            // Room for howManyEffects full-size bursts. For example, 1 effect × 25 particles = 25
            // particles.
            m_aCParticle = new CParticle[m_iHowManyEffects * maxNumParticles];
            m_pCFreeParticleQueue = new Queue<CParticle>(m_aCParticle.Length);

            for (int i = 0; i < m_aCParticle.Length; i++)
            {
                m_aCParticle[i] = new CParticle();
                m_pCFreeParticleQueue.Enqueue(m_aCParticle[i]);
            }

            // DrawableGameComponent.Initialize calls LoadContent, so the texture loads only after
            // the constants are set.
            base.Initialize();
        }

        /// <summary>
        /// Sets the texture, the ranges and the blend state.
        /// </summary>
        protected abstract void InitializeConstants();

        protected override void LoadContent()
        {
            m_pTexture = Game.Content.Load<Texture2D>(textureFilename);
            // The centre of the texture is the origin, so rotation and scale act around the
            // particle's centre.
            m_vecOrigin = new Vector2(m_pTexture.Width, m_pTexture.Height) / 2;

            base.LoadContent();
        }

        #endregion Initialization

        #region Methods

        /// <summary>
        /// Starts between the minimum and the maximum number of particles at the position, as many as the pool has free.
        /// </summary>
        public void AddParticles(Vector2 where)
        {
            // The cast truncates toward zero. Drawing up to maxNumParticles + 1 lets the truncated
            // count reach maxNumParticles.
            int iNumParticles = (int)CRandonUtility.RandomBetween(minNumParticles, maxNumParticles + 1);

            // When the pool runs out the remaining particles are skipped; live particles are never
            // taken over.
            for (int i = 0; i < iNumParticles && m_pCFreeParticleQueue.Count > 0; i++)
            {
                InitializeParticle(m_pCFreeParticleQueue.Dequeue(), where);
            }
        }

        /// <summary>
        /// Gives the particle a random direction and values in the ranges set.
        /// </summary>
        protected virtual void InitializeParticle(CParticle p, Vector2 where)
        {
            float fAngle = CRandonUtility.RandomBetween(0, MathHelper.TwoPi);
            // This is a unit vector, so the drawn speed and acceleration are magnitudes along one
            // shared direction.
            Vector2 vecDirection = new Vector2((float)System.Math.Cos(fAngle), (float)System.Math.Sin(fAngle));

            p.Initialize(where,
                vecDirection * CRandonUtility.RandomBetween(minInitialSpeed, maxInitialSpeed),
                vecDirection * CRandonUtility.RandomBetween(minAcceleration, maxAcceleration),
                CRandonUtility.RandomBetween(minLifetime, maxLifetime),
                CRandonUtility.RandomBetween(minScale, maxScale),
                CRandonUtility.RandomBetween(minRotationSpeed, maxRotationSpeed));
        }

        /// <summary>
        /// Ages the live particles and returns the dead ones to the pool.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // All speeds and accelerations are per second, scaled by this frame's elapsed time.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A particle is in the free queue exactly when it is inactive. minLifetime must be
            // above zero: a particle started with lifetime 0 never becomes Active, so it never
            // returns to the pool.
            foreach (CParticle p in m_aCParticle)
            {
                if (p.Active)
                {
                    p.Update(dt);

                    // Checked only for particles that were live before this step, so each one is
                    // queued once, in the frame it expires.
                    if (!p.Active)
                    {
                        m_pCFreeParticleQueue.Enqueue(p);
                    }
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles with the system's blend state, inside the game's open sprite batch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch pSpriteBatch = m_pCScreenManager.SpriteBatch;

            // Expects a batch the game has already begun, since End without Begin throws. The
            // batch is reopened to apply this system's blend state.
            pSpriteBatch.End();
            pSpriteBatch.Begin(SpriteSortMode.Deferred, blendState);

            foreach (CParticle p in m_aCParticle)
            {
                if (p.Active)
                {
                    // Fade in and out over the particle's life, and grow a little.
                    float fNormalizedLifetime = p.TimeSinceStart / p.Lifetime;
                    // Alpha is 0 at birth and death and 1 halfway through. At a quarter of the
                    // life it is 4 × 0.25 × 0.75 = 0.75.
                    float fAlpha = 4 * fNormalizedLifetime * (1 - fNormalizedLifetime);
                    // Scale grows from 0.75 to 1.0 times p.Scale, and is 0.875 at mid-life.
                    float fScale = p.Scale * (.75f + .25f * fNormalizedLifetime);

                    pSpriteBatch.Draw(m_pTexture, p.Position, null, Color.White * fAlpha, p.Rotation, m_vecOrigin, fScale, SpriteEffects.None, 0.0f);
                }
            }

            pSpriteBatch.End();
            // Reopens the batch with default settings so the rest of the frame can keep drawing.
            // Any settings the caller began with are not restored.
            pSpriteBatch.Begin();

            base.Draw(gameTime);
        }

        #endregion Methods
    }
}

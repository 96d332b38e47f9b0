/*
 * A reusable particle record plus two particle-system settings classes that only set the ranges,
 * texture name, blend state and draw order read by the CParticleSystem base. Initialize resets a
 * particle's motion and age and gives it a random start angle. Update advances it by dt seconds:
 * velocity, then position, then rotation and age. Active turns false once the age reaches
 * Lifetime. The smoke system uses alpha blending and negative acceleration values. The explosion
 * system uses additive blending and, after the base setup, sets each particle's acceleration so it
 * comes to rest at the end of its life.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.GameStateManagement;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    public class CParticle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        float lifetime;

        public float Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }


        float timeSinceStart;

        public float TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }


        float scale;

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }


        float rotation;

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }


        float rotationSpeed;

        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        public bool Active
        {
            // Particles count as dead once their age reaches Lifetime; e.g. with Lifetime 2.5,
            // Active is false from 2.5 s on.
            get { return TimeSinceStart < Lifetime; }
        }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;

            // reset the time to zero
            TimeSinceStart = 0.0f;

            // set the particle to a random rotation initially
            Rotation = CRandonUtility.RandomBetween(0.0f, MathHelper.TwoPi);
        }

        public void Update(float dt)
        {
            // Velocity is updated before position, so this step's acceleration already affects
            // this step's movement; e.g. v=100, a=−50, dt=0.1 gives v=95 and a move of 9.5.
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }


    // A particle system specifically for "bullet shot" smoke
    public class CBulletSmokeParticleSystem : CParticleSystem
    {

        public CBulletSmokeParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 200;

            // Both bounds are negative, with min greater than max, so the range runs from −10 down
            // to −50.
            minAcceleration = -10;
            maxAcceleration = -50;

            minLifetime = 1.0f;
            maxLifetime = 2.5f;

            minScale = 0.5f;
            maxScale = 1.0f;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;


            // set the blend state
            blendState = BlendState.AlphaBlend;

            // set the draw order so this particle system is drawn after most other things
            DrawOrder = 100;
        }
    }


    public class CExplosionParticleSystem : CParticleSystem
    {

        public CExplosionParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            // Speed, lifetime and scale have equal min and max, so every explosion particle shares
            // them; only particle count and rotation speed vary.
            minInitialSpeed = 500;
            maxInitialSpeed = 500;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 3f;
            maxLifetime = 3f;

            minScale = 5f;
            maxScale = 5f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // set the blend state
            blendState = BlendState.Additive;

            // set the draw order so this particle system is drawn after most other things
            DrawOrder = 200;
        }

        // initialize a particle based on the specific properties of this particle system
        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            // do the generic initialization
            base.InitializeParticle(p, where);

            // Reads the Velocity and Lifetime just set by the base call, so it must come after it.
            // A constant deceleration of v/Lifetime brings the particle to rest at the end of its
            // life; e.g. speed 500 with Lifetime 3 gives about 166.7 per second², travelling
            // roughly 750 units in total.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}

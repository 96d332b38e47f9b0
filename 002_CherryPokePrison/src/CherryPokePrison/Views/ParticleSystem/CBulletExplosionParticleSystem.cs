/*
 * Sets up a particle effect for bullet explosions: 20 to 25 additively blended particles per
 * effect, each slowing to a stop at the end of its life. The base class reads the values set in
 * InitializeConstants. InitializeParticle runs the base setup, then replaces each particle's
 * acceleration.
 */
namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    using VELRALIX.CherryPokePrison.GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class CBulletExplosionParticleSystem : CParticleSystem
    {
        public CBulletExplosionParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            minInitialSpeed = 40;
            maxInitialSpeed = 70;

            // A zero range is set here, but InitializeParticle overwrites Acceleration after the
            // base call anyway.
            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 0.5f;
            maxLifetime = 3.0f;

            minScale = 0.5f;
            maxScale = 1.0f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Set the blend state to additive
            // additive = srcColour*One + dstColour*One
            blendState = BlendState.Additive;
           
            DrawOrder = 200;
        }

        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // With constant acceleration, v + a*t reaches zero exactly at t = Lifetime. For
            // example, a speed of 60 with a lifetime of 2 s gives -30 per second, so the particle
            // stops as it expires.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}

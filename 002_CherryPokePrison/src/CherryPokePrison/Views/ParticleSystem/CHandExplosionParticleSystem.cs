/*
 * Configures a particle system for a hand explosion burst: additively blended particles drawn with
 * the "explosion" texture that start with a speed between 80 and 140 and slow down over their
 * lifetime. InitializeConstants supplies the tuning ranges and draw settings used by the base
 * class. InitializeParticle then adjusts each particle after the base class has set it up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.GameStateManagement;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem {
    public class CHandExplosionParticleSystem : CParticleSystem {
        public CHandExplosionParticleSystem (CScreenManager pCScreenManager, int howManyEffects) : 
            base(pCScreenManager, howManyEffects) {

        }
        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            minInitialSpeed = 80;
            maxInitialSpeed = 140;

            minAcceleration = 0;
            maxAcceleration = 0;
            
            minLifetime = 0.5f;
            maxLifetime = 3f;

            minScale = 1f;
            maxScale = 2f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            blendState = BlendState.Additive;

            DrawOrder = 200;
        }
        protected override void InitializeParticle(CParticle p, Vector2 where) {
            base.InitializeParticle(p, where);
            // The base call must come first so that Velocity and Lifetime are already set. A
            // constant acceleration of -Velocity/Lifetime brings the particle to rest exactly as
            // its life ends: a speed of 120 with a lifetime of 2 slows by 60 per unit of time.
            // This replaces the zero acceleration range set in InitializeConstants.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}

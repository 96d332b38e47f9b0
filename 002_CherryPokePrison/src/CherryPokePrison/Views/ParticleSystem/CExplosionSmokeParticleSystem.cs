using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.GameStateManagement;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    /// <summary>
    /// Custom particle system for creating the explosion smoke effect.
    /// </summary>
    public class CExplosionSmokeParticleSystem : CParticleSystem
    {
        public CExplosionSmokeParticleSystem( CScreenManager pCScreenManager, int howManyEffects ) : base( pCScreenManager, howManyEffects )
        {   

        }

        /// <summary>
        /// Set the particle system configuration.
        /// </summary>
        /// <remarks>We want to cover TextureName, minNumParticles, maxNumParticles, 
        /// minInitialSpeed, maxInitialSpeed, minAcceleration, maxAcceleration,
        /// Minimum and Maximum Lifetime, Minimum and Maximum Scale, 
        /// minimim and Maximum rotation Speed, and the Blend State.  
        /// I set up Min and Max for those values that might need to be randomized.  
        /// The ones I don't want to randomize I still set up Min and Max because 
        /// I need to scale the initialization for particle emission.</remarks>
        protected override void InitializeConstants()
        {
            //Declare the Image used for the particles
            textureFilename = "smoke";

            // Min equals max, so speed, acceleration, lifetime and scale are the same for every
            // particle; only direction, count and rotation vary.
            minInitialSpeed = 300;
            maxInitialSpeed = 300;

            // Acceleration lies along the particle's direction, so a negative value slows it.
            // After 4 seconds the speed is 300 - 50*4 = 100, and it has travelled 300*4 - 50*16/2
            // = 800 pixels.
            minAcceleration = -50;
            maxAcceleration = -50;

            minLifetime = 4;
            maxLifetime = 4;

            minScale = 5;
            maxScale = 5;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            blendState = BlendState.AlphaBlend;

            // Lower than the explosion's 200, so the smoke is drawn first and sits under it.
            this.DrawOrder = 100;
        }
    }
}

/*
 * Sets up the smoke puff effect by overriding InitializeConstants to fill the tuning fields of the
 * CParticleSystem base. The constructor only forwards the screen manager and the effect count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.GameStateManagement;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    /// <summary>
    /// A particle system for the puff effect.
    /// </summary>
    public class CHandSmokeParticleSystem : CParticleSystem
    {
        //------------------------------------------------------------------------------
        public CHandSmokeParticleSystem(CScreenManager pCScreenManager, int howManyEffects) : base(pCScreenManager, howManyEffects)
        {
        }

        //------------------------------------------------------------------------------
        protected override void InitializeConstants()
        {
            // Each min/max pair bounds one particle property: initial speed 40 to 200, lifetime 1
            // to 2.5, scale 1 to 2, particle count 10 to 20, and spin within plus or minus π/4,
            // which is 45 degrees.
            textureFilename = "smoke";

            minInitialSpeed = 40;
            maxInitialSpeed = 200;

            minAcceleration = -20;
            maxAcceleration = -50;

            minLifetime = 1.0f;
            maxLifetime = 2.5f;

            minScale = 1.0f;
            maxScale = 2.0f;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // AlphaBlend draws the smoke with ordinary transparency instead of brightening what
            // lies beneath it.
            blendState = BlendState.AlphaBlend;
            DrawOrder = 100;
        }
    }
}

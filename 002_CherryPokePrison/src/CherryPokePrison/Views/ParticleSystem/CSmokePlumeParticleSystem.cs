/*
 * Sets the base particle system's ranges for a smoke plume. Its particles start slowly, hold their
 * speed and spin gently over several seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.CherryPokePrison.GameStateManagement;

namespace VELRALIX.CherryPokePrison.Views.ParticleSystem
{
    // A particle system for a slow, long-lived plume of smoke
    public class CSmokePlumeParticleSystem : CParticleSystem
    {
        public CSmokePlumeParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 100;

            // Zero acceleration keeps each particle at its starting speed for its whole life.
            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 5.0f;
            maxLifetime = 7.0f;

            minScale = .5f;
            maxScale = 1.0f;

            minNumParticles = 7;
            // The base class sizes its pool from this maximum, so it holds howManyEffects times 15
            // particles.
            maxNumParticles = 15;

            minRotationSpeed = -MathHelper.PiOver4 / 2.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 2.0f;

            blendState = BlendState.AlphaBlend;

            // A DrawOrder of 100 draws these particles after components with a lower order.
            DrawOrder = 100;
        }
    }
}

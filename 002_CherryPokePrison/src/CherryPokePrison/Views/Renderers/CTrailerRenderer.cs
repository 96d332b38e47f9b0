/*
 * Draws a trailer stage. First comes a full-screen background chosen by the stage type, then each
 * visible actor's sprite, looked up by sheet and name, centred on its position, rotated and
 * scaled. After drawing, each enabled actor's collision circles are moved to the same position,
 * angle and scale, so the circles track the pose that was rendered. DrawStatic swaps the caller's
 * sprite batch for a wrapping one to tile a vertically scrolling static texture over a 1280x720
 * area, then restarts the batch with default settings. Per-actor scratch values live in fields and
 * are overwritten on every draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.Utilities;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Views.Locator;

namespace VELRALIX.CherryPokePrison.Views.Renderers
{

    /// <summary>
    /// This class handles the rendering of the intro trailer. This is totally non-essential to the gameplay.
    /// </summary>
    public class CTrailerRenderer : ITrailerRenderer
    {
        #region Fields
        // Graphics
        private GraphicsDevice m_pGraphicsDevice;
        
        // General
        private Texture2D m_pCSpriteSheetTexture;
        /// <summary>
        /// The background is looked up again on every Draw call, so it always matches the stage
        /// passed in.
        /// </summary>
        private Texture2D m_pTrailerTexture;
        private Texture2D m_pGameplayTexture;
        private Rectangle m_recDotSource;
        /// <summary>
        /// The origin, source rectangle and flicker colour are shared scratch values, overwritten
        /// for each actor rather than created per draw.
        /// </summary>
        private Vector2 m_vecOrigin = new Vector2();
        /// <summary>
        /// This is the destination of the static overlay. Nothing changes it, so the overlay always
        /// starts at the top-left corner.
        /// </summary>
        private Vector2 vecPosition = new Vector2();
        private Rectangle m_recTextureSource = new Rectangle();
        private Color m_pRandomAlphaColor = new Color();

        private Color m_pSunLightColor = new Color(255, 255, 255) * 0.75f;

        private Effect m_pLinearBurn;
        private Texture2D m_pStaticTexture;
        /// <summary>
        /// Only the Y offset advances, by 64 per DrawStatic call. The X offset stays 0.
        /// </summary>
        private int m_iScrollX = 0;
        private int m_iScrollY = 0;

        private StringBuilder m_sbText = new StringBuilder(200);

        #endregion Fields


        #region Contructor

        /// <summary>
        /// Initialize the default data
        /// </summary>
        public CTrailerRenderer(GraphicsDevice pGraphicsDevice, ContentManager pContentManager)
        {
            this.m_pGraphicsDevice = pGraphicsDevice;

            this.m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.SpriteSheet);
            this.m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SpriteSheet, "Dot");
            
            // This asset is loaded through the content manager passed in, so its lifetime belongs
            // to that manager.
            this.m_pStaticTexture = pContentManager.Load<Texture2D>(@"Textures\Gui\TV.Static");
            this.m_pLinearBurn = pContentManager.Load<Effect>(@"LinearBurn");
        }
        #endregion Contructor


        #region Methods
        void ITrailerRenderer.Draw(SpriteBatch pSpriteBatch, Color pWhiteColor, ITrailer pITrailer, GameTime pGameTime)
        {
            // The trailer is cast to CStage, so passing any other ITrailer implementation throws
            // an InvalidCastException here.
            Draw(pSpriteBatch, pWhiteColor, (CStage)pITrailer, pGameTime);
        }

        public void Draw(SpriteBatch pSpriteBatch, Color pWhiteColor, CStage pCStage, GameTime pGameTime)
        {
            this.m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(pCStage.StageType);
            // The background is submitted first, so actors drawn after it appear on top when the
            // batch keeps submission order.
            pSpriteBatch.Draw(this.m_pTrailerTexture, Vector2.Zero, pWhiteColor);

            foreach (CActor pCActor in pCStage.ActorList)
            {
                // Visible controls only drawing. Actors without an image are skipped in both
                // passes.
                if (pCActor.Visible == true)
                {
                    if (pCActor.Image != null)
                    {
                        try
                        {
                            // The texture and the named rectangle are looked up per actor on every
                            // frame, so an actor can switch image between frames.
                            this.m_pCSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(pCActor.Image.SpriteSheet);
                            this.m_recTextureSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(pCActor.Image.SpriteSheet, pCActor.Image.FileName);

                            // Placing the origin at the centre of the source rectangle makes
                            // Position plus Offset the sprite's centre and the pivot for rotation
                            // and scale. For example, a 64x32 frame gets an origin of (32, 16).
                            this.m_vecOrigin.X = this.m_recTextureSource.Width * 0.5f;
                            this.m_vecOrigin.Y = this.m_recTextureSource.Height * 0.5f;

                            if (pCActor.RandomAlpha == true)
                            {
                                // Only RGB is copied from pWhiteColor. The multiply below then
                                // scales the stored colour by a fresh random factor from
                                // RandomBetween(0, 1) on every draw, so a 255 channel times 0.4
                                // becomes 102 and the actor's brightness changes from frame to
                                // frame.
                                this.m_pRandomAlphaColor.R = pWhiteColor.R;
                                this.m_pRandomAlphaColor.G = pWhiteColor.G;
                                this.m_pRandomAlphaColor.B = pWhiteColor.B;

                                this.m_pRandomAlphaColor *= CRandonUtility.RandomBetween(0.0f, 1);

                                // Angle is stored in degrees and converted to radians here. The
                                // sprite is drawn unflipped at layer depth 0.
                                pSpriteBatch.Draw(this.m_pCSpriteSheetTexture,
                                   pCActor.Position + pCActor.Offset,
                                    this.m_recTextureSource,
                                    m_pRandomAlphaColor,
                                    MathHelper.ToRadians(pCActor.Angle),
                                    this.m_vecOrigin,
                                    pCActor.Scale,
                                    SpriteEffects.None,
                                    0.0f);
                            }
                            else
                            {
                                pSpriteBatch.Draw(this.m_pCSpriteSheetTexture,
                                    pCActor.Position + pCActor.Offset, 
                                    this.m_recTextureSource, 
                                    pWhiteColor, 
                                    MathHelper.ToRadians(pCActor.Angle),
                                    this.m_vecOrigin,
                                    pCActor.Scale,
                                    SpriteEffects.None,
                                    0.0f);
                            }
                        }
                        catch (KeyNotFoundException)
                        {
                            // Reached when a lookup above throws KeyNotFoundException. That actor
                            // is left undrawn and the loop moves on to the next one.
                            int x = 0;
                            x += 1;
                        }
                    }
                }
            }

            // This is a second pass keyed on Enabled rather than Visible. Circles follow enabled
            // actors even while they are hidden, and disabled actors keep their last computed
            // circle positions.
            foreach (CActor pCActor in pCStage.ActorList)
            {
                if (pCActor.Enabled == true)
                {
                    if (pCActor.Image != null)
                    {
                        foreach(CCircle pCCircle in pCActor.Image.CircleList)
                        {
                            // The circles use the same position, radian angle and scale as the
                            // sprite draw, so each circle lands where the image was just rendered.
                            pCCircle.CalcTransformedPosition(pCActor.Position + pCActor.Offset, MathHelper.ToRadians(pCActor.Angle), pCActor.Scale);
                        }
                    }
                }
            }
        }

        public void DrawStatic(SpriteBatch pSpriteBatch, Color pWhiteColor)
        {
            // The caller must already have begun the batch, since End runs first. Whatever
            // settings that batch had are not restored.
            pSpriteBatch.End();
            // LinearWrap sampling makes a source rectangle that lies outside the texture's bounds
            // repeat the texture. This lets the 1280x720 rectangle, shifted by the negative scroll
            // offsets, show a moving tiled pattern.
            pSpriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null);
            pSpriteBatch.Draw(this.m_pStaticTexture, this.vecPosition, new Rectangle(-this.m_iScrollX, -this.m_iScrollY, 1280, 720), Color.White);
            pSpriteBatch.End();
            // The offset advances per call, not per elapsed time. Successive calls sample from Y =
            // 0, -64, -128 and so on, so the scroll speed depends on how often DrawStatic runs.
            // The int wraps after about 33.5 million calls.
            this.m_iScrollY += 64;
            // The batch is reopened with default settings so the caller can keep drawing and call
            // End as usual.
            pSpriteBatch.Begin();
        }

        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch, Color pWhiteColor, CActor pCActor)
        {
            float increment = 0.1f;
            for (float i = 0; i < Math.PI * 2; i += increment)
            {
                try
                {
                    Vector2 pos = new Vector2()
                    {
                        X = (float)(iRadius * Math.Cos(i)),
                        Y = (float)(iRadius * Math.Sin(i))
                    } + vecCentrePosition;

                    pSpriteBatch.Draw(this.m_pGameplayTexture, pos, this.m_recDotSource, pWhiteColor);
                }
                catch (Exception e)
                {
                    this.m_sbText.Length = 0;
                    this.m_sbText.Append(e.Message);
                    this.m_sbText.Append(" - ");
                    this.m_sbText.Append(e.StackTrace);
                }
            }
        }
        #endregion Methods
    }
}

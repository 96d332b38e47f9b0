namespace VELRALIX.CherryPokePrison.GameStateManagement {
	using Models.Entities;
	using Services;
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Enumerations;
	using Models.Containers;
	using Models.Factory;
	using Models.Locator;
	using Utilities;
	using Views;
	using Views.Audio;
	using Views.Factory;
	using Views.Locator;
	using Views.ParticleSystem;

	/// <summary>
	/// The map screen on which the player walks between the connected locations
	/// and can enter them.
	/// </summary>
	internal class CTrailerParkScreen : CGameScreen {

		#region Constants

		private const float ARROW_SCALE = 0.2f;
		private const float HALF = 0.5f;
		private const float HUNDRED_MILLISECONDS = 100.0f;
		private const float INITIAL_DISPLAY_DELAY = 1000.0f;
		private const float STICK_DEADZONE = 0.4f;

		#endregion

		#region Member Variables

		private bool m_bBlink = false;
		// Keeps track of when the screen is loaded.
		private bool m_bOpeningSceneLoaded = false;
		private CTruck m_pCTruck = new CTruck();
		// The content manager is a resource reference holder, not the resource itself.
		private ContentManager m_pContentManager = null;
		private CLevel m_pCLevel = null;
		// Used to communicate the acts and execute script commands.
		private CScriptActions m_pCScriptActions = null;
		// Controls the fonts.
		private Microsoft.Xna.Framework.Graphics.SpriteFont m_pMoire24SpriteFont = null;
		private Microsoft.Xna.Framework.Graphics.SpriteFont m_pMoireExtraBold36SpriteFont = null;
		private Microsoft.Xna.Framework.PlayerIndex m_pPlayerIndex;
		private Microsoft.Xna.Framework.Graphics.Texture2D m_pGuiTexture = null;
		private Microsoft.Xna.Framework.Graphics.Texture2D m_pTrailerParkTexture = null;
		private Microsoft.Xna.Framework.Graphics.Viewport m_pViewport;
		private float m_fArrowPercentage = 0.0f;
		private int m_iSelectedLevel = 1;
		private Microsoft.Xna.Framework.Rectangle[] m_recAvatarSource = new Microsoft.Xna.Framework.Rectangle[9];
		private Microsoft.Xna.Framework.Rectangle[] m_recSheepSource = new Microsoft.Xna.Framework.Rectangle[9];
		private Microsoft.Xna.Framework.Rectangle m_recLightsOverlay = new Rectangle();
		private Microsoft.Xna.Framework.Rectangle m_recLocationMarker = new Rectangle();
		private Microsoft.Xna.Framework.Rectangle m_recScreenTarget = new Rectangle();
		private System.TimeSpan m_tsBlinkTimerDelay = System.TimeSpan.Zero;
		private System.TimeSpan m_tsInitialDisplayDelay = System.TimeSpan.Zero;
		private System.TimeSpan m_tsInputDelay = System.TimeSpan.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecMapPosition = Vector2.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecPosition = Vector2.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecOrigin = Vector2.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecSheepPosition = Vector2.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecScrollPosition = Vector2.Zero;
		private Microsoft.Xna.Framework.Vector2 m_vecDebugPosition = Vector2.Zero;

		#endregion

		#region Properties

		#region Signaling Properties

		#endregion

		#endregion

		#region Events

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// Constructor that sets the level to position.
		/// </summary>
		public CTrailerParkScreen(int iSelectedLevel) {
			// Stored before Initialize so the value is in place when LoadContent positions the
			// level. The parameterless constructor keeps the default of 1.
			m_iSelectedLevel = iSelectedLevel;
			Initialize();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CTrailerParkScreen() {
			Initialize();
		}

		/// <summary>
		/// Initialization logic.
		/// </summary>
		private void Initialize() {
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
			// Used to track the arrow animation.
			m_fArrowPercentage = 0.0f;
			// Read once here. The input methods fetch the index again from CServiceLocator on each
			// call.
			m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
			m_pCTruck.Initialize();
		}

		#endregion

		#region Member Methods

		#region Load & Unload Methods

		/// <summary>
		/// Load anything needed for the widget.
		/// </summary>
		public override void LoadContent() {
			// Created once and reused if LoadContent runs again.
			if (m_pContentManager == null) {
				m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
			}
			m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;
			m_vecDebugPosition.X = m_pViewport.Width * 0.1f;
			m_vecDebugPosition.Y = m_pViewport.Height * 0.1f;
			// The pad dead zone is turned off so raw stick values arrive here. STICK_DEADZONE
			// (0.4) is applied by hand in the selection and direction code.
			CInputState.SetGamePadDeadZone(GamePadDeadZone.None);
			// Utilize the font factory to load the fonts.
			m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
			m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
			m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.SPRITE_SHEET_GUI);
			m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Square");
			// Slot 0 stays an empty Rectangle. Walking frames occupy slots 1-4 and climbing frames
			// slots 5-8. DrawPlayer reaches the climbing frames by adding 4 to the animation frame
			// for RIGHT and LEFT.
			m_recAvatarSource[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Walking.Right.01");
			m_recAvatarSource[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Walking.Right.02");
			m_recAvatarSource[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Walking.Right.03");
			m_recAvatarSource[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Walking.Right.04");
			m_recAvatarSource[5] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Ladder.Climbing.01");
			m_recAvatarSource[6] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Ladder.Climbing.02");
			m_recAvatarSource[7] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Ladder.Climbing.03");
			m_recAvatarSource[8] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Clydes.Avatar-Ladder.Climbing.04");
			// Slot 0 is the sheep drawn beside an unmounted player. Slots 1-8 are indexed by the
			// sheep's own frame when mounted.
			m_recSheepSource[0] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight");
			m_recSheepSource[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight01");
			m_recSheepSource[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight02");
			m_recSheepSource[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight03");
			m_recSheepSource[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight04");
			m_recSheepSource[5] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight05");
			m_recSheepSource[6] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight06");
			m_recSheepSource[7] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight07");
			m_recSheepSource[8] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Avatar-BigSheepRight08");
			m_recLocationMarker = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SPRITE_SHEET_GUI, "Hud - Head - Cross");
			// Fill in the storyboard level one store information.
			CModelFactory.GetInstance().UnregisterLevel();
			CModelFactory.GetInstance().LoadLevel(this.ScreenManager.Game, "CPP-Editor-Save");
			m_pCLevel = CModelLocator.GetLevel();
			m_pCLevel.PositionLevel(m_iSelectedLevel);
			CMiniGame cMiniGame = new CMiniGame(387, 191, 126, 122);
			cMiniGame.Initialize();
			CModelLocator.Register(cMiniGame);
			// Loaded through the game's shared content manager, not m_pContentManager.
			m_pTrailerParkTexture = ScreenManager.Game.Content.Load <Microsoft.Xna.Framework.Graphics.Texture2D>("Textures/Backgrounds/Prison.Map");
			CParticleRenderer cPlayerParticleSystem = new CParticleRenderer(this.ScreenManager);
            cPlayerParticleSystem.Initialize();
			CViewLocator.Register(cPlayerParticleSystem);
			// Setup script actions.
			m_pCScriptActions = new CScriptActions();
			m_pCScriptActions.Initialize(this.ScreenManager);
			// Resets the game clock after the level load so the first Update does not receive one
			// large elapsed time. Such a jump would push the blink and input-delay timers forward
			// at once.
			ScreenManager.Game.ResetElapsedTime();
		}

		/// <summary>
		/// Unload graphics content used by the screen.
		/// </summary>
		public override void UnloadContent() {
			// Only the mini game and particle renderer registered in LoadContent are removed; the
			// level stays registered.
			CModelLocator.UnregisterMiniGame();
			CViewLocator.UnregisterParticleRenderer();
		}

		#endregion

		#region Handle Input
        /// <summary>
        /// Handles input.
        /// </summary>
        public override void HandleInput(CInputState pCInputState) {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            CLocation pCLocation = CModelLocator.GetLevel().GetPlayer().Location;
            CLocation pCSelectedLocation = null;
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();
            // Look up inputs for the active player profile.
            if (pCInputState.PauseGame) {
                ScreenManager.AddScreen(new CPauseMenu());
            } else
            if (!pCLevel.IsEndOfDay && !m_pCScriptActions.GetDisplayAct() && !pCLevel.GetPlayer().IsMovementLocked) {
                // Have they selected "T" to enter a Location?
                if (pCInputState.IsMenuSelect(pCPlayerIndex)) {
                    // Is the trail over?
                    if (CGuideService.IsTrialMode() == true && pCPlayer.TrailIsOver) {
                        // This check runs before the location tests, so an ended trial sends
                        // Select to the purchase screen from any location.
                        CAudioRenderer.StopSound("Engine.In.Loop");
                        ScreenManager.AddScreen(new CPurchaseScreen());
                        return;
                    }
                    // A location can be entered only if it has an active stage and its Locked
                    // count is zero or less. Otherwise a locked location plays the refusal line
                    // below.
                    if (pCPlayer.Location != null && pCPlayer.Location.GetActiveStage() != null && pCPlayer.Location.Locked <= 0) {
                        CAudioRenderer.StopSound("Engine.In.Loop");
                        if (pCPlayer.Location.GetActiveStage().PlayEntrySound == true) {
                            CAudioRenderer.PlaySoundInstance("Door.Opens.And.Shuts", false, 1.0f);
                        }
                        ScreenManager.AddScreen(new CTrailerScreen(pCPlayer.Location));
                        // Set only after the trailer screen is queued. The early return skips
                        // movement handling for this frame.
                        pCLevel.InTrailer = true;
                        return;
                    } else
                    if (pCPlayer.Location != null && pCLocation.Locked > 0) {
                        CAudioRenderer.PlaySoundInstance("Clyde.Says.Locked", false, 0.9f);
                    }
                } else
                if (pCPlayer.Location != null) {
                    // A new target is chosen by stick only while standing at a location. While
                    // travelling, Location is null and the stick can only reverse direction.
                    pCSelectedLocation = this.SelectTargetLocation(pCInputState);
                    // SelectTargetLocation returns the current location when nothing is chosen, so
                    // no destination is set in that case.
                    if (pCLocation != pCSelectedLocation) {
                        pCPlayer.SetPlayersDestination(pCSelectedLocation);
                    }
                } else {
                    this.ChangeDirection(pCInputState);
                }
            }
        }
		/// <summary>
        /// This method limits which direction the player can go and changes the direction of the player when we hit
        /// the boundry of the background image.  This will have to take the story context of the given level into account.
        /// For example, the player may not be able to reverse direction if they have just entered a location.
        /// </summary>
        /// <param name="pCInputState"></param>
        private void ChangeDirection(CInputState pCInputState) {
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
			bool bUpdateDirection = false;
            // Get the level.
            CLevel pCLevel = CModelLocator.GetLevel();
            // Get the player from the stage.
            CPlayer pCPlayer = pCLevel.GetPlayer();
			// This method only reads m_tsInputDelay and never resets it. Once 100 ms have passed
			// since the last location selection, a held stick is checked on every update.
			if (m_tsInputDelay >= TimeSpan.FromMilliseconds(HUNDRED_MILLISECONDS)) { 
				// Get our angles.
				float fQuadrantOne = MathHelper.ToRadians(90);
				float fTargetAngle = 0.0f;
				if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -STICK_DEADZONE) { // Look down the list, down default.
					if (pCPlayer.GetDirection() == DirectionType.RIGHT) {					
						fTargetAngle = MathHelper.ToRadians(180);
						bUpdateDirection = true;
					}
				}
				// This test is not chained to the down test above, so a down push combined with a
				// sideways push can still reach the X tests below.
				if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > STICK_DEADZONE) { // Look up the list, up default.
					if (pCPlayer.GetDirection() == DirectionType.LEFT) {					
						fTargetAngle = MathHelper.ToRadians(0);
						bUpdateDirection = true;
					}
				} else
				if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > STICK_DEADZONE) { // Look down the list, down default.
					if (pCPlayer.GetDirection() == DirectionType.FORWARD) {							
						fTargetAngle = MathHelper.ToRadians(90);
						bUpdateDirection = true;
					}
				} else
				if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -STICK_DEADZONE) { // Look up the list, up default.
					if (pCPlayer.GetDirection() == DirectionType.BACKWARD) {
						fTargetAngle = MathHelper.ToRadians(270);
						bUpdateDirection = true;
					}
				}
			}
			if (bUpdateDirection == true) {
				// The direction reverses at most once per call, however many stick tests matched.
				// The reversing pairs are: down while RIGHT, up while LEFT, right while FORWARD,
				// and left while BACKWARD.
				pCPlayer.ReverseDirection();
			}
        }
		/// <summary>
        /// Returns the nearest connected location.
        /// </summary>
        /// <param name="pCInputState"></param>
        /// <returns></returns>
        private CLocation SelectTargetLocation(CInputState pCInputState) {
            bool bMove = false;
            float fTargetAngle = 0.0f;
			float fQuadrantOne;
			float fAngle;
			float fBestAngle;
			// Get the level.
            CLevel pCLevel = CModelLocator.GetLevel();
			// Keep a copy of the players current location.
            CLocation pCCurrentLocation = pCLevel.GetPlayer().Location;
            // Start with the player's location as the best one.
            CLocation pCBestLocation = pCLevel.GetPlayer().Location;    
            // Get the index of the active player.
            PlayerIndex pCPlayerIndex = CServiceLocator.GetPlayerIndex();
            if (m_tsInputDelay >= TimeSpan.FromMilliseconds(HUNDRED_MILLISECONDS)) { 
               // Get our angles.
                fQuadrantOne = MathHelper.ToRadians(90);
				fTargetAngle = 0.0f;
                // The first axis past the dead zone wins, in this order: down, up, right, left. A
                // diagonal therefore resolves to its vertical part.
                if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.Y < -STICK_DEADZONE) {
                    fTargetAngle = MathHelper.ToRadians(180);
                    bMove = true;
                } else
               	if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.Y > STICK_DEADZONE) {
                    fTargetAngle = MathHelper.ToRadians(0);
                    bMove = true;
                } else 
                if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.X > STICK_DEADZONE) {
                    fTargetAngle = MathHelper.ToRadians(90);
                    bMove = true;
                } else
                if (pCInputState.CurrentGamePadStates[(int)pCPlayerIndex].ThumbSticks.Left.X < -STICK_DEADZONE) {
                    fTargetAngle = MathHelper.ToRadians(270);
                    bMove = true;
                }
                    
                // Loop through the current locations connected list.
                if (bMove == true) { 
                    // The foreach reads pCBestLocation.ConnectedLocationList once, before the loop
                    // body reassigns pCBestLocation. The whole list of the starting location is
                    // therefore still scanned.
                    foreach (CLocation pCLocation in pCBestLocation.ConnectedLocationList) {
                        // Skip the best location found so far.
                        if (pCBestLocation == pCLocation) {
                            continue;
                        }
                        // Check and see if we are currently at our destination, or we are headed to our desitination.
                        if (pCLevel.GetPlayer().Location == pCCurrentLocation || pCLevel.GetPlayer().Location == pCLocation) {
                            fAngle = CVectorUtility.CalculateAngleBetween(pCCurrentLocation.Position, pCLocation.Position);
                            // This returns a signed angle between 0 and 180 degrees.
                            fBestAngle = CVectorUtility.CalculateAngleDifference(fAngle, fTargetAngle);
                            // Convert the angle to a magnitude.
                            fBestAngle = Math.Abs(fBestAngle);
                            // fQuadrantOne starts at 90 degrees and shrinks to each accepted
                            // difference. Only connections within 90 degrees of the stick
                            // direction qualify, and the smallest difference wins. Because the
                            // test is a strict less-than, a tie keeps the earlier entry. Example:
                            // connections at differences of 30 and 10 degrees end with the second
                            // one chosen.
                            if (fBestAngle < fQuadrantOne) {				
                                fQuadrantOne = fBestAngle;
                                pCBestLocation = pCLocation;
                            }
                        }
                    }                
                    // The delay restarts whenever the stick is pushed past the dead zone, even if
                    // no connection qualified. A held stick therefore picks a new target at most
                    // once per 100 ms.
                    this.m_tsInputDelay = TimeSpan.Zero;
                }
            }
            // When nothing qualifies, this is still the player's current location, and HandleInput
            // then sets no destination.
            return pCBestLocation;
        }               

		protected virtual void OnCancel() {
			// Exit the screen.
			ExitScreen();
		}

        /// <summary>
        /// Event handler for when the Cancel button is selected.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e) {
			OnCancel();
		}

		#endregion

		#region Update and Draw
		/// <summary>
		/// Updates the menu.
		/// </summary>
		public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Local Variables
			CPlayer pCPlayer = m_pCLevel.GetPlayer();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The code's not relevant, but immediately following it's fine to add UI elements. Also, make
            // sure you only do the update stuff when necessary (i.e., when the screen should take input) by
            // using the "IsActive" accessor.
            if (IsActive && (this.ScreenState == ScreenState.Active)) {
				// update seconds elapsed
				m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

				// Only a value strictly above 1000 ms toggles the flag. Any time past the
				// threshold is dropped when the timer resets to zero.
				if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(1000.0f)) {
					if (m_bBlink == true) {
						m_bBlink = false;
					} else {
						m_bBlink = true;
					}

					m_tsBlinkTimerDelay = TimeSpan.Zero;
				}
					
				// Update the input delay.
				m_tsInputDelay += pGameTime.ElapsedGameTime;	
				// Has the scene loaded?
				if (m_bOpeningSceneLoaded == false && m_pCScriptActions.GetExecuteCommands() == false) {
					// If GetExecuteCommands is already false on the first active update, the flag
					// latches without the script ever being updated. Otherwise the script list is
					// updated every active frame until it reports false.
					m_bOpeningSceneLoaded = true;
				} else if (m_bOpeningSceneLoaded == false) {
					m_pCScriptActions.Update(pGameTime, m_pCLevel.ScriptCommandList, null);
				}
				// Restarts the map music whenever music is enabled and not playing, so it resumes
				// after being stopped elsewhere.
				if (CAudioRenderer.IsMusicEnabled() == true && CAudioRenderer.IsMusicPlaying("Episode.3.Map.Music") == false) {
					CAudioRenderer.PlayXactMusic("Episode.3.Map.Music", 100.0f);
				}
				// Monitor the stop array of audio files, and clean them up.
				CAudioRenderer.CleanUpVoiceOverFiles();
				// Player movement and step sounds freeze at end of day, while an act card shows,
				// and in the dark. A footstep takes precedence over a ladder step in the same
				// frame.
				if (m_pCLevel.IsEndOfDay == false && m_pCScriptActions.GetDisplayAct() == false && m_pCLevel.IsDark == false) {
					if (pCPlayer.GetFootstepSound()) {
						CAudioRenderer.PlaySound("Footstep");
					} else
					if (pCPlayer.GetLadderSound()) {
						CAudioRenderer.PlaySound("Ladder.Step");
					}
					// player's current position on the map
					pCPlayer.Update(pGameTime);
				}
				// Update the hamster ball if it's on the map.
				if (!(pCPlayer.HamsterBall == null)) {
					if (pCPlayer.HamsterBall.Visible == true) {
						pCPlayer.HamsterBall.Update(pGameTime);
					}
				}
				// Update the player's position before we draw.
				m_vecMapPosition = pCPlayer.GetPosition();
				// Clamps the camera X so the background never scrolls past either edge. With a
				// 2026 px wide texture and a 1280 px viewport, the bounds are ±((2026 - 26) * 0.5
				// - 640) = ±360. If the texture is narrower than the viewport plus 26, the lower
				// bound exceeds the upper bound and the second clamp wins. Only the scroll is
				// clamped; the player keeps his own position.
				if (m_vecMapPosition.X < -(m_pTrailerParkTexture.Width - 26) * HALF + m_pViewport.Width * HALF) {
					m_vecMapPosition.X = -(m_pTrailerParkTexture.Width - 26) * HALF + m_pViewport.Width * HALF;
				}
				if (m_vecMapPosition.X > (m_pTrailerParkTexture.Width - 26) * HALF - m_pViewport.Width * HALF) {
					m_vecMapPosition.X = (m_pTrailerParkTexture.Width - 26) * HALF - m_pViewport.Width * HALF;
				}	
					// Advances per update rather than per elapsed time, wrapping to zero after 50
					// active updates.
					m_fArrowPercentage += 0.02f;
					if (m_fArrowPercentage >= 1.0f) {
						m_fArrowPercentage = 0.0f;
					}
            }
        }
        /// <summary>
        /// Draw the menu.
        /// </summary>
        public override void Draw(GameTime pGameTime) {            
			// Level info.
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
	        // Update seconds elapsed.
			m_tsInitialDisplayDelay += pGameTime.ElapsedGameTime;
			// Get our seconds into float.
			if (m_tsInitialDisplayDelay >= TimeSpan.FromMilliseconds(INITIAL_DISPLAY_DELAY)) {
				// Nothing is drawn until 1000 ms of draw time has built up. The timer advances in
				// Draw rather than Update, so it does not depend on IsActive.
				m_vecPosition.X = m_pViewport.Width * HALF;
				m_vecPosition.Y = m_pViewport.Height * HALF;
	            // Offset our index scroll position to match the center of the screen.
	            m_vecScrollPosition.X = -m_pTrailerParkTexture.Width * HALF + m_pViewport.Width * HALF - m_vecMapPosition.X;
				// Only X follows the player; vertically the background is simply centred on the
				// viewport.
				m_vecScrollPosition.Y = -m_pTrailerParkTexture.Height * HALF + m_pViewport.Height * HALF;
				// Draw Background Texture
				pSpriteBatch.Draw(m_pTrailerParkTexture, m_vecScrollPosition, Color.White * TransitionAlpha);
				// Draw our player (Clyde).
				this.DrawPlayer(pGameTime, m_vecScrollPosition);
		        if (m_pCLevel.IsDark == true) {
		            // Drawn over a fixed 1280 x 720 rectangle rather than the viewport size. The
		            // black tint is not multiplied by TransitionAlpha, so the darkness stays fully
		            // opaque during transitions.
		            pSpriteBatch.Draw(m_pGuiTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, Color.Black, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f );
				}
				// Draw the index number when we enter a subject.
				if (m_pCScriptActions.GetDisplayAct() == true) {
					// See if we have two lines of text.
					if (m_pCScriptActions.GetActSubTitle().Length > 0) {
						m_vecPosition.X = m_pViewport.Width * HALF - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActTitle()).X * HALF;
						// The title sits 1.5 line spacings above centre and the subtitle starts at
						// centre, so the pair straddles the middle. The single-line case below
						// raises the title by half a line to centre it.
						m_vecPosition.Y = m_pViewport.Height * HALF - m_pMoireExtraBold36SpriteFont.LineSpacing * 1.5f;
						pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActTitle(), m_vecPosition, Color.White * TransitionAlpha);
						m_vecPosition.X = m_pViewport.Width * HALF - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActSubTitle()).X * HALF;
						m_vecPosition.Y = m_pViewport.Height * HALF;
						pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActSubTitle(), m_vecPosition, Color.White * TransitionAlpha);
					} else {
						m_vecPosition.X = m_pViewport.Width * HALF - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActTitle()).X * HALF;
						m_vecPosition.Y = m_pViewport.Height * HALF - m_pMoireExtraBold36SpriteFont.LineSpacing * HALF;
						pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActTitle(), m_vecPosition, Color.White * TransitionAlpha);
					}
				}
				if (m_pCLevel.GetMapMessage().Length > 0) {					
					m_recScreenTarget.X = 0;
					// The band is 10% of the viewport height and centred vertically. At 720 px
					// high, it starts at y = 324 and is 72 px tall.
					m_recScreenTarget.Y = (int)(m_pViewport.Height * HALF - (m_pViewport.Height * 0.05f));
					m_recScreenTarget.Width = m_pViewport.Width;
					m_recScreenTarget.Height = (int)(m_pViewport.Height * 0.1f);
					pSpriteBatch.Draw(m_pGuiTexture, m_recScreenTarget, m_recLightsOverlay, Color.Black * TransitionAlpha, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f );
					m_vecPosition.X = m_pViewport.Width * HALF;
					m_vecPosition.Y = m_pViewport.Height * HALF;
					// The origin is half the measured text size, so the message centres on the
					// viewport centre. It is truncated to whole pixels.
					m_vecOrigin.X = (int)(m_pMoireExtraBold36SpriteFont.MeasureString(m_pCLevel.GetMapMessage()).X * HALF);
					m_vecOrigin.Y = (int)(m_pMoireExtraBold36SpriteFont.MeasureString(m_pCLevel.GetMapMessage()).Y * HALF);
					pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCLevel.GetMapMessage(), m_vecPosition, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
				}
			}
		}
		
		private void DrawLocationMarkers(GameTime pGameTime, Vector2 vecScrollPosition) {
			// Level info.
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
			// Loop through our locations and draw them.
			foreach (CLocation pCLocation in m_pCLevel.LocationList) {
				// Set the drawing location of teh marker.
				m_vecPosition.X = vecScrollPosition.X + m_pTrailerParkTexture.Width * HALF + pCLocation.Position.X;
				m_vecPosition.Y = pCLocation.Position.Y;
				pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recLocationMarker, Color.White * TransitionAlpha, 0.0f, new Vector2(m_recLocationMarker.Width, m_recLocationMarker.Height) * HALF, ARROW_SCALE, SpriteEffects.None, 0.0f);
			}
			
		}
		/// <summary>
		/// Handles drawing the player, using the Blend State set in draw. This is the 
        /// "clydes.png" walking sprite sheet non-animation sprite sheet.
        /// </summary>
		/// <param name="pGameTime"></param>
		/// <param name="vecScrollPosition"></param>
		private void DrawPlayer(GameTime pGameTime, Vector2 vecScrollPosition) {
			// Local Variables
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
			// Get the player from the stage.
			CPlayer pCPlayer = m_pCLevel.GetPlayer();
			Texture2D pSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.SPRITE_SHEET_GUI);
			// X is placed relative to the scrolled map centre. Y is used directly as a screen
			// coordinate because the map does not scroll vertically; the sheep follows the same
			// rule.
			m_vecPosition.X = vecScrollPosition.X + m_pTrailerParkTexture.Width * HALF + pCPlayer.GetPosition().X;
			m_vecPosition.Y = pCPlayer.GetPosition().Y;		
			m_vecSheepPosition.X = vecScrollPosition.X + m_pTrailerParkTexture.Width * HALF + pCPlayer.GetSheepPosition().X;
			m_vecSheepPosition.Y = pCPlayer.GetSheepPosition().Y;
			// While at a location, FlipSheep is left unchanged. It is updated only while
			// travelling, so the sheep keeps the facing from the last trip.
			if (pCPlayer.Location != null) {
				switch (pCPlayer.GetDirection()) {
					case DirectionType.BACKWARD:
						m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * HALF;
						// The origin is the bottom centre of the frame lifted by 2 px, so the
						// frame's last two rows draw below the position.
						m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2;
						if (pCPlayer.MountedSheep == true && pCPlayer.EnableSheep == true) {
							pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
						} else {
							// Normal Start - Ladder - Direction South
							pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
						}
						break;
					case DirectionType.FORWARD:
						m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * HALF;
						m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2;
						if (pCPlayer.MountedSheep == true && pCPlayer.EnableSheep == true) {
							// FORWARD mirrors the frames named ...Right so they face the other
							// way. Mounted sheep frames reuse the avatar's origin.
							pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
						} else {
							// Normal Start - Ladder - Direction North
							pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
						}
						break;
					case DirectionType.RIGHT:
						// Normal Start - Ladder - Direction East
						m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * HALF;
						m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2;
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
						break;
					case DirectionType.LEFT:
						// Normal Start - Ladder - Direction West
						m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * HALF;
						m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2;
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
						break;
				}
			} else
			switch (pCPlayer.GetDirection()) {
				case DirectionType.BACKWARD:
					m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * HALF;
					m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2;
					if (pCPlayer.MountedSheep == true && pCPlayer.EnableSheep == true) {
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
						pCPlayer.FlipSheep = false;
					} else {
						// Normal Start - Ladder - Direction South
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
					}
					break;
				case DirectionType.FORWARD:
					m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * HALF;
					m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2;
					if (pCPlayer.MountedSheep == true && pCPlayer.EnableSheep == true) {
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
						pCPlayer.FlipSheep = true;
                    } else {
						// Normal Start - Ladder - Direction North
						pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
					}
					break;
				case DirectionType.RIGHT:
					// Normal Start - Ladder - Direction East
					m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * HALF;
					m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2;
					pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
					break;
				case DirectionType.LEFT:
					// Normal Start - Ladder - Direction West
					m_vecOrigin.X = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * HALF;
					m_vecOrigin.Y = m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2;
					pSpriteBatch.Draw(pSpriteSheetTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
					break;
			}
			// Only draw Clydes sheep if sheep is in play.
			if (pCPlayer.MountedSheep == false && pCPlayer.EnableSheep == true) {
				if (pCPlayer.FlipSheep == false) { 
					pSpriteBatch.Draw(pSpriteSheetTexture, m_vecSheepPosition, m_recSheepSource[0], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
				} else {
					pSpriteBatch.Draw(pSpriteSheetTexture, m_vecSheepPosition, m_recSheepSource[0], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
				}
			}
		}
		#endregion
		#endregion
	}
}

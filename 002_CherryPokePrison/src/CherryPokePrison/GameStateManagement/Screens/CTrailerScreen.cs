/*
 * Runs a trailer scene as a game screen. It draws a location's active stage, lets the player steer
 * a cursor with the left thumbstick, and plays scripted conversations through a state machine kept
 * in m_pStageStateEnum. HandleInput handles pause in every state and otherwise acts only in the
 * waiting states, where it moves the state forward. Update advances the other states each frame: a
 * line's pre-commands, showing its text and answers, the chosen answer's commands, the
 * post-commands, then the next line, the next conversation or a return to the cursor. Draw reads
 * the same state to choose between the conversation list, the dialog box and the cursor with its
 * EXIT or CANCEL prompt. Script commands receive this screen, so they can swap the location or
 * stage, read the active conversation or change the lights alpha through the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//
// Reference from the Game Library.
//
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

//
// Reference from this project.
//
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Scripts;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Locator;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// TITLE :: CTrailerScreen
    ///
    /// PURPOSE :: Handles displaying the current stage.
    /// </summary>
    public class CTrailerScreen : CGameScreen
    {
        //--------------------
        // Private Variables
        //--------------------      
        private ContentManager m_pContentManager;
        /// <summary>
        /// The 24 point font draws the dialog line, answers, the conversation list and the button
        /// prompts. The extra-bold 36 point font is used only for the centred message.
        /// </summary>
        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        private PlayerIndex m_pPlayerIndex;
        private GraphicsDevice m_pGraphicsDevice;
        /// <summary>
        /// Looked up by the stage type, and looked up again by ChangeLocation and ChangeStage
        /// whenever the stage is replaced.
        /// </summary>
        private Texture2D m_pTrailerTexture;
        private Texture2D m_pGuiTexture;
        /// <summary>
        /// Loaded through this screen's own content manager, so UnloadContent releases it with that
        /// manager.
        /// </summary>
        private Effect m_pLinearBurn;
        /// <summary>
        /// Captured in LoadContent and used for the debug position and the full-screen rectangle.
        /// The cursor is instead bounded by a fixed 1280 by 720 area.
        /// </summary>
        private Viewport m_pViewport;

        /// <summary>
        /// Source rectangle of the cursor sprite in the GUI sheet. Its width and height also shrink
        /// the cursor's movement bounds so the sprite stays fully on screen.
        /// </summary>
        private Rectangle m_recMouse = new Rectangle();
        /// <summary>
        /// Holds five avatar frames, filled in LoadContent in the order of their sprite names.
        /// </summary>
        private Rectangle[] m_recSheepSprite = new Rectangle[5];
        /// <summary>
        /// Black box behind the dialog line, the answers and the conversation list. Its width and
        /// height also place the EXIT prompt in the list's bottom-right corner.
        /// </summary>
        private Rectangle m_recAnswerOverlay;
        private Rectangle m_recEmptyRadioButton;
        private Rectangle m_recFilledRadioButton;
        /// <summary>
        /// A square sprite stretched over m_recScreen. It is drawn black for the lights fade and
        /// red for the flashing light.
        /// </summary>
        private Rectangle m_recLightsOverlay;
        private Rectangle m_recDotSource;
        private Rectangle m_recButtonB;
      
        private CSheep m_pCSheep = new CSheep();
        private CStage m_pCStage;
        /// <summary>
        /// Stage captured when exit commands begin. LeavingStage reads ExitToMap from this stage
        /// rather than from m_pCStage, so a stage swap made by the exit commands does not change
        /// the outcome of leaving.
        /// </summary>
        private CStage m_pCExitFromStage;
        private CLocation m_pCLocation;
        /// <summary>
        /// Conversation being played, or null while the player moves the cursor freely. Scripts
        /// reach it through GetActiveConversation.
        /// </summary>
        private CConversation m_pCConversation;
        private CScriptActions m_pCScriptActions;
        /// <summary>
        /// Commands run while leaving the stage, taken from the stage's ScriptCommandList when the
        /// exit starts.
        /// </summary>
        private List<CCommand> m_pCOnExitCommandList = new List<CCommand>();
        /// <summary>
        /// Conversations offered under "Ask about:" for the clicked actor or the actor of the
        /// conversation that just ended.
        /// </summary>
        private List<CConversation> m_pCConversationList;
        /// <summary>
        /// One-based index into the current line's AnswerList. HandleInput keeps it between 1 and
        /// the answer count, and AdvancingDialogue sets it back to 1 after each step.
        /// </summary>
        private int m_iAnswer = 1;
        /// <summary>
        /// One-based index into m_pCConversationList, kept between 1 and the list's count.
        /// </summary>
        private int m_iSelectedConversation = 1;
        /// <summary>
        /// Alpha of the full-screen black overlay drawn by DrawDialogText: 1 is fully dark and 0 is
        /// fully clear. It starts at 1, EnteringStage fades it to 0, and scripts can change it
        /// through SetLightsAlpha.
        /// </summary>
        private float m_fLightsAlphaOffset;
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        /// <summary>
        /// Adds up the elapsed time in AdvancingDialogue, so that a step is taken only after more
        /// than 300 ms.
        /// </summary>
        private TimeSpan m_tsCommandDelay = TimeSpan.Zero;           
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Adds up the elapsed time so that m_bBlink flips about once a second.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Tint of the cursor: white by default, black over an actor the stage reports as hovered,
        /// and green when the selected item has a use conversation with the actor under the cursor.
        /// </summary>
        private Color m_pMouseColor = Color.White;
        /// <summary>
        /// Cursor position in screen pixels, starting at the centre of a 1280 by 720 screen.
        /// </summary>
        private Vector2 m_vecMousePosition = new Vector2(640f, 360f);
        private StringBuilder m_sbText = new StringBuilder(200);
        private StringBuilder m_sbMessage = new StringBuilder(200);
        /// <summary>
        /// Holds the current line's text with line breaks inserted for a width of 930 pixels.
        /// DrawDialogText draws it.
        /// </summary>
        private StringBuilder m_sbParsedLine = new StringBuilder(300);        
        private bool m_bDisplayMessage = false;
        private bool m_bBlink = false;
        private bool m_bAdvanceDialogue = false;
        /// <summary>
        /// Chooses which particle effect Update adds while the level's EnableExplosion flag is set.
        /// </summary>
        private State m_pCurrentState;
        private Vector2 m_vecOffset = new Vector2();
        /// <summary>
        /// Scratch position shared by Draw and its helpers. Each use sets it before drawing, so its
        /// value between calls means nothing.
        /// </summary>
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecDebugPosition = new Vector2();    
        /// <summary>
        /// Scratch origin. A value of (-1, -1) draws text one pixel right and down, which makes the
        /// black shadow under the white prompt text. A value of (0, -3) lowers the radio buttons by
        /// three pixels.
        /// </summary>
        private Vector2 m_vecOrigin = new Vector2();
        /// <summary>
        /// Destination rectangle covering the whole viewport, used by the full-screen overlays.
        /// </summary>
        private Rectangle m_recScreen = new Rectangle();
        private Vector2 m_vecOverlayPosition = new Vector2();
        /// <summary>
        /// Current step of the trailer state machine. HandleInput, Update and Draw all read it.
        /// </summary>
        private StageStateEnum m_pStageStateEnum;

        //--------------------
        // Private Enumerations
        //-------------------- 
        enum State
        {
            /// <summary>
            /// Explosions adds one burst and clears the level flag. SmokePlume keeps adding smoke
            /// on every update while the flag stays set.
            /// </summary>
            Explosions,
            SmokePlume,
        }

        /// <summary>
        /// INITIALIZER :: CTrailerScreen
        /// 
        /// PARAM :: pCLocation - Used to initialize.
        /// 
        /// PURPOSE :: Allows the derived class to initialize the trailer.
        /// ------------------------------------------------------------------------*/
        public CTrailerScreen(CLocation pCLocation)            
        {
            // Zero transition times make the screen appear and leave at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            m_pCLocation = pCLocation;
            // The stage shown is the one active when the screen is built. ChangeLocation and
            // ChangeStage replace it later.
            m_pCStage = pCLocation.GetActiveStage();
            // Starts fully dark, so EnteringStage has something to fade out.
            m_fLightsAlphaOffset = 1.0f;

            // With no transition-on time, the transition position is set to its end value right
            // away, so no fade-in frames are spent.
            if (TransitionOnTime == TimeSpan.Zero)
                TransitionPosition = 0;

            m_pCSheep.Initialize();

            m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
        }

        /// <summary>
        /// METHOD :: LoadContent
        /// 
        /// PURPOSE :: Loads graphics content for this screen.
        /// ------------------------------------------------------------------------*/
        public override void LoadContent()
        {
            // The manager is created only once, so a second call to LoadContent reuses it instead
            // of making another.
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }            

            m_pViewport = ScreenManager.GraphicsDevice.Viewport;
            // Sets a point 10 percent in from the top-left; on a 1280 by 720 viewport this is
            // (128, 72).
            m_vecDebugPosition.X = m_pViewport.Width * 0.1f;
            m_vecDebugPosition.Y = m_pViewport.Height * 0.1f;
            m_recScreen = new Rectangle(0, 0, m_pViewport.Width, m_pViewport.Height);

            m_pGraphicsDevice = ScreenManager.GraphicsDevice;

            // Turns off the built-in dead zone, so HandleInput gets raw stick values and applies
            // its own 0.2 threshold to each axis separately.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.None);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(
                ScreenManager.Game, VELRALIX.CherryPokePrison.Views.Factory.GuiFonts.Moire24SpriteFont);

            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(
                ScreenManager.Game, VELRALIX.CherryPokePrison.Views.Factory.GuiFonts.MoireExtraBold36SpriteFont);

            // The background texture is chosen by the stage type, the same lookup used when the
            // stage changes.
            m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
            m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI);
            // Each rectangle is found by its sprite name inside the shared GUI sheet, so all GUI
            // drawing uses m_pGuiTexture with one of these source rectangles.
            m_recAnswerOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Hud - Overlay - Black");
            m_recEmptyRadioButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Hud - Radio Button - Empty");
            m_recFilledRadioButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Hud - Radio Button - Filled");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Square");
            m_recMouse = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Hud - Mouse");
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Dot");
            m_recSheepSprite[0] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Avatar-BigSheepRight");
            m_recSheepSprite[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Avatar-BigSheepRight01");
            m_recSheepSprite[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Avatar-BigSheepRight02");
            m_recSheepSprite[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Avatar-BigSheepRight03");
            m_recSheepSprite[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(
                VELRALIX.CherryPokePrison.Enumerations.SpriteSheetEnum.GUI, "Avatar-BigSheepRight04");
            // Loaded through the screen's own manager, unlike the fonts and textures, which come
            // from the factories.
            m_pLinearBurn = m_pContentManager.Load<Effect>("LinearBurn");

            // The script runner is built here rather than in the constructor because Initialize
            // needs the ScreenManager, which is only available once the screen is loaded.
            m_pCScriptActions = new CScriptActions();
            m_pCScriptActions.Initialize(ScreenManager);         

            ScreenManager.Game.ResetElapsedTime(); // So transitions can start at zero time.
        }

        /// <summary>
        /// METHOD :: UnloadContent
        /// 
        /// PURPOSE :: Unloads graphics content for this screen.
        /// ------------------------------------------------------------------------*/
        public override void UnloadContent()
        {
            // Stops any controller rumble so it does not continue after this screen goes away.
            CInputState.SetVibration(
                CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
            // Releases what this manager loaded, which here is the LinearBurn effect. The fonts
            // and textures come from the factories instead.
            m_pContentManager.Unload();
        }

        /// <summary>
        /// METHOD :: HandleInput
        /// 
        /// PARAM :: pCInputState - Tracks input state.
        /// 
        /// PURPOSE :: Updates the input for this game screen.
        /// ------------------------------------------------------------------------*/
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CActor pCHover = null;
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
            // The stick must be pushed past 0.2 on an axis before the cursor moves along that
            // axis.
            float fLeftThumbDeadZoneRadiusPercentage = 0.2f;

            #region Handle Pause 

            // Pause is checked before any state. It pauses the voice-over, pushes the pause menu
            // and returns, so no other input acts in this frame.
            if (pCInputState.PauseGame == true)
            {
                CAudioRenderer.PauseVoiceOver();
                ScreenManager.AddScreen(new CPauseMenu());
                return;
            }

            #endregion

            // Only the waiting states react to input. In every other state, input other than pause
            // is ignored until Update moves on.
            switch (m_pStageStateEnum)
            {
                case StageStateEnum.WaitingForConversationInput:
                    #region Handle Cancel Conversation Input

                    // Each branch returns after acting, so only one menu action is taken per
                    // frame. Moving down past the last entry stays on it: with 3 conversations,
                    // index 3 stays 3.
                    if (pCInputState.IsMenuDown(pPlayerIndex)               && 
                        m_pCConversationList != null                        &&
                        m_pCConversationList.Count > 0)
                    {
                        m_iSelectedConversation++;
                        if (m_iSelectedConversation > m_pCConversationList.Count)
                        {
                            m_iSelectedConversation = m_pCConversationList.Count;
                        }

                        return;
                    }

                    else if (pCInputState.IsMenuUp(pPlayerIndex)            && 
                             m_pCConversationList != null                   && 
                             m_pCConversationList.Count > 0)
                    {
                        m_iSelectedConversation--;
                        // Moving up from the first entry stays at 1, so the index never drops
                        // below the first conversation.
                        if (m_iSelectedConversation <= 0)
                        {
                            m_iSelectedConversation = 1;
                        }

                        return;
                    }

                    else if (pCInputState.IsMenuSelect(pPlayerIndex))
                    {
                        // The index is one-based, so index 2 picks m_pCConversationList[1]. The
                        // next Update starts that conversation's pre-line commands.
                        m_pCConversation = m_pCConversationList[m_iSelectedConversation - 1];
                        m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;

                        return;
                    }

                    else if (pCInputState.IsMenuCancel(pPlayerIndex))
                    {
                        // Cancel closes the list and gives control back to the cursor without
                        // starting a conversation.
                        m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;

                        return;
                    }

                    break;

                #endregion

                case StageStateEnum.WaitingForAnswerInput:
                    #region Handle Answer Input

                    // Answer navigation works like the conversation list: the index is clamped to
                    // 1..Count, and nothing moves when the line has no answers.
                    if (pCInputState.IsMenuDown(pPlayerIndex)           && 
                        m_pCConversation.GetCurrentLine().AnswerList != null &&
                        m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                    {
                        m_iAnswer++;
                        if (m_iAnswer > m_pCConversation.GetCurrentLine().AnswerList.Count)
                        {
                            m_iAnswer = m_pCConversation.GetCurrentLine().AnswerList.Count;
                        }

                        return;
                    }

                    else if (pCInputState.IsMenuUp(pPlayerIndex)        && 
                             m_pCConversation.GetCurrentLine().AnswerList != null && 
                             m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                    {
                        m_iAnswer--;
                        if (m_iAnswer <= 0)
                        {
                            m_iAnswer = 1;
                        }

                        return;
                    }

                    else if (pCInputState.IsMenuSelect(pPlayerIndex))
                    {
                        if (m_pCConversation.GetCurrentLine().AnswerList != null &&
                            m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                        {
                            // Clears the completion flags of the chosen answer's commands, so
                            // ExecutingResponseCommands runs each of them from the start.
                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                            {
                                pCCommand.SetComplete(false);
                            }

                            if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID > 0)
                            {
                                m_pCConversation.QueueNextLine(
                                    m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID);
                                m_pCConversation.QueueNextConversation(0);
                            }
                            else if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID > 0)
                            {                                
                                m_pCConversation.QueueNextLine(0);
                                m_pCConversation.QueueNextConversation(
                                    m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID);
                            }
                            else
                            {
                                m_pCConversation.QueueNextLine(0);
                                m_pCConversation.QueueNextConversation(0);
                            }
                        }

                        // Select moves on even when the line has no answers.
                        // ExecutingResponseCommands then goes straight to the post-line commands.
                        m_pStageStateEnum = StageStateEnum.ExecutingResponseCommands;
                        return;
                    }

                    break;

                #endregion

                // Both cursor states handle their own clicks first and then share the thumbstick
                // cursor code below. There is no early return here, so the cursor still moves in
                // the frame of a click.
                case StageStateEnum.WaitingForMouseInput:
                case StageStateEnum.WaitingForUseMouseInput:
                    #region Handle Inventory and Exit

                    if (m_pStageStateEnum == StageStateEnum.WaitingForMouseInput)
                    {
                        if (pCInputState.IsMenuSelect(pPlayerIndex))
                        {
                            // OnClick gives the actor under the cursor, or null if none; a null
                            // result leaves the state unchanged.
                            pCHover = m_pCStage.OnClick(m_vecMousePosition);

                            if (pCHover != null)
                            {
                                m_pCConversationList = pCLevel.FindConversationList(
                                    pCHover, false /* Uses Actor. */);

                                if (m_pCConversationList != null)
                                {
                                    // A person with conversations opens the selection list. Any
                                    // other actor with conversations plays its first one directly.
                                    // A null or empty list leaves the player in cursor mode.
                                    if (pCHover.IsPerson && m_pCConversationList.Count > 0)
                                    {
                                        m_iSelectedConversation = 1;
                                        m_pStageStateEnum = StageStateEnum.SelectConversation;
                                    }
                                    else if (m_pCConversationList.Count > 0)
                                    {
                                        m_pCConversation = m_pCConversationList[0];
                                        m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                                    }
                                }
                            }
                        }
                        else if (pCInputState.IsMenuCancel(pPlayerIndex))
                        {
                            // Leaving is allowed only while the stage's exit is unlocked, which is
                            // the same check Draw uses to show the EXIT prompt.
                            if (m_pCStage.ExitLocked == false)
                            {
                                m_pStageStateEnum = StageStateEnum.InitializingOnExitCommands;
                            }
                        }
                        else if (pCInputState.IsNewButtonPress(Buttons.Y, pPlayerIndex))
                        {
                            // The flag is set before the inventory screen is pushed. Update then
                            // waits in WaitingForInventoryScreen until the level's IsInventoryOpen
                            // flag is cleared.
                            pCLevel.IsInventoryOpen = true;
                            m_pStageStateEnum = StageStateEnum.WaitingForInventoryScreen;
                            ScreenManager.AddScreen(new CInventoryScreen(true));
                        }
                    }
                    else if (m_pStageStateEnum == StageStateEnum.WaitingForUseMouseInput)
                    {
                        if (pCInputState.IsMenuSelect(pPlayerIndex))
                        {
                            pCHover = m_pCStage.OnClick(m_vecMousePosition);

                            if (pCHover != null)
                            {
                                // Looks for a conversation that combines the clicked actor with
                                // the selected item's actor. With no match, the player stays in
                                // use mode and can try another actor.
                                CConversation pCConversation = pCLevel.FindUseConversation(
                                    pCHover, pCLevel.SelectedItem.Actor, false/* Uses Actor. */);
                                if (pCConversation != null)
                                {
                                    m_pCConversation = pCConversation;
                                    m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                                }
                            }
                        }
                        else if (pCInputState.IsMenuCancel(pPlayerIndex))
                        {
                            // Cancel drops the selected item and returns to normal cursor mode.
                            pCLevel.SelectedItem = null;
                            m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                        } 
                    }

                    #endregion

                    #region Handle Gamepad Mouse Input

                    if (System.Math.Abs(pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X) >
                        fLeftThumbDeadZoneRadiusPercentage)
                    {
                        // At full deflection the cursor moves 8 pixels per call; a stick X of 0.5
                        // moves it 4 pixels right. The position is then clamped to 0 up to 1280
                        // minus the cursor width.
                        m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8;

                        if (m_vecMousePosition.X > 1280 - m_recMouse.Width)
                        {
                            m_vecMousePosition.X = 1280 - m_recMouse.Width;
                        }
                        else if (m_vecMousePosition.X < 0)
                        {
                            m_vecMousePosition.X = 0;
                        }
                    }
                    if (System.Math.Abs(pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y) >
                        fLeftThumbDeadZoneRadiusPercentage)
                    {
                        // Stick Y is positive when pushed up, but screen Y grows downward, hence
                        // the factor of -8. A stick Y of 0.5 moves the cursor 4 pixels up.
                        m_vecMousePosition.Y += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * -8;

                        if (m_vecMousePosition.Y > 720 - m_recMouse.Height)
                        {
                            m_vecMousePosition.Y = 720 - m_recMouse.Height;
                        }
                        else if (m_vecMousePosition.Y < 0)
                        {
                            m_vecMousePosition.Y = 0;
                        }
                    }

                    #endregion

                    break;
            }
        }

        /// <summary>
        /// METHOD :: OnCancel
        /// 
        /// PURPOSE :: Allows the derived class to process input.
        /// ------------------------------------------------------------------------*/
        protected virtual void OnCancel()
        {
            // Closes this screen through the base class's exit handling.
            ExitScreen();
        }

        /// <summary>
        /// METHOD :: OnCancel
        /// 
        /// PARAM :: sender - The sender of the event.
        /// PARAM :: e - The event arguments.
        /// 
        /// PURPOSE :: Delegate for derived classes to process input.
        /// ------------------------------------------------------------------------*/
        protected void OnCancel(object sender, EventArgs e)
        {
            // Event-handler form of OnCancel, so it can be attached to events; it forwards to the
            // virtual version.
            OnCancel();
        }

        /// <summary>
        /// METHOD :: GetActiveConversation
        /// 
        /// RETURNS :: CConversation - The conversation that is playing.
        /// 
        /// PURPOSE :: Provides access to the conversation that is playing
        /// from the trailer screen.
        /// ------------------------------------------------------------------------*/
        public CConversation GetActiveConversation()
        {
            // Returns null while no conversation is playing, for example in cursor mode.
            return m_pCConversation;
        }

        /// <summary>
        /// METHOD :: ChangeLocation
        /// 
        /// PARAM :: pCLocation - The new current location.
        /// 
        /// RETURNS :: none
        /// 
        /// PURPOSE :: Changes the current location of the trailer screen.
        /// ------------------------------------------------------------------------*/
        public void ChangeLocation(CLocation pCLocation)
        {
            // Replaces the location, its active stage and the background texture. The current
            // state and conversation are left as they are.
            m_pCLocation = pCLocation;
            m_pCStage = pCLocation.GetActiveStage();
            m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
        }

        /// <summary>
        /// METHOD :: ChangeStage
        /// 
        /// PARAM :: pCLocation - The location whose active stage is used.
        /// 
        /// RETURNS :: none
        /// 
        /// PURPOSE :: Changes the current stage of the trailer screen when the
        /// location matches the current location.
        /// ------------------------------------------------------------------------*/
        public void ChangeStage(CLocation pCLocation)
        {
            // The change applies only when the given location has the same OID as the current one;
            // a stage change for any other location is ignored.
            if (m_pCLocation.OID == pCLocation.OID)
            {
                m_pCStage = pCLocation.GetActiveStage();
                m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
            }
        }

        /// <summary>
        /// METHOD :: SetLightsAlpha
        /// 
        /// PARAM :: fLightAlpha - The new alpha to set.
        /// 
        /// RETURNS :: none
        /// 
        /// PURPOSE :: Sets the alpha for the trailers lights.
        /// ------------------------------------------------------------------------*/
        public void SetLightsAlpha(float fLightsAlpha)
        {
            // The value is not clamped. It is used directly as the alpha of the black overlay, and
            // while in EnteringStage the fade keeps lowering it each update.
            m_fLightsAlphaOffset = fLightsAlpha;
        }

        /// <summary>
        /// METHOD :: GetLightsAlpha
        /// 
        /// RETURNS :: float - The alpha for the trailers lights.
        /// 
        /// PURPOSE :: Gets the alpha for the trailers lights.
        /// ------------------------------------------------------------------------*/
        public float GetLightsAlpha()
        {
            return m_fLightsAlphaOffset;
        }

        #region Update and Draw

        /// <summary>
        /// METHOD :: Update
        /// 
        /// PARAM :: pGameTime - Provides a snapshot of timing values.
        /// PARAM :: otherScreenHasFocus - True if focus.
        /// PARAM :: coveredByOtherScreen - True if state covered by another state.
        /// 
        /// PURPOSE :: Updates the state of the game screen.
        /// ------------------------------------------------------------------------*/
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            // Starts true; finding any incomplete command sets it to false for this update.
            bool bCurrentCommandComplete = true;

            // The base update runs first, so the transition and active flags checked below reflect
            // this frame.
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Nothing below runs unless this screen is active. While another screen such as the
            // pause menu or the inventory has focus, timers, commands and the state machine stay
            // where they are.
            if (IsActive && ScreenState == ScreenState.Active)
            {
                #region When the screen is active...

                #region Update the State of the Blink Timer

                m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
                // Flips the blink flag once more than 1000 ms have built up. The timer goes back
                // to zero, so any small overshoot is dropped.
                if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(1000))
                {
                    if (m_bBlink == true)
                    {
                        m_bBlink = false;
                    }
                    else
                    {
                        m_bBlink = true;
                    }

                    m_tsBlinkTimerDelay = TimeSpan.Zero;
                }

                #endregion

                // Checked every update, so if the stage's music stops while music is enabled and
                // allowed to change, it is started again on the next update.
                if (pCLevel.InTrailer == true && 
                    pCLevel.AllowMusicToChange == true &&
                    CAudioRenderer.IsMusicEnabled() == true && 
                    CAudioRenderer.IsMusicPlaying(m_pCStage.MusicName) == false)
                {
                    CAudioRenderer.PlayXactMusic(
                        m_pCStage.MusicName, m_pCStage.MusicVolume);
                }

                switch (m_pStageStateEnum)
                {
                    case StageStateEnum.EnteringStage:
                        #region Initializes the State

                        pCLevel.AllowMusicToChange = true;
                        // Lowers the darkness by 2/60 per update, so it goes from 1 to 0 in about
                        // 30 updates, roughly half a second at 60 updates per second.
                        m_fLightsAlphaOffset -= 2.0f / 60.0f;
                        if (m_fLightsAlphaOffset <= 0)
                        {
                            m_fLightsAlphaOffset = 0;
                        }

                        // Waits for the door sound to finish, unless the stage plays no entry
                        // sound. The conversation starts only when both the sound and the fade are
                        // done.
                        if (CAudioRenderer.IsSoundPlaying("Door.Opens.And.Shuts") == false ||
                            m_pCStage.PlayEntrySound == false)
                        {
                            if (m_fLightsAlphaOffset == 0)
                            {
                                // Picks the conversation for this stage type. If none is found,
                                // ExecutingPreLineCommands sees null and hands control to the
                                // cursor.
                                m_pCConversation = pCLevel.FindConversation(
                                    m_pCStage.StageType, false /* Uses Actor. */);

                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                        }
                        break;
                        #endregion

                    case StageStateEnum.SelectConversation:
                        #region Selects a Conversation
                        // HandleInput has no branch for this state, so the list only takes input
                        // from the frame after this switch to waiting.
                        m_pStageStateEnum = StageStateEnum.WaitingForConversationInput;
                        #endregion
                        break;

                    case StageStateEnum.ExecutingPreLineCommands:
                        #region Executes the Scripting Commands from the Conversation
                        if (m_pCConversation != null)
                        {
                            // Only the first incomplete command is advanced on each update, and
                            // later commands wait their turn. This call receives the whole list
                            // rather than a single command.
                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PreCommandList)
                            {
                                if (pCCommand.IsComplete() == false)
                                {
                                    bCurrentCommandComplete = false;
                                    m_pCScriptActions.Update(pGameTime, m_pCConversation.GetCurrentLine().PreCommandList, this);
                                    break;
                                }
                            }

                            // Moves on once all commands are complete, once a command has taken
                            // the level out of the trailer, or once the advance flag asks to skip
                            // showing the line.
                            if (bCurrentCommandComplete == true ||
                                pCLevel.InTrailer == false ||
                                m_bAdvanceDialogue == true)
                            {
                                // Clears the flags so that this line's pre-commands run again if
                                // the line is reached again.
                                foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PreCommandList)
                                {
                                    pCCommand.SetComplete(false);
                                }

                                if (pCLevel.InTrailer == true)
                                {
                                    if (m_bAdvanceDialogue == false)
                                    {
                                        // Setting Length to 0 empties the builder while keeping
                                        // its buffer.
                                        m_sbParsedLine.Length = 0;
                                        // Wraps the line's text to 930 pixels with the 24 point
                                        // font, which keeps it inside the dialog box drawn at x
                                        // 163.
                                        m_sbParsedLine.Append(
                                            CFormatText.AddLineBreaks(m_pMoire24SpriteFont,
                                                m_pCConversation.GetCurrentLine().Text, 930));

                                        m_pStageStateEnum = StageStateEnum.DisplayingLine;
                                    }
                                    else
                                    {
                                        // The flag is used once and then cleared. The line's text
                                        // is not shown, and the dialogue goes straight to the next
                                        // step.
                                        m_bAdvanceDialogue = false;
                                        m_pStageStateEnum = StageStateEnum.AdvancingDialogue;
                                    }
                                }
                                else
                                {
                                    m_pStageStateEnum = StageStateEnum.LeavingStage;
                                }
                            }
                        }
                        else
                        {
                            // With no conversation to play, the player gets the cursor.
                            m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                        }
                        #endregion
                        break;

                    case StageStateEnum.DisplayingLine:
                        #region Displays the Line
                        // This state lasts one update, so the voice-over is started once per line.
                        // The volume is stored as a percentage: 75 becomes 0.75.
                        if (m_pCConversation.GetCurrentLine().VoiceOverFileName != string.Empty)
                        {
                            CAudioRenderer.PlayVoiceOver(m_pCConversation.GetCurrentLine().VoiceOverFileName,
                                m_pCConversation.GetCurrentLine().VoiceOverVolume * 0.01f);
                        }

                        // Update has no case for WaitingForAnswerInput, so the line stays on
                        // screen until HandleInput receives Select.
                        m_pStageStateEnum = StageStateEnum.WaitingForAnswerInput;
                        #endregion
                        break;

                    case StageStateEnum.ExecutingResponseCommands:
                        #region Executes the Scripting Commands from the Conversation
                        if (m_pCConversation.GetCurrentLine().AnswerList != null &&
                            m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                        {
                            // Runs the chosen answer's commands one at a time. Unlike the pre-line
                            // case, this passes the current command together with its list.
                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                            {
                                if (pCCommand.IsComplete() == false)
                                {
                                    bCurrentCommandComplete = false;
                                    m_pCScriptActions.Update(pGameTime, pCCommand,
                                        m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList, this);
                                    break;
                                }
                            }

                            // Leaving the trailer ends the answer's commands early and sends the
                            // state machine to LeavingStage.
                            if (bCurrentCommandComplete == true ||
                                pCLevel.InTrailer == false)
                            {
                                foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                                {
                                    pCCommand.SetComplete(false);
                                }

                                if (pCLevel.InTrailer == true)
                                {
                                    m_pStageStateEnum = StageStateEnum.ExecutingPostLineCommands;
                                }
                                else
                                {
                                    m_pStageStateEnum = StageStateEnum.LeavingStage;
                                }
                            }
                        }
                        else
                        {
                            // A line without answers has no response commands, so it goes straight
                            // to the post-line commands.
                            m_pStageStateEnum = StageStateEnum.ExecutingPostLineCommands;
                        }
                        #endregion
                        break;

                    case StageStateEnum.ExecutingPostLineCommands:
                        #region Executes the Scripting Commands from the Conversation
                        // Post-line commands follow the same one-at-a-time pattern: the first
                        // incomplete command is advanced on each update.
                        foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PostCommandList)
                        {
                            if (pCCommand.IsComplete() == false)
                            {
                                bCurrentCommandComplete = false;
                                m_pCScriptActions.Update(pGameTime, pCCommand,
                                    m_pCConversation.GetCurrentLine().PostCommandList, this);
                                break;
                            }
                        }

                        if (bCurrentCommandComplete == true ||
                            pCLevel.InTrailer == false)
                        {
                            // Flags are cleared so that the line's post-commands can run again
                            // later.
                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PostCommandList)
                            {
                                pCCommand.SetComplete(false);
                            }

                            if (pCLevel.InTrailer == true)
                            {
                                m_pStageStateEnum = StageStateEnum.AdvancingDialogue;
                            }
                            else
                            {
                                m_pStageStateEnum = StageStateEnum.LeavingStage;
                            }
                        }
                        #endregion
                        break;

                    case StageStateEnum.AdvancingDialogue:
                        #region Processes Advancing the Dialog
                        m_tsCommandDelay += pGameTime.ElapsedGameTime;
                        // Waits more than 300 ms before each step; at about 16.7 ms per update
                        // that is roughly 18 updates.
                        if (m_tsCommandDelay > TimeSpan.FromMilliseconds(300))
                        {
                            m_tsCommandDelay = TimeSpan.Zero;
                            // Moves within the conversation when the line names a next line, or
                            // when a command has switched on its override with a positive line
                            // OID. NextLine chooses which line comes next.
                            if (m_pCConversation.GetCurrentLine().NextLineOID > 0 /* Next Line */ ||
                                (m_pCConversation.GetCurrentLine().CommandOverrideNextLineOID > 0 &&
                                m_pCConversation.GetCurrentLine().CommandOverride))
                            {
                                m_pCConversation.NextLine();
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                            else if (m_pCConversation.GetCurrentLine().NextConversationOID > 0) /* Next Conversation */
                            {
                                // The OID is read before Reset, because Reset is called on the
                                // conversation whose current line holds it.
                                int iConversationOID = m_pCConversation.GetCurrentLine().NextConversationOID;
                                m_pCConversation.Reset();
                                // The conversation that follows is fetched from the level by its
                                // OID, and its pre-line commands start on the next update.
                                m_pCConversation = pCLevel.GetConversation(iConversationOID);
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                            else
                            {
                                // At the end of a conversation the branches are tried in this
                                // order. Auto-exit starts the exit commands. A used item is
                                // dropped. Leaving allowed returns to the cursor. Otherwise the
                                // actor's conversation list is offered again, but only for a
                                // person who has entries.
                                if (m_pCConversation.AutoExitEnabled == true)
                                {
                                    m_pStageStateEnum = StageStateEnum.InitializingOnExitCommands;
                                }
                                else if (pCLevel.SelectedItem != null)
                                {
                                    pCLevel.SelectedItem = null;
                                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                }
                                else if (m_pCConversation.LeaveConversationEnabled == true)
                                {
                                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                }
                                else
                                {
                                    m_pCConversationList = pCLevel.FindConversationList(
                                        m_pCConversation.Actor, false /* Uses Actor. */);

                                    if (m_pCConversationList != null && m_pCConversationList.Count > 0 &&
                                        m_pCConversation.Actor != null && m_pCConversation.Actor.IsPerson == true)
                                    {
                                        m_iSelectedConversation = 1;
                                        m_pStageStateEnum = StageStateEnum.SelectConversation;
                                    }
                                    else
                                    {
                                        m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                    }
                                }

                                // Runs after every end branch, because those branches read the
                                // conversation before it is dropped.
                                m_pCConversation.Reset();
                                m_pCConversation = null;
                            }

                            // The answer index goes back to 1 after each step, so the next answer
                            // list starts on its first entry.
                            m_iAnswer = 1;
                        }
                        break;
                        #endregion

                    case StageStateEnum.WaitingForMouseInput:
                        #region Waits For Input
                        // Hovering only changes the cursor's colour; clicks are handled in
                        // HandleInput.
                        if (m_pCStage.OnHover(m_vecMousePosition) == true)
                        {
                            m_pMouseColor = Color.Black;
                        }
                        else
                        {
                            m_pMouseColor = Color.White;
                        }
                        break;
                        #endregion

                    case StageStateEnum.WaitingForInventoryScreen:
                        #region Waits For Inventory Screen To Close
                        // Waits until the level's IsInventoryOpen flag is cleared. Picking an item
                        // leads to use mode, and closing without one returns to normal cursor
                        // mode.
                        if (pCLevel.IsInventoryOpen == false)
                        {
                            if (pCLevel.SelectedItem != null)
                            {
                                m_pStageStateEnum = StageStateEnum.WaitingForUseMouseInput;
                            }
                            else
                            {
                                m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                            }
                        }
                        break;
                        #endregion

                    case StageStateEnum.WaitingForUseMouseInput:
                        #region Change Color for Selected Item Hover
                        // Worked out every update: the cursor turns green only over an actor that
                        // has a use conversation with the selected item's actor, and is white
                        // otherwise.
                        CActor pCFoundActor = m_pCStage.OnClick(m_vecMousePosition);
                        m_pMouseColor = Color.White;
                        if (pCFoundActor != null)
                        {
                            CConversation pCConversation = pCLevel.FindUseConversation(pCFoundActor, pCLevel.SelectedItem.Actor,
                                false /* Uses Actor. */);
                            if (pCConversation != null)
                            {
                                m_pMouseColor = Color.Green;
                            }
                        }
                        break;
                        #endregion

                    case StageStateEnum.InitializingOnExitCommands:
                        #region Send the Player to the Map
                        // The stage is captured together with its exit commands, so the exit
                        // completes even if the commands replace m_pCStage.
                        m_pCOnExitCommandList = m_pCStage.ScriptCommandList;
                        m_pCExitFromStage = m_pCStage;
                        m_pStageStateEnum = StageStateEnum.ExecutingOnExitCommands;
                        break;
                        #endregion

                    case StageStateEnum.ExecutingOnExitCommands:
                        #region Executes the Scripting Commands For Exit
                        // The flag is set to true again here so that this case's result depends
                        // only on the exit commands.
                        bCurrentCommandComplete = true;
                        foreach (CCommand pCCommand in m_pCOnExitCommandList)
                        {
                            if (pCCommand.IsComplete() == false)
                            {
                                bCurrentCommandComplete = false;
                                m_pCScriptActions.Update(pGameTime, pCCommand, m_pCOnExitCommandList, this);
                                break;
                            }
                        }

                        // The exit ends once all commands are done or once a command has already
                        // taken the level out of the trailer.
                        if (bCurrentCommandComplete == true ||
                            pCLevel.InTrailer == false)
                        {
                            foreach (CCommand pCCommand in m_pCOnExitCommandList)
                            {
                                pCCommand.SetComplete(false);
                            }

                            m_pStageStateEnum = StageStateEnum.LeavingStage;
                        }
                        break;
                        #endregion

                    case StageStateEnum.LeavingStage:
                        #region Exits this Stage
                        // ExitToMap clears the trailer flag and closes the screen. Otherwise the
                        // state goes back to ExecutingPreLineCommands, which plays
                        // m_pCConversation if it is set and otherwise returns to cursor mode.
                        if (m_pCExitFromStage.ExitToMap == true)
                        {
                            pCLevel.InTrailer = false;
                            ExitScreen();
                        }
                        else
                        {
                            m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                        }
                        break;
                        #endregion
                    default:
                        break;
                }

                #region Adds the Particles
                float fElapsedTime = (float)pGameTime.ElapsedGameTime.TotalSeconds;
                // Particles are added only while the level's EnableExplosion flag is on, in the
                // effect chosen by m_pCurrentState.
                if (pCLevel.EnableExplosion)
                {
                    switch (m_pCurrentState)
                    {
                        case State.Explosions:
                            // A one-shot burst: clearing the flag stops a second burst on the next
                            // update.
                            CViewLocator.GetParticleRenderer().AddLargeExplosions();
                            pCLevel.EnableExplosion = false;
                            break;
                        case State.SmokePlume:
                            // Smoke is added on every update with that update's elapsed seconds,
                            // for as long as the flag stays set.
                            CViewLocator.GetParticleRenderer().AddSmokePlumeParticles(fElapsedTime);
                            break;
                        default:
                            break;
                    }
                }
                #endregion
                #endregion
            }
        }

        /// <summary>
        /// METHOD :: Draw
        /// 
        /// PARAM :: pGameTime - Provides a snapshot of timing values.
        /// 
        /// PURPOSE :: Draws the game screen.
        /// ------------------------------------------------------------------------*/
        public override void Draw(GameTime pGameTime)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // Centre of the viewport. The helpers and the cursor code set their own positions
            // before using this field.
            m_vecPosition.X = m_pViewport.Width * 0.5f;
            m_vecPosition.Y = m_pViewport.Height * 0.5f;

            #region Draw TrailStage
            // The stage is drawn first, faded with the screen's transition alpha; everything else
            // is layered on top of it.
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, Color.White * TransitionAlpha, m_pCStage, pGameTime);
            #endregion

            #region Draw Static
            // Static noise is drawn over the stage whenever the level's flag is on.
            if (pCLevel.IsStaticVisible)
            {
                CViewLocator.GetTrailerRenderer().DrawStatic(pSpriteBatch, Color.White * TransitionAlpha);
            }
            #endregion

            #region Draws the Conversations List
            // The list is drawn before DrawDialogText. DrawDialogText begins with the black lights
            // overlay, so the darkness covers the stage, the static, the list and the red light,
            // while the dialog box drawn after it stays readable.
            DrawConversationList(pGameTime);
            #endregion

            #region Draws a Flashing Light
            if (pCLevel.EnableWhiteLight)
            {
                // A red tint over the full screen; it is not faded by the transition alpha.
                pSpriteBatch.Draw(m_pGuiTexture, m_recScreen, m_recLightsOverlay, Color.Red);
            }
            #endregion

            #region Draws the Dialog text
            DrawDialogText(pGameTime);
            #endregion

            #region Draws the Message
            // The message is drawn after the lights overlay, so the darkness does not dim it.
            DrawMessage(pGameTime);
            #endregion

            #region Draws the Mouse
            // The cursor is drawn only in the two cursor states. The EXIT prompt appears only
            // while the exit is unlocked, matching the check in HandleInput.
            if (m_pStageStateEnum == StageStateEnum.WaitingForMouseInput)
            {
                pSpriteBatch.Draw(m_pGuiTexture, m_vecMousePosition, m_recMouse, m_pMouseColor * TransitionAlpha);
                if (m_pCStage.ExitLocked == false)
                {
                    m_vecPosition.X = 128;
                    // The button sits 128 pixels from the left and 72 pixels above the bottom of a
                    // 720 pixel screen; a 48 pixel button gives y = 600.
                    m_vecPosition.Y = 720 - (m_recButtonB.Height + 72);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);
                    m_vecPosition.X += m_recButtonB.Width + 5;
                    // Centres the label vertically on the button: with a 48 pixel button and a
                    // line spacing of 30, the text moves down 9 pixels.
                    m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                    m_vecOrigin.X = -1.0f;
                    m_vecOrigin.Y = -1.0f;
                    // Draws black text one pixel right and down, then white text on top of it, so
                    // the label keeps a shadow on any background.
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.Black,
                                            0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.White);
                }
            }
            else if (m_pStageStateEnum == StageStateEnum.WaitingForUseMouseInput)
            {
                pSpriteBatch.Draw(m_pGuiTexture, m_vecMousePosition, m_recMouse, m_pMouseColor * TransitionAlpha);
                CSpriteSheetFactory pCSpriteSheetFactory = CViewLocator.GetSpriteSheetFactory();
                // The selected item's icon comes from its own sprite sheet and is drawn next to
                // the cursor, offset 8 pixels right and 10 pixels down.
                Texture2D pTexture = pCSpriteSheetFactory.GetTexture(pCLevel.SelectedItem.Actor.Image.SpriteSheet);
                Rectangle recCurrentFrame = pCSpriteSheetFactory.GetTextureRectangle(
                    pCLevel.SelectedItem.Actor.Image.SpriteSheet, pCLevel.SelectedItem.Actor.Image.FileName);

                m_vecOrigin.X = 0;
                m_vecOrigin.Y = 0;
                m_vecPosition.X = m_vecMousePosition.X + 8.0f;
                m_vecPosition.Y = m_vecMousePosition.Y + 10.0f;
                // Scales the icon so that its longer side becomes 81 pixels: a 162 by 100 frame
                // gets 0.5 and is drawn at 81 by 50.
                float fEnlarge = 81.0f / 
                    MathHelper.Max(recCurrentFrame.Width, recCurrentFrame.Height);

                pSpriteBatch.Draw(pTexture, m_vecPosition, recCurrentFrame, Color.White * TransitionAlpha,
                                  0.0f, m_vecOrigin, fEnlarge, SpriteEffects.None, 0.0f);

                // The CANCEL prompt is always shown in use mode, because cancel always works
                // there.
                m_vecPosition.X = 128;
                m_vecPosition.Y = 720 - (m_recButtonB.Height + 72);
                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);
                m_vecPosition.X += m_recButtonB.Width + 5;
                m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                m_vecOrigin.X = -1.0f;
                m_vecOrigin.Y = -1.0f;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.Black,
                                        0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.White);
            }
            #endregion
        }

        /// <summary>
        /// METHOD :: DrawConversationList
        /// 
        /// PARAM :: pGameTime - Provides a snapshot of timing values.
        /// 
        /// PURPOSE :: Draws the conversation list.
        /// ------------------------------------------------------------------------*/
        private void DrawConversationList(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // Both the short selection state and the waiting state draw the list, so it appears
            // from the same frame the actor is clicked.
            if (m_pStageStateEnum == StageStateEnum.SelectConversation ||
                m_pStageStateEnum == StageStateEnum.WaitingForConversationInput)
            {
                // The box uses the same spot, (143, 484), as the dialog box, so the two look
                // alike.
                m_vecOverlayPosition.X = 143;
                m_vecOverlayPosition.Y = 484;
                pSpriteBatch.Draw(m_pGuiTexture, m_vecOverlayPosition, m_recAnswerOverlay, Color.White * TransitionAlpha);
                m_vecPosition.X = m_vecOverlayPosition.X + 20;
                m_vecPosition.Y = m_vecOverlayPosition.Y + 10;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "Ask about:", m_vecPosition, Color.White * TransitionAlpha);
                // The first entry sits 1.33 line spacings below the heading; with a line spacing
                // of 30 that is about 40 pixels.
                m_vecPosition.Y += m_pMoire24SpriteFont.LineSpacing * 1.33f;

                // Text starts half a radio button's width plus 20 pixels to the right of the
                // button's position.
                m_vecOffset.X = m_recFilledRadioButton.Width * 0.5f + 20;
                m_vecOffset.Y = 0;
                if (m_pCConversationList != null && m_pCConversationList.Count > 0)
                {
                    // The selected entry is matched by reference while the list is walked, and it
                    // gets the filled radio button.
                    CConversation pCSelectedConversation = 
                        m_pCConversationList[m_iSelectedConversation - 1];
                    foreach (CConversation pCConversation in m_pCConversationList)
                    {
                        m_vecOrigin.X = 0;
                        m_vecOrigin.Y = -3.0f;
                        if (pCSelectedConversation == pCConversation)
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recFilledRadioButton, Color.White * TransitionAlpha,
                                              0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pCConversation.Text, m_vecPosition + m_vecOffset,
                                                    Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recEmptyRadioButton, Color.White * TransitionAlpha,
                                              0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            // Entries that are not selected are drawn at half alpha.
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pCConversation.Text, m_vecPosition + m_vecOffset,
                                                            Color.White * TransitionAlpha * 0.5f, 0.0f, Vector2.Zero,
                                                            1.0f, SpriteEffects.None, 0.0f);
                        }

                        // Each entry moves down one line spacing.
                        m_vecPosition.Y += m_pMoire24SpriteFont.LineSpacing * 1.0f;
                    }
                }

                if (m_pStageStateEnum == StageStateEnum.WaitingForConversationInput)
                {
                    m_sbText.Length = 0;
                    m_sbText.Append("EXIT");
                    // Right-aligns the EXIT prompt 20 pixels inside the box. With the box at x 143
                    // and 1000 wide, text 60 wide and a 48 pixel button, x = 143 + 1000 - (20 + 60
                    // + 48 + 5) = 1010.
                    m_vecPosition.X = m_vecOverlayPosition.X + m_recAnswerOverlay.Width - (20 +
                        m_pMoire24SpriteFont.MeasureString(m_sbText).X + m_recButtonB.Width + 5);
                    // The button's bottom sits 10 pixels above the box's bottom edge.
                    m_vecPosition.Y = m_vecOverlayPosition.Y + m_recAnswerOverlay.Height - (10 + m_recButtonB.Height);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);
                    m_vecPosition.X += m_recButtonB.Width + 5;
                    m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                    m_vecOrigin.X = -1.0f;
                    m_vecOrigin.Y = -1.0f;
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.Black,
                                            0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.White);
                }
            }
        }

        /// <summary>
        /// METHOD :: DrawDialogText
        /// 
        /// PARAM :: pGameTime - Provides a snapshot of timing values.
        /// 
        /// PURPOSE :: Draws the dialog text.
        /// ------------------------------------------------------------------------*/
        private void DrawDialogText(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            // The overlay is drawn every frame in every state; at an alpha of 0 it is invisible.
            pSpriteBatch.Draw(m_pGuiTexture, m_recScreen, m_recLightsOverlay, Color.Black * m_fLightsAlphaOffset);

            // The dialog box shows only while a line is displayed or waiting for an answer.
            if (m_pStageStateEnum == StageStateEnum.DisplayingLine ||
                m_pStageStateEnum == StageStateEnum.WaitingForAnswerInput)
            {
                m_vecPosition.X = 143;
                m_vecPosition.Y = 484;
                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recAnswerOverlay, Color.White * TransitionAlpha);
                m_vecPosition.X += 20;
                m_vecPosition.Y += 10;
                // Draws the pre-wrapped text prepared when the pre-line commands finished.
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbParsedLine, m_vecPosition, Color.White * TransitionAlpha);
                m_vecPosition.Y += m_pMoire24SpriteFont.LineSpacing * 1.33f;

                m_vecOffset.X = m_recFilledRadioButton.Width * 0.5f + 20;
                m_vecOffset.Y = 0;
                if (m_pCConversation.GetCurrentLine().AnswerList != null &&
                    m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                {
                    // The chosen answer is matched by reference while the list is walked, giving
                    // it the filled button; the others are drawn at half alpha.
                    CAnswer pCAnswer = m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1];
                    foreach (CAnswer pCAnswerNext in m_pCConversation.GetCurrentLine().AnswerList)
                    {
                        m_vecOrigin.X = 0;
                        m_vecOrigin.Y = -3.0f;
                        if (pCAnswer == pCAnswerNext)
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recFilledRadioButton, Color.White * TransitionAlpha,
                                              0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pCAnswerNext.Text, m_vecPosition + m_vecOffset,
                                                    Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recEmptyRadioButton, Color.White * TransitionAlpha,
                                              0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pCAnswerNext.Text, m_vecPosition + m_vecOffset,
                                                    Color.White * TransitionAlpha * 0.5f, 0.0f, Vector2.Zero,
                                                    1.0f, SpriteEffects.None, 0.0f);
                        }

                        // Each answer moves down one line spacing.
                        m_vecPosition.Y += m_pMoire24SpriteFont.LineSpacing * 1.0f;
                    }
                }
            }
        }

        /// <summary>
        /// METHOD :: DrawMessage
        /// 
        /// PARAM :: pGameTime - Provides a snapshot of timing values.
        /// 
        /// PURPOSE :: Draws a message for the player.
        /// ------------------------------------------------------------------------*/
        private void DrawMessage(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color pTextColor = new Color(255, 255, 255) * TransitionAlpha;
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecViewportSize = new Vector2(pViewport.Width, pViewport.Height);
            Vector2 vec2Position = vecViewportSize / 2;

            // Only draws when the message flag is on; the text comes from m_sbMessage.
            if (m_bDisplayMessage)
            {
                // Centres the text horizontally: on a 1280 wide viewport with 400 pixel wide text,
                // x = 640 - 200 = 440.
                vec2Position.X = pViewport.Width * 0.5f -
                                 m_pMoireExtraBold36SpriteFont.MeasureString(m_sbMessage).X * 0.5f;
                // Centres one line vertically by moving up half the line spacing from the middle
                // of the screen.
                vec2Position.Y = pViewport.Height * 0.5f -
                                 m_pMoireExtraBold36SpriteFont.LineSpacing * 0.5f;
                // Concatenating with an empty string turns the builder's content into a string for
                // DrawString on every draw.
                pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, "" + m_sbMessage, vec2Position, pTextColor);
            }
        }
        #endregion
    }
}

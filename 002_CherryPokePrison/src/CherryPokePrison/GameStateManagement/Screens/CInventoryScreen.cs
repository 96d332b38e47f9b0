/*
 * Runs a pop-up inventory screen over the level's item list. The player moves a selection through
 * the list with the left thumbstick, presses A to use an item, presses Y to view it enlarged, or
 * presses X to mark items of one combine group until a result item replaces them. The field
 * m_pInventoryEnum holds the current mode. HandleInput changes the mode and the 1-based selection.
 * Update advances the stick delay and, in the building mode, swaps the marked items for the result
 * once the hammering sound has stopped. Draw renders the panel, an eight-slot strip, arrows,
 * button hints and the viewed item, using the level, textures and rectangles that LoadContent
 * stores, so LoadContent must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Views.Locator;
using VELRALIX.CherryPokePrison.Views.Factory;
using VELRALIX.CherryPokePrison.Views.Audio;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    /// <summary>
    /// Screen that shows the player's inventory.
    /// </summary>
    internal class CInventoryScreen : CGameScreen     
    {
        #region FIELDS

        /// <summary>
        /// Current mode. It picks the HandleInput branch, the highlight frame for the selected
        /// slot, and which button hints Draw shows.
        /// </summary>
        private InventoryEnum m_pInventoryEnum;

        /// <summary>
        /// Number of further items the player must still mark to finish a combine. X counts the
        /// group, subtracts one for the first marked item, then counts down to zero with each
        /// accepted X press.
        /// </summary>
        private int m_iItemsRequiredToCombine;
        /// <summary>
        /// Selected position in the item list, 1-based: every list access subtracts one. Stick
        /// input keeps it between 1 and the item count.
        /// </summary>
        private int m_iSelectedItem = 1;

        /// <summary>
        /// Time since the last thumbstick step. Update adds each frame's elapsed time, and a step
        /// happens only once 150 ms have built up, so a held stick moves one slot per 150 ms.
        /// </summary>
        private TimeSpan m_tsInputDelay = TimeSpan.Zero;

        /// <summary>
        /// Combine group of the first item marked with X, or null when that item's actor has no
        /// group. With null, no further item can be marked and the combine can only be cancelled.
        /// </summary>
        private int? m_iCombineGroup = null;
        /// <summary>
        /// Actor given to the item created when a combine completes. Only a group scan that finds
        /// an actor flagged as a combine result sets it, and nothing resets it between combines.
        /// </summary>
        private CActor m_pCCombineResultActor;
        
        /// <summary>
        /// Level cached in LoadContent. Draw reads it, and HandleInput reads it for its item-count
        /// checks.
        /// </summary>
        private Models.Containers.CLevel m_pCLevel;

        private Texture2D m_pGuiTexture;
        /// <summary>
        /// Viewport captured in LoadContent. It places the panel and centres the viewed item.
        /// </summary>
        private Viewport m_pViewport;
        
        private Rectangle m_recButtonA = Rectangle.Empty;
        private Rectangle m_recButtonB = Rectangle.Empty;
        private Rectangle m_recButtonX = Rectangle.Empty;
        private Rectangle m_recButtonY = Rectangle.Empty;
        /// <summary>
        /// Sprite-sheet regions in the menu texture. LoadContent fills them, and their sizes drive
        /// the layout in Draw.
        /// </summary>
        private Rectangle m_recInventoryPanelSource = Rectangle.Empty;
        private Rectangle m_recItemHighlightSource = Rectangle.Empty;
        private Rectangle m_recItemCombineSource = Rectangle.Empty;
        private Rectangle m_recArrowSource = Rectangle.Empty; 

        private Vector2 m_vecPanelPosition = Vector2.Zero;
        /// <summary>
        /// Scratch vectors that Draw overwrites before every sprite call, so they carry no meaning
        /// between frames.
        /// </summary>
        private Vector2 m_vecOrigin = Vector2.Zero;
        private Vector2 m_vecPosition = Vector2.Zero;

        private SpriteFont m_pMoire24SpriteFont;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Both transition times are zero, so the screen appears and disappears at once. The
        /// argument decides whether the screen manager treats the screen as a pop-up.
        /// </summary>
        public CInventoryScreen( bool bIsPopup ) 
        {     

            this.TransitionOnTime = TimeSpan.FromSeconds( 0.0 );
            this.TransitionOffTime = TimeSpan.FromSeconds( 0.0 );
            this.IsPopup = bIsPopup;

            //Set the text.
            SetMenuEntryText();

        }     
        
        #endregion

        #region METHODS
        
        /// <summary>
        /// Load graphics content required by the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Caches the level so that Draw does not query the model locator for every item.
            m_pCLevel = CModelLocator.GetLevel();
           
            // Every GUI element, including button icons, panel, highlight frames and arrow, comes
            // from the one menu sprite sheet. Each is looked up by its region name in the calls
            // below.
            m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Menu);

            m_recButtonA = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "xbox - Controller - Button A");  
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "xbox - Controller - Button B");  
            m_recButtonX = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "xbox - Controller - Button X");  
            m_recButtonY = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "xbox - Controller - Button Y");  
            m_recInventoryPanelSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "Panel-Inventory");  
            m_recItemHighlightSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "Button-Inventory.Item.Highlight");  
            m_recItemCombineSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "Button-Inventory.Item.Combine");
            m_recArrowSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Menu, "Arrow.Button-Normal");

            // Viewport dimensions taken here are used for every later placement, so a later change
            // of resolution is not picked up.
            m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;

            // The panel is drawn with its origin at top centre. This position is therefore the
            // panel's top-centre point: horizontally centred, with its bottom edge 68 px above the
            // viewport bottom.
            m_vecPanelPosition = new Vector2(m_pViewport.Width * 0.5f, m_pViewport.Height - (68f + m_recInventoryPanelSource.Height));

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.Moire24SpriteFont);  

            // Base loading runs after this screen's own setup.
            base.LoadContent();
        }

        /// <summary>
        /// Fills in the latest values for the menu text.
        /// </summary>
        void SetMenuEntryText()
        {

        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput( CInputState pCInputState )
        {    

            // The player index comes from the service locator, and all button and stick checks
            // below use it to read only that controller.
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            // Fetched again on each call. The writes below, such as closing the inventory and
            // changing the item list, go to this instance.
            CLevel pCLevel = CModelLocator.GetLevel();

            // Select mode. B or menu cancel closes the inventory, A uses the item, X starts a
            // combine, Y opens the viewer, and the stick moves the selection. The else-if chain
            // means only the first matching input is handled each frame.
            if( m_pInventoryEnum == InventoryEnum.SelectItem )
            {   
                
                if( pCInputState.IsMenuCancel( pPlayerIndex ) )
                {    
                    // Clears the level's open flag before leaving, so other code that reads it
                    // sees the inventory as closed.
                    pCLevel.IsInventoryOpen = false;
                    
                    this.OnCancel();            
                }
                else if( pCInputState.IsNewButtonPress( Buttons.A, pPlayerIndex ) )
                {   

                    // With an empty list there is no item at index 0, so A does nothing.
                    if( m_pCLevel.ItemList.Count > 0 )
                    {
                        // Hands the chosen item to the level as the item in use, then closes the
                        // screen.
                        pCLevel.SelectedItem = pCLevel.ItemList[ m_iSelectedItem - 1 ];

                        pCLevel.IsInventoryOpen = false;

                        this.ExitScreen();
                    }
                }
                else if( pCInputState.IsNewButtonPress( Buttons.X, pPlayerIndex ) )
                {   
                    if( m_pCLevel.ItemList.Count > 0 )
                    {
                        // Marks the selected item as the first combine part. Draw then shows it
                        // with a half-transparent combine frame.
                        pCLevel.ItemList[ m_iSelectedItem - 1 ].IsCombineSelected = true;

                        m_iCombineGroup = pCLevel.ItemList[ m_iSelectedItem - 1 ].Actor.CombineGroup;

                        // Scans every actor in every stage of every location for the same group.
                        // Actors that are not results count as required parts, and a result actor
                        // is remembered as the combine outcome. Example: a group with three part
                        // actors and one result actor gives a count of 3, which becomes 2 after
                        // the subtraction below, because the first part is already marked.
                        if( m_iCombineGroup.HasValue )
                        {
                            m_iItemsRequiredToCombine = 0;

                            foreach( CLocation pCLocation in pCLevel.LocationList )
                            {
                                foreach( CStage pCStage in pCLocation.StageList )
                                {
                                    foreach( CActor pCActor in pCStage.ActorList )
                                    {
                                        if( m_iCombineGroup == pCActor.CombineGroup ) 
                                        {
                                            if( !pCActor.IsCombineResult )
                                            {
                                                m_iItemsRequiredToCombine++;
                                            }
                                            else
                                            {
                                                m_pCCombineResultActor = pCActor;
                                            }
                                        }
                                    }
                                }
                            }
                            
                            m_iItemsRequiredToCombine--;
                        }

                        // Combine mode is entered even when the group is null. The player then can
                        // only cancel.
                        m_pInventoryEnum = InventoryEnum.CombineItems;

                    }
                }
                else if( pCInputState.IsNewButtonPress( Buttons.Y, pPlayerIndex ) )
                {   
                    if( m_pCLevel.ItemList.Count > 0 )
                    {
                        // Y enters view mode only for actors flagged as viewable in the inventory,
                        // and Draw shows the Y hint under the same rule.
                        if( CModelLocator.GetLevel().ItemList[ m_iSelectedItem - 1 ].Actor.IsViewableAsInventory )
                        {
                            m_pInventoryEnum = InventoryEnum.ViewItem;
                        }
                    }
                }
                else if( m_tsInputDelay >= TimeSpan.FromMilliseconds( 150 ) )
                {                    
                    // A stick deflection beyond 0.4 either way counts as one step. The delay timer
                    // is reset only when a step is taken, so small stick movements do not restart
                    // the 150 ms wait.
                    if( pCInputState.CurrentGamePadStates[ (int)pPlayerIndex ].ThumbSticks.Left.X > 0.4f )
                    { 
                        if( pCLevel.ItemList != null )
                        {
                            m_iSelectedItem += 1;

                            // Clamps at the last item. Pushing right on the last item leaves the
                            // selection unchanged.
                            if( m_iSelectedItem > pCLevel.ItemList.Count )
                            {
                                m_iSelectedItem = pCLevel.ItemList.Count;
                            }
                        }

                        m_tsInputDelay = TimeSpan.Zero;
                    }
                    else if( pCInputState.CurrentGamePadStates[ (int)pPlayerIndex ].ThumbSticks.Left.X < -0.4f )
                    {   
                        if( pCLevel.ItemList != null )
                        {
                            m_iSelectedItem -= 1;

                            // Clamps at the first item, keeping the 1-based index from reaching
                            // zero.
                            if( m_iSelectedItem < 1 )
                            {
                                m_iSelectedItem = 1;
                            }
                        }

                        m_tsInputDelay = TimeSpan.Zero;
                    }
                }
            }
            else if( m_pInventoryEnum == InventoryEnum.CombineItems )
            {
                // Cancelling a combine unmarks every item in the list, including the first one,
                // and returns to select mode. The required count is recalculated on the next X
                // press.
                if( pCInputState.IsMenuCancel( pPlayerIndex) )
                {   
                    //Turn off combine for all.
                    foreach( CItem pCItem in pCLevel.ItemList )
                    {
                        pCItem.IsCombineSelected = false;
                    }

                    m_pInventoryEnum = InventoryEnum.SelectItem;
                }
                else if( pCInputState.IsNewButtonPress( Buttons.X, pPlayerIndex ) )
                {   
                    // Accepts only an unmarked item of the stored group, so pressing X again on a
                    // marked item or on an item of another group has no effect.
                    if( ( m_iCombineGroup.HasValue ) && ( !pCLevel.ItemList[ m_iSelectedItem - 1 ].IsCombineSelected ) )
                    {
                        if( m_iCombineGroup == pCLevel.ItemList[ m_iSelectedItem - 1 ].Actor.CombineGroup )
                        {
                            pCLevel.ItemList[ m_iSelectedItem - 1 ].IsCombineSelected = true;
                            m_iItemsRequiredToCombine--;

                            // Once the last required part is marked, the hammering sound starts
                            // and the building mode waits in Update for it to finish.
                            if( m_iItemsRequiredToCombine == 0 )
                            {   
                                CAudioRenderer.PlaySound( "Hammering", false, 1f );      

                                m_pInventoryEnum = InventoryEnum.Buiding;
                            }
                        }
                    }
                }
                else if( m_tsInputDelay >= TimeSpan.FromMilliseconds( 150 ) )
                {                    
                    // Same stepping and clamping as in select mode, so the player can move to
                    // other items while marking parts.
                    if( pCInputState.CurrentGamePadStates[ (int)pPlayerIndex ].ThumbSticks.Left.X > 0.4f )
                    { 
                        if( pCLevel.ItemList != null )
                        {
                            m_iSelectedItem += 1;

                            if( m_iSelectedItem > pCLevel.ItemList.Count )
                            {
                                m_iSelectedItem = pCLevel.ItemList.Count;
                            }
                        }

                        m_tsInputDelay = TimeSpan.Zero;
                    }
                    else if( pCInputState.CurrentGamePadStates[ (int)pPlayerIndex ].ThumbSticks.Left.X < -0.4f )
                    {   
                        if( pCLevel.ItemList != null )
                        {
                            m_iSelectedItem -= 1;

                            if( m_iSelectedItem < 1 )
                            {
                                m_iSelectedItem = 1;
                            }
                        }

                        m_tsInputDelay = TimeSpan.Zero;
                    }
                }
            }      
            else if( m_pInventoryEnum == InventoryEnum.ViewItem )
            {
                // The viewer closes back to select mode with either A or B. No other input is read
                // in this mode.
                if( pCInputState.IsNewButtonPress( Buttons.A, pPlayerIndex ) )
                {
                    m_pInventoryEnum = InventoryEnum.SelectItem;
                }
                else if( pCInputState.IsNewButtonPress( Buttons.B, pPlayerIndex ) )
                {   
                    m_pInventoryEnum = InventoryEnum.SelectItem;
                }
            }
        }

        /// <summary>
        /// When the user cancels the menu, exits the screen.
        /// </summary>
        protected virtual void OnCancel()
        {   
            // Leaves the screen. Derived screens can override this, and the event-handler form
            // below also routes through it.
            this.ExitScreen();
        }

        /// <summary>
        /// Event handler that cancels the menu.
        /// </summary>
        protected void OnCancel( object sender, EventArgs e )
        {
            // Event-handler form that forwards to the virtual OnCancel, so any override also
            // applies when this is used as an event handler.
            OnCancel();
        }     

        /// <summary>
        /// Updates the pop up screen and performs some perliminary checks
        /// before drawing
        /// </summary>
        public override void Update( GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
        {

            CLevel pCLevel = CModelLocator.GetLevel();

            // Accumulates every frame, whether or not the screen has focus, so after any pause the
            // first stick push acts at once.
            m_tsInputDelay += pGameTime.ElapsedGameTime;

            if( m_pInventoryEnum == InventoryEnum.Buiding )
            {   
                // The item list stays as it is until the hammering sound has ended, so the player
                // sees the marked parts for the length of the sound.
                if( !CAudioRenderer.IsSoundPlaying( "Hammering" ) )
                {
                    //Remove the selected combine items.
                    for( int i = pCLevel.ItemList.Count - 1; i >= 0; i-- )
                    {
                        // Walks backward so that RemoveAt does not shift the indices still to be
                        // visited.
                        if( pCLevel.ItemList[ i ].IsCombineSelected )
                        {
                            pCLevel.ItemList.RemoveAt( i );
                        }
                    }
                    //Add the result and select it.
                    CItem pResult = new CItem();
                    // Builds a new item around the remembered result actor and appends it. The new
                    // item is last, so the selection moves to the end of the list.
                    pResult.Actor = m_pCCombineResultActor;

                    pCLevel.ItemList.Add( pResult );
                    m_iSelectedItem = pCLevel.ItemList.Count;


                    // Back in select mode the new item is highlighted and ready to use, view or
                    // combine again.
                    m_pInventoryEnum = InventoryEnum.SelectItem;
                }
            }

            base.Update( pGameTime, otherScreenHasFocus, coveredByOtherScreen );
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw( GameTime pGameTime )
        {   
            SpriteBatch pCSpriteBatch = this.ScreenManager.SpriteBatch;

            float fScale = 1f;

            float fIndex = 0f;

            int iItemsToShow = 0;

            CItem pCItem = null;

            CSpriteSheetFactory pCSpriteSheetFactory = CViewLocator.GetSpriteSheetFactory();

            Texture2D pCTexture = null;  
            
            m_vecOrigin.X = m_recInventoryPanelSource.Width * 0.5f;
            m_vecOrigin.Y = 0f;
            // Panel is drawn from its top-centre origin at the position worked out in LoadContent.
            // Its alpha follows the screen's transition alpha.
            pCSpriteBatch.Draw( m_pGuiTexture, m_vecPanelPosition, m_recInventoryPanelSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );

            // Works out which of the eight strip slots, 1 to 8, holds the selected item from how
            // far along the list it is. Example: 20 items with item 10 selected gives 10/20 = 0.5,
            // and (int)(0.5 * 7) + 1 = 4, so item 10 sits in slot 4.
            fIndex = (float)m_iSelectedItem / m_pCLevel.ItemList.Count;
            iItemsToShow = (int)( fIndex * 7 ) + 1;

            // First slot centre is 255 px in from the panel's left edge and 128 px below its top.
            // Each later slot is 110 px further right.
            m_vecPosition.X = m_vecPanelPosition.X - ( m_recInventoryPanelSource.Width * 0.5f ) + 255f;
            m_vecPosition.Y = m_vecPanelPosition.Y + 128f;
            
            // Draws at most eight items, starting so that the selected item lands in its slot and
            // clamped to the list bounds. Example: 20 items with item 10 selected draws items 7 to
            // 14. With item 20 selected, iItemsToShow is 8, so items 13 to 20 are drawn. With 3
            // items, the start clamps to 1 and the end to 4, so items 1 to 3 are drawn.
            for( int i = Math.Max( m_iSelectedItem - iItemsToShow + 1, 1 ); i < Math.Min( m_iSelectedItem - iItemsToShow + 1 + 8, m_pCLevel.ItemList.Count + 1 ); i++ )
            {   
                pCItem = m_pCLevel.ItemList[ i - 1 ];

                //Draw highlight.
                if(  pCItem.IsCombineSelected )
                {
                    // Items already marked for a combine get the combine frame at half alpha, so
                    // they stay visible while the selection moves elsewhere.
                    m_vecOrigin.X = m_recItemCombineSource.Width * 0.5f;
                    m_vecOrigin.Y = m_recItemCombineSource.Height * 0.5f;
                    pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recItemCombineSource, Color.White * 0.5f, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );
                }

                if( m_iSelectedItem == i )
                {           
                    // While combining or building, the selected slot gets the combine frame at
                    // full alpha instead of the normal highlight.
                    if( ( m_pInventoryEnum == InventoryEnum.CombineItems ) || ( m_pInventoryEnum == InventoryEnum.Buiding ) )
                    {   

                        m_vecOrigin.X = m_recItemCombineSource.Width * 0.5f;
                        m_vecOrigin.Y = m_recItemCombineSource.Height * 0.5f;
                        pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recItemCombineSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );
                    }
                    else
                    {
                        m_vecOrigin.X = m_recItemHighlightSource.Width * 0.5f;
                        m_vecOrigin.Y = m_recItemHighlightSource.Height * 0.5f;
                        pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recItemHighlightSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );
                    }
                }

                pCTexture = pCSpriteSheetFactory.GetTexture( pCItem.Actor.Image.SpriteSheet );

                Rectangle recSource = pCSpriteSheetFactory.GetTextureRectangle( pCItem.Actor.Image.SpriteSheet, pCItem.Actor.Image.FileName );
  
                m_vecOrigin.X = recSource.Width * 0.5f;
                m_vecOrigin.Y = recSource.Height * 0.5f;
                // Scales every item icon so that its longer side is 81 px. Example: a 162x81
                // region gets a scale of 0.5.
                fScale = 81f / MathHelper.Max( recSource.Width, recSource.Height );                

                pCSpriteBatch.Draw( pCTexture, m_vecPosition, recSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, fScale, SpriteEffects.None , 0f );

                m_vecPosition.X += 110f;
            }  
            
            // Arrows sit 470 px left and 468 px right of the panel centre. The left arrow is the
            // same sprite flipped horizontally.
            m_vecPosition.X = m_vecPanelPosition.X - 470f;
            m_vecPosition.Y = m_vecPanelPosition.Y + 133f;

            m_vecOrigin.X = m_recArrowSource.Width * 0.5f;
            m_vecOrigin.Y = m_recArrowSource.Height * 0.5f;
            // Arrows show whether the selection can move further left or right, not whether the
            // strip has hidden items.
            if( m_iSelectedItem > 1 )
            {
                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recArrowSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.FlipHorizontally , 0f );
            }
            if( m_iSelectedItem < CModelLocator.GetLevel().ItemList.Count )
            {
                m_vecPosition.X = m_vecPanelPosition.X + 468f;
                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recArrowSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );
            }

            // Button hints start 163 px in from the panel's left edge. Their top is inset from the
            // panel bottom by the B icon height plus 6 px, so all icons share one baseline row.
            m_vecPosition.X = m_vecPanelPosition.X - (m_recInventoryPanelSource.Width / 2f) + 137f + 26f;
            m_vecPosition.Y = m_vecPanelPosition.Y + m_recInventoryPanelSource.Height - ( m_recButtonB.Height + 6 );           

            if( ( m_pCLevel.ItemList.Count > 0 ) && ( m_pInventoryEnum == InventoryEnum.SelectItem ) )
            {
                // Each hint draws its icon at its top-left corner, then moves right by the icon
                // width plus 5 px for the label.
                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recButtonA, Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None , 0f );

                m_vecPosition.X += m_recButtonA.Width + 5;
                // Drops the label by half the gap between icon height and font line spacing, so
                // the text is vertically centred on the icon. The same amount is taken back after
                // the label.
                m_vecPosition.Y += ( m_recButtonA.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;

                // Origin (-1,-1) moves the black copy one pixel right and down, making a drop
                // shadow under the white label drawn next.
                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "USE", m_vecPosition, Color.Black * TransitionAlpha, 0f, new Vector2(-1f,-1f), 1f, SpriteEffects.None , 0f ); 
                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "USE", m_vecPosition, Color.White * TransitionAlpha );

                // Moves the cursor past the label plus a 20 px gap, so the next hint follows on
                // the same row whichever hints were skipped.
                m_vecPosition.X += m_pMoire24SpriteFont.MeasureString( "USE" ).X + 20;
                m_vecPosition.Y -= ( m_recButtonA.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;      
            }
            // Combining needs at least two items, so the X hint is shown only from two items
            // upward. It is shown in both select and combine mode.
            if( m_pCLevel.ItemList.Count > 1 )
            {
                if( ( m_pInventoryEnum == InventoryEnum.SelectItem ) ||
                    ( m_pInventoryEnum == InventoryEnum.CombineItems ) )
                {
                    pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recButtonX, Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None , 0f );

                    m_vecPosition.X += m_recButtonX.Width + 5;
                    m_vecPosition.Y += ( m_recButtonX.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;

                    pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "COMBINE", m_vecPosition, Color.Black * TransitionAlpha, 0f, new Vector2(-1f,-1f), 1f, SpriteEffects.None , 0f ); 
                    pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "COMBINE", m_vecPosition, Color.White * TransitionAlpha );

                    m_vecPosition.X += m_pMoire24SpriteFont.MeasureString( "COMBINE" ).X + 20;
                    m_vecPosition.Y -= ( m_recButtonX.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;   
                }
            }
            // VIEW follows the same rules HandleInput uses for Y: there are items, the selected
            // actor is viewable, and the mode is select.
            if( ( m_pCLevel.ItemList.Count > 0 ) && ( CModelLocator.GetLevel().ItemList[ m_iSelectedItem - 1 ].Actor.IsViewableAsInventory ) && ( m_pInventoryEnum == InventoryEnum.SelectItem ) )
            {   
                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recButtonY, Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None , 0f );

                m_vecPosition.X += m_recButtonY.Width + 5;
                m_vecPosition.Y += ( m_recButtonY.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;

                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "VIEW", m_vecPosition, Color.Black * TransitionAlpha, 0f, new Vector2(-1f,-1f), 1f, SpriteEffects.None , 0f ); 
                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "VIEW", m_vecPosition, Color.White * TransitionAlpha );

                m_vecPosition.X += m_pMoire24SpriteFont.MeasureString( "VIEW" ).X + 20;
                m_vecPosition.Y -= ( m_recButtonY.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;
            }
            // The last hint is BACK in select mode or CANCEL in combine mode. Building and view
            // modes show no hints on this row.
            if( m_pInventoryEnum == InventoryEnum.SelectItem )
            {

                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None , 0f );

                m_vecPosition.X += m_recButtonB.Width + 5;
                m_vecPosition.Y += ( m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;

                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "BACK", m_vecPosition, Color.Black * TransitionAlpha, 0f, new Vector2(-1f,-1f), 1f, SpriteEffects.None , 0f ); 
                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "BACK", m_vecPosition, Color.White * TransitionAlpha );
            }    
            else if( m_pInventoryEnum == InventoryEnum.CombineItems )
            {
                pCSpriteBatch.Draw( m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None , 0f );

                m_vecPosition.X += m_recButtonB.Width + 5;
                m_vecPosition.Y += ( m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing ) * 0.5f;

                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.Black * TransitionAlpha, 0f, new Vector2(-1f,-1f), 1f, SpriteEffects.None , 0f ); 
                pCSpriteBatch.DrawString( m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.White * TransitionAlpha );
            } 

            //Show the item.
            if( ( m_pCLevel.ItemList.Count > 0 ) && ( CModelLocator.GetLevel().ItemList[ m_iSelectedItem - 1 ].Actor.IsViewableAsInventory ) && ( m_pInventoryEnum == InventoryEnum.ViewItem ) )
            {   
                CItem pCViewItem = m_pCLevel.ItemList[ m_iSelectedItem - 1 ];

                Rectangle recSource;

                // The viewer uses the actor's separate inventory image when it has one, and falls
                // back to its normal image otherwise.
                if( pCViewItem.Actor.InventoryImage == null )
                {
                    pCTexture = pCSpriteSheetFactory.GetTexture( pCViewItem.Actor.Image.SpriteSheet );

                    recSource = pCSpriteSheetFactory.GetTextureRectangle( pCViewItem.Actor.Image.SpriteSheet, pCViewItem.Actor.Image.FileName );  
                }
                else
                {
                    pCTexture = pCSpriteSheetFactory.GetTexture( pCViewItem.Actor.InventoryImage.SpriteSheet );

                    recSource = pCSpriteSheetFactory.GetTextureRectangle( pCViewItem.Actor.InventoryImage.SpriteSheet, pCViewItem.Actor.InventoryImage.FileName );  
                }      
                
                // The viewed item is drawn at full size, centred on the viewport rather than on
                // the panel.
                m_vecPosition.X = m_pViewport.Width * 0.5f;
                m_vecPosition.Y = m_pViewport.Height * 0.5f;
  
                m_vecOrigin.X = recSource.Width * 0.5f;
                m_vecOrigin.Y = recSource.Height * 0.5f;

                pCSpriteBatch.Draw( pCTexture, m_vecPosition, recSource, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None , 0f );
            }
        
        }

        #endregion
    }
}

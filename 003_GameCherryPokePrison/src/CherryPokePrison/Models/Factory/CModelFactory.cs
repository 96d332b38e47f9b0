/*
 * Builds the game's in-memory level model from XML content and turns that model back into XML
 * objects. LoadLevel reads a CLevelXml through an XNA ContentManager, registers a new CLevel with
 * CModelLocator, then fills it in a fixed order: images, locations with their stages and actors,
 * connections, the player, level script commands, conversations and finally items. Each later step
 * resolves OIDs against objects built in an earlier step. The private Translate(CLevel) walks the
 * same hierarchy the other way and undoes the location position offset that LoadLevel applies. The
 * instance is a lazily created singleton, while the create and translate helpers are static.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System.Text;

using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Scripts;

using VELRALIX.CherryPokePrison.Xml;
using VELRALIX.CherryPokePrison.Enumerations;

namespace VELRALIX.CherryPokePrison.Models.Factory
{
    public class CModelFactory
    {
        /// <summary>
        /// Creates the single instance on the first call and returns that same object on every
        /// later call; the constructor is private, so this is the only way to get one.
        /// </summary>
        public static CModelFactory GetInstance()
        {
            if(m_pCModelFactory == null)
            {
                m_pCModelFactory = new CModelFactory();
            }

            return m_pCModelFactory;
        }

		/// <summary>
		/// OID of the location the player is placed at when a level loads. It must match a location
		/// OID in the level XML, because LoadLevel looks it up with FindLocationByOID after all
		/// locations exist.
		/// </summary>
		private Int32	m_iInitialLocationOID = 20;

		private static CModelFactory		m_pCModelFactory = null;
		/// <summary>
		/// Shared buffer for the level file name, with initial capacity 1 and maximum capacity 50.
		/// StringBuilder throws ArgumentOutOfRangeException when Append would grow past
		/// MaxCapacity, so a file name longer than 50 characters fails in LoadLevel.
		/// </summary>
		private static StringBuilder		m_sbText = new StringBuilder(1, 50);

		//*********************************************************************
		private CModelFactory()
		{
		}

		#region static methods

		/// <summary>
		/// Copies the three command fields from XML and then calls Initialize, so every command
		/// built through this helper gets that setup step.
		/// </summary>
		public static CCommand CreateCommand(CCommandXml pCCommandXml)
		{
			CCommand pCCommand = new CCommand();
			pCCommand.Action	= pCCommandXml.Action;
			pCCommand.Param1	= pCCommandXml.Param1;
			pCCommand.Param2	= pCCommandXml.Param2;
			pCCommand.Initialize();
			return pCCommand;
		}

		/// <summary>
		/// Finds the actor whose OID matches the item's ActorOID by scanning every actor of every
		/// stage of every location, so the level's locations and actors must already be loaded.
		/// </summary>
		public static CItem CreateItem(CLevel pCLevel, CItemXml pCItemXml)
		{
			CItem pCItem = new CItem();

			foreach(CLocation pCLocation in pCLevel.LocationList)
			{
				foreach(CStage pCStage in pCLocation.StageList)
				{
					// The break below leaves only this innermost loop; the scan goes on through
					// the remaining stages and locations, so if two actors share the OID the last
					// one found is kept.
					foreach(CActor pCActor in pCStage.ActorList)
					{
						if(pCActor.OID == pCItemXml.ActorOID)
						{
							pCItem.Actor = pCActor;
							break;
						}
					}
				}
			}

			// An item must point at an actor; an unmatched ActorOID aborts loading with an
			// exception instead of adding an item with no actor.
			if(pCItem.Actor == null)
			{
				throw new Exception("Error: Unable to find Actor OID");
			}

			return pCItem;
		}

		//*********************************************************************
		public static CCommandXml Translate(CCommand pCCommand)
		{
			// Reverse of CreateCommand: copies Action, Param1 and Param2 into a new XML object
			// without calling Initialize.
			CCommandXml pCCommandXml	= new CCommandXml();
			pCCommandXml.Action			= pCCommand.Action;
			pCCommandXml.Param1			= pCCommand.Param1;
			pCCommandXml.Param2			= pCCommand.Param2;
			return pCCommandXml;
		}

		public static CItemXml Translate(CItem pCItem)
		{
			CItemXml pCItemXml	= new CItemXml();
			// Stores only the actor's OID; the item's Actor must be set, as CreateItem guarantees
			// for items it builds.
			pCItemXml.ActorOID = pCItem.Actor.OID;
			return pCItemXml;
		}

		//*********************************************************************
		private static CLevelXml Translate(CLevel pCLevel)
		{
			// Reused for each location's shifted position; Vector2 is a struct, so assigning it to
			// Position copies the value and later changes do not affect earlier locations.
			Vector2 vecPosition = new Vector2();
			CLevelXml pCLevelXml = new CLevelXml();
			pCLevelXml.m_pCLocationXmlList		= new List<CLocationXml>();
			pCLevelXml.m_pCConnectionXmlList	= new List<CConnectionXml>();

			foreach(CImage pCImage in pCLevel.ImageList)
			{									// Images
				// The image list and the lists below are created only when there is at least one
				// element to add, so an empty source list leaves the XML list null; LoadLevel
				// checks those lists for null before reading them.
				if(pCLevelXml.m_pCImageXmlList == null)
				{
					pCLevelXml.m_pCImageXmlList	= new List<CImageXml>();
				}

				CImageXml pCImageXml	= new CImageXml();
				pCImageXml.OID			= pCImage.OID;
				pCImageXml.Name			= pCImage.Name;
				pCImageXml.SpriteSheet	= pCImage.SpriteSheet;
				pCImageXml.FileName		= pCImage.FileName;
				pCLevelXml.m_pCImageXmlList.Add(pCImageXml);

				foreach(CCircle pCCircle in pCImage.CircleList)
				{
					if(pCImageXml.CircleXmlList == null)
					{
						pCImageXml.CircleXmlList	= new List<CCircleXml>();
					}

					CCircleXml pCCircleXml	= new CCircleXml();
					pCCircleXml.m_vecPosition	= pCCircle.Position;
					pCCircleXml.m_iRadius		= pCCircle.GetRadius();
					pCImageXml.CircleXmlList.Add(pCCircleXml);
				}
			}
									// Locations
			foreach(CLocation pCLocation in pCLevel.LocationList)
			{
				CLocationXml pCLocationXml	= new CLocationXml();
				pCLocationXml.OID			= pCLocation.OID;
				pCLocationXml.Name			= pCLocation.Name;
				// Undoes the offset LoadLevel subtracts. Example: a location at model position
				// (60, -40) is written as (700, 320), and loading that XML gives (60, -40) again.
				vecPosition.X = pCLocation.Position.X + 640;
				vecPosition.Y = pCLocation.Position.Y + 360;
				pCLocationXml.Position		= vecPosition;
				pCLocationXml.Locked		= pCLocation.Locked;

				// Locations without a stage list are written with a null StageXmlList, which
				// LoadLevel skips.
				if(pCLocation.StageList != null)
				{
					foreach(CStage pCStage in pCLocation.StageList)
					{	// Stages
						if(pCLocationXml.StageXmlList == null)
						{
							pCLocationXml.StageXmlList	= new List<CStageXml>();
						}

						CStageXml pCStageXml		= new CStageXml();
						pCStageXml.OID				= pCStage.OID;
						pCStageXml.Name				= pCStage.Name;
						pCStageXml.StageType		= pCStage.StageType;
						pCStageXml.MusicName		= pCStage.MusicName;
						pCStageXml.MusicVolume		= pCStage.MusicVolume;
						pCStageXml.ExitToMap		= pCStage.ExitToMap;
						pCStageXml.ExitLocked		= pCStage.ExitLocked;
						pCStageXml.m_bPlayEntrySound = pCStage.PlayEntrySound;

						foreach(CActor pCActor in pCStage.ActorList)
						{	// Actors
							if(pCStageXml.ActorXmlList == null)
							{
								pCStageXml.ActorXmlList	= new List<CActorXml>();
							}

							CActorXml pCActorXml				= new CActorXml();
							pCActorXml.OID						= pCActor.OID;
							pCActorXml.Name						= pCActor.Name;
							pCActorXml.Visible					= pCActor.Visible;
							pCActorXml.Enabled					= pCActor.Enabled;
							pCActorXml.Position					= pCActor.Position;
							pCActorXml.DrawOrder				= pCActor.DrawOrder;
							pCActorXml.Angle					= pCActor.Angle;
							pCActorXml.IsViewableAsInventory	= pCActor.IsViewableAsInventory;
							pCActorXml.IsPerson					= pCActor.IsPerson;
							pCActorXml.CombineGroup				= pCActor.CombineGroup;
							pCActorXml.IsCombineResult			= pCActor.IsCombineResult;
							pCActorXml.Scale					= pCActor.Scale;

							if(pCActor.Image != null)
							{
								pCActorXml.ImageOID	= pCActor.Image.OID;
							}
							else
							{
								pCActorXml.m_iImageOID = null;
							}

							if(pCActor.InventoryImage != null)
							{
								pCActorXml.InventoryImageOID	= pCActor.InventoryImage.OID;
							}
							else
							{
								pCActorXml.InventoryImageOID = null;
							}

							pCStageXml.ActorXmlList.Add(pCActorXml);
						}

						foreach(CCommand pCCommand in pCStage.ScriptCommandList)
						{	// Script commands
							if(pCStageXml.ScriptCommandList == null)
							{
								pCStageXml.ScriptCommandList	= new List<CCommandXml>();
							}

							CCommandXml pCCommandXml			= Translate(pCCommand);
							pCStageXml.ScriptCommandList.Add(pCCommandXml);
						}

						pCLocationXml.StageXmlList.Add(pCStageXml);
					}
				}

				// Connections are stored once per pair. A location pair with OIDs 3 and 7 lists
				// each other, but only the pass over location 3 writes (3, 7); LoadLevel then
				// links both directions again. A location listed as connected to itself is not
				// written.
				foreach(CLocation pCLocation2 in pCLocation.ConnectedLocationList)
				{	// Connections
					if(pCLocation.OID < pCLocation2.OID)
					{
						CConnectionXml pCConnectionXml	= new CConnectionXml();
						pCConnectionXml.OID1			= pCLocation.OID;
						pCConnectionXml.OID2			= pCLocation2.OID;
						pCLevelXml.m_pCConnectionXmlList.Add(pCConnectionXml);
					}
				}

				pCLevelXml.m_pCLocationXmlList.Add(pCLocationXml);
			}

			// Unlike the lists above, the level script command list is always created, so it is
			// present even when the level has no commands.
			pCLevelXml.m_pCScriptCommandXmlList		= new List<CCommandXml>();

			foreach(CCommand pCCommand in pCLevel.ScriptCommandList)
			{	// Script commands
				CCommandXml pCCommandXml				= Translate(pCCommand);
				pCLevelXml.m_pCScriptCommandXmlList.Add(pCCommandXml);
			}

			foreach(CConversation pCConversation in pCLevel.ConversationList)
			{	// Conversations
				CConversationXml pCConversationXml			= new CConversationXml();
				pCConversationXml.OID						= pCConversation.OID;
				pCConversationXml.Text						= pCConversation.Text;
				pCConversationXml.AutoStartEnabled			= pCConversation.AutoStartEnabled;
				pCConversationXml.OnClickEnabled			= pCConversation.OnClickEnabled;
				pCConversationXml.AutoExitEnabled			= pCConversation.AutoExitEnabled;
				pCConversationXml.UseItemEnabled			= pCConversation.UseItemEnabled;
				pCConversationXml.LeaveConversationEnabled	= pCConversation.LeaveConversationEnabled;
				// The lock count is copied as a number, so a conversation with a count above zero
				// stays locked after a save and reload.
				pCConversationXml.m_iLock					= pCConversation.m_iLock;
				pCConversationXml.StageType					= pCConversation.StageType;
				pCConversationXml.ExcludeWordCount			= pCConversation.ExcludeWordCount;

				// A missing actor or item actor is written as a null OID, which LoadLevel reads
				// back as no actor.
				if(pCConversation.Actor != null)
				{
					pCConversationXml.ActorOID			= pCConversation.Actor.OID;
				}
				else
				{
					pCConversationXml.ActorOID			= null;
				}

				if(pCConversation.ItemActor != null)
				{
					pCConversationXml.ItemActorOID		= pCConversation.ItemActor.OID;
				}
				else
				{
					pCConversationXml.ItemActorOID		= null;
				}

				foreach(CLine pCLine in pCConversation.LineList)
				{	// Lines
					CLineXml pCLineXml						= new CLineXml();
					pCLineXml.OID							= pCLine.OID;
					pCLineXml.Text							= pCLine.Text;
					pCLineXml.VoiceOverFileName				= pCLine.VoiceOverFileName;
					pCLineXml.VoiceOverVolume				= pCLine.VoiceOverVolume;
					pCLineXml.NextLineOID					= pCLine.NextLineOID;
					pCLineXml.NextConversationOID			= pCLine.NextConversationOID;
											
					foreach(CCommand pCCommand in pCLine.PreCommandList)
					{	// Commands
						if(pCLineXml.PreCommandXmlList == null)
						{
							pCLineXml.PreCommandXmlList		= new List<CCommandXml>();
						}

						CCommandXml pCCommandXml			= Translate(pCCommand);
						pCLineXml.PreCommandXmlList.Add(pCCommandXml);
					}
											
					foreach(CCommand pCCommand in pCLine.PostCommandList)
					{	// Commands
						if(pCLineXml.PostCommandXmlList == null)
						{
							pCLineXml.PostCommandXmlList	= new List<CCommandXml>();
						}

						CCommandXml pCCommandXml			= Translate(pCCommand);
						pCLineXml.PostCommandXmlList.Add(pCCommandXml);
					}

					if(pCLine.AnswerList != null)
					{
						foreach(CAnswer pCAnswer in pCLine.AnswerList)
						{	// Answers
							if(pCLineXml.AnswerXmlList == null)
							{
								pCLineXml.AnswerXmlList			= new List<CAnswerXml>();
							}

							CAnswerXml pCAnswerXml				= new CAnswerXml();
							pCAnswerXml.Text					= pCAnswer.Text;
							pCAnswerXml.NextLineOID				= pCAnswer.NextLineOID;
							pCAnswerXml.NextConversationOID		= pCAnswer.NextConversationOID;
												
							// Answer commands are copied field by field here instead of through
							// Translate; the result holds the same three fields.
							foreach(CCommand pCCommand in pCAnswer.CommandList)
							{	// Commands
								CCommandXml pCCommandXml		= new CCommandXml();
								pCCommandXml.Action				= pCCommand.Action;
								pCCommandXml.Param1				= pCCommand.Param1;
								pCCommandXml.Param2				= pCCommand.Param2;
								pCAnswerXml.CommandXmlList.Add(pCCommandXml);
							}
							pCLineXml.AnswerXmlList.Add(pCAnswerXml);
						}
					}

					pCConversationXml.LineXmlList.Add(pCLineXml);
				}

				pCLevelXml.m_pCConversationXmlList.Add(pCConversationXml);
			}

			foreach(CItem pCItem in pCLevel.ItemList)
			{	// Items
				// Items are saved as actor OIDs only; CreateItem rebuilds them by finding those
				// actors on load.
				CItemXml pCItemXml					= Translate(pCItem);
				pCLevelXml.m_pCItemXmlList.Add(pCItemXml);
			}

			return pCLevelXml;
		}

        #endregion // static methods.

        //*********************************************************************
		public void LoadLevel(Game pGame, String sFileName)
		{
			// Reused for each location's shifted position, the same way as in Translate(CLevel).
			Vector2 vecPosition = new Vector2();
            // A new ContentManager rooted at the Content folder is created on each call, using the
            // game's service container.
            ContentManager pContentManager = new ContentManager(pGame.Services, "Content");
            // Setting Length to zero clears the file name left from an earlier call before the new
            // name is appended.
            m_sbText.Length	= 0;
			m_sbText.Append(sFileName);

			CLevel pCLevel	= new CLevel();
			// The empty level is registered with CModelLocator before any content is loaded into
			// it.
			CModelLocator.Register(pCLevel);

			// The asset path is the file name under the Xml folder, relative to the Content root,
			// with no extension.
			CLevelXml pCLevelXml	= pContentManager.Load<CLevelXml>("Xml\\" + m_sbText.ToString());

			pCLevelXml.Initialize();

			// Images are built first so that actors created below can resolve their ImageOID and
			// InventoryImageOID against the level's image list.
			foreach(CImageXml pCImageXml in pCLevelXml.GetImageList())
			{									// Images
				CImage pCImage	= new CImage();
				pCImage.OID		= pCImageXml.OID;
				pCImage.Name	= pCImageXml.Name;
				pCImage.SpriteSheet	= pCImageXml.SpriteSheet;
				pCImage.FileName	= pCImageXml.FileName;
				
				if(pCImageXml.CircleXmlList != null)
				{
					foreach(CCircleXml pCCircleXml in pCImageXml.CircleXmlList)
					{	// Circles
						CCircle pCCircle	= new CCircle();
						pCCircle.Position	= pCCircleXml.GetPosition();
						pCCircle.Radius		= pCCircleXml.GetRadius();
						pCImage.CircleList.Add(pCCircle);
					}
				}

				pCLevel.ImageList.Add(pCImage);
			}

			// The location list is replaced with a new list, so only locations from this XML file
			// are in it.
			pCLevel.LocationList	= new List<CLocation>();

			foreach(CLocationXml pCLocationXml in pCLevelXml.GetLocationList())
			{			
				CLocation pCLocation	= new CLocation();
				pCLocation.OID			= pCLocationXml.OID;
				pCLocation.Name			= pCLocationXml.Name;
				// Shifts XML positions by (-640, -360). Example: an XML position of (700, 320)
				// becomes (60, -40) in the model; Translate adds the same amounts back.
				vecPosition.X = pCLocationXml.Position.X - 640;
				vecPosition.Y = pCLocationXml.Position.Y - 360;
				pCLocation.Position		= vecPosition;
				pCLocation.Locked		= pCLocationXml.Locked;

				if(pCLocationXml.StageXmlList != null)
				{
					foreach(CStageXml pCStageXml in pCLocationXml.StageXmlList)
					{	// Stages
						CStage pCStage				= new CStage();
						pCStage.OID					= pCStageXml.OID;
						pCStage.Name				= pCStageXml.Name;
						pCStage.StageType			= pCStageXml.StageType;
						pCStage.MusicName			= pCStageXml.MusicName;
						pCStage.MusicVolume			= pCStageXml.MusicVolume;
						pCStage.ExitToMap			= pCStageXml.ExitToMap;
						pCStage.ExitLocked			= pCStageXml.ExitLocked;
						pCStage.PlayEntrySound		= pCStageXml.m_bPlayEntrySound;
						
						if(pCStageXml.ActorXmlList != null)
						{	// Actors
							foreach(CActorXml pCActorXml in pCStageXml.ActorXmlList)
							{											
								CActor pCActor						= new CActor();
								pCActor.OID							= pCActorXml.OID;
								pCActor.Name						= pCActorXml.Name;
								pCActor.Visible						= pCActorXml.Visible;
								pCActor.Enabled						= pCActorXml.Enabled;
								pCActor.Position					= pCActorXml.Position;
								pCActor.DrawOrder					= pCActorXml.DrawOrder;
								pCActor.Angle						= pCActorXml.Angle;
								pCActor.IsViewableAsInventory		= pCActorXml.IsViewableAsInventory;
								pCActor.IsPerson					= pCActorXml.IsPerson;
								pCActor.CombineGroup				= pCActorXml.CombineGroup;
								pCActor.IsCombineResult				= pCActorXml.m_bIsCombineResult;
								pCActor.Scale						= pCActorXml.Scale;
								
								// Uses the first image with a matching OID. If no image matches,
								// Image is left as the new actor has it.
								if(pCActorXml.ImageOID != null)
								{															
									foreach(CImage pCImage in pCLevel.ImageList)
									{
										if(pCImage.OID == pCActorXml.ImageOID && pCActorXml.ImageOID != null)
										{
											pCActor.Image		= pCImage;
											break;
										}
									}
								}

								if(pCActorXml.InventoryImageOID != null)
								{															
									foreach(CImage pCImage in pCLevel.ImageList)
									{
										if(pCImage.OID == pCActorXml.InventoryImageOID && pCActorXml.InventoryImageOID != null)
										{
											pCActor.InventoryImage		= pCImage;
											break;
										}
									}
								}

								pCStage.ActorList.Add(pCActor);
							}
						}
						
						if(pCStageXml.ScriptCommandList != null)
						{	// Script commands
							foreach(CCommandXml pCCommandXml in pCStageXml.ScriptCommandList)
							{
								CCommand pCCommand			= CreateCommand(pCCommandXml);
								pCStage.ScriptCommandList.Add(pCCommand);
							}
						}

						pCLocation.StageList.Add(pCStage);
					}
				}

				pCLevel.LocationList.Add(pCLocation);
			}

			// Connections are resolved after every location exists. Each pair is added in both
			// directions, so the XML needs only one entry per pair.
			foreach(CConnectionXml pCConnectionXml in	pCLevelXml.GetConnectionList())
			{			// Connections
				CLocation pCLocation1	= pCLevel.FindLocationByOID(pCConnectionXml.OID1);
				CLocation pCLocation2	= pCLevel.FindLocationByOID(pCConnectionXml.OID2);
				pCLocation1.ConnectedLocationList.Add(pCLocation2);
				pCLocation2.ConnectedLocationList.Add(pCLocation1);
			}

            //Player
			{
                // The player and its hamster ball refer to each other; the ball gets the player in
                // its constructor and the player gets the ball through the property.
                CPlayer pCPlayer        = new CPlayer();
				CHamsterBall pCHamsterBall	= new CHamsterBall(pCPlayer);
				pCPlayer.HamsterBall		= pCHamsterBall;
				pCLevel.SetPlayer(pCPlayer);
				// The start location is looked up only after all locations have been added to the
				// level.
				pCLevel.GetPlayer().Location = pCLevel.FindLocationByOID(m_iInitialLocationOID);

				// The level script command list is replaced, then filled through CreateCommand so
				// each command is initialized.
				pCLevel.ScriptCommandList	= new List<CCommand>();

				foreach(CCommandXml pCCommandXml in	pCLevelXml.GetScriptCommandList())
				{	// Script commands	
                    CCommand pCCommand			= CreateCommand(pCCommandXml);
					pCLevel.ScriptCommandList.Add(pCCommand);
				}

				foreach(CConversationXml pCConversationXml in	pCLevelXml.GetConversationList())
				{			// Conversations
					CConversation pCConversation				= new CConversation();
					pCConversation.OID							= pCConversationXml.OID;
					pCConversation.Text							= pCConversationXml.Text;
					pCConversation.AutoStartEnabled				= pCConversationXml.AutoStartEnabled;
					pCConversation.OnClickEnabled				= pCConversationXml.OnClickEnabled;
					pCConversation.AutoExitEnabled				= pCConversationXml.AutoExitEnabled;
					pCConversation.LeaveConversationEnabled		= pCConversationXml.LeaveConversationEnabled;
					pCConversation.UseItemEnabled				= pCConversationXml.UseItemEnabled;
					// The lock count is restored directly into the public field; a value above
					// zero makes IsLocked return true.
					pCConversation.m_iLock						= pCConversationXml.m_iLock;
					pCConversation.StageType					= pCConversationXml.StageType;
					pCConversation.ExcludeWordCount				= pCConversationXml.ExcludeWordCount;

					// Actor and ItemActor are cleared first, so a null OID or an OID with no
					// matching actor leaves the reference null.
					pCConversation.Actor						= null;
					if(pCConversationXml.ActorOID != null)
					{
						foreach(CLocation pCLocation in pCLevel.LocationList)
						{
							foreach(CStage pCStage in pCLocation.StageList)
							{
								foreach(CActor pCActor in pCStage.ActorList)
								{
									// As in CreateItem, the break leaves only the actor loop, so
									// with duplicate actor OIDs the last match across all stages
									// wins; the same holds for the item actor search below.
									if(pCActor.OID == pCConversationXml.ActorOID)
									{
										pCConversation.Actor = pCActor;
										break;
									}
								}
							}
						}
					}

					pCConversation.ItemActor					= null;
					if(pCConversationXml.ItemActorOID != null)
					{
						foreach(CLocation pCLocation in pCLevel.LocationList)
						{
							foreach(CStage pCStage in pCLocation.StageList)
							{
								foreach(CActor pCActor in pCStage.ActorList)
								{
									if(pCActor.OID == pCConversationXml.ItemActorOID)
									{
										pCConversation.ItemActor = pCActor;
										break;
									}
								}
							}
						}
					}

					// Lines are added in XML order. Initialize and Reset in CConversation treat
					// the first line in this list as the starting line.
					foreach(CLineXml pCLineXml in	pCConversationXml.LineXmlList)
					{	// Lines
						CLine pCLine							= new CLine();
						pCLine.OID								= pCLineXml.OID;
						pCLine.Text								= pCLineXml.Text;
						pCLine.VoiceOverFileName				= pCLineXml.VoiceOverFileName;
						pCLine.VoiceOverVolume					= pCLineXml.VoiceOverVolume;
						pCLine.NextLineOID						= pCLineXml.NextLineOID;
						pCLine.NextConversationOID				= pCLineXml.NextConversationOID;

						if(pCLineXml.PreCommandXmlList != null)
						{
							foreach(CCommandXml pCCommandXml in pCLineXml.PreCommandXmlList)
							{	// Commands
								CCommand pCCommand				= CreateCommand(pCCommandXml);
								pCLine.PreCommandList.Add(pCCommand);
							}
						}
					
						if(pCLineXml.PostCommandXmlList != null)
						{
							foreach(CCommandXml pCCommandXml in pCLineXml.PostCommandXmlList)
							{	// Commands
								CCommand pCCommand				= CreateCommand(pCCommandXml);
								pCLine.PostCommandList.Add(pCCommand);
							}
						}

						// AnswerList is created only when the XML has answers, so lines without
						// answers keep whatever AnswerList the new CLine has.
						if(pCLineXml.AnswerXmlList != null)
						{
							pCLine.AnswerList	= new List<CAnswer>();

							foreach(CAnswerXml pCAnswerXml in pCLineXml.AnswerXmlList)
							{	// Answers
								CAnswer pCAnswer				= new CAnswer();
								pCAnswer.Text					= pCAnswerXml.Text;
								pCAnswer.NextLineOID			= pCAnswerXml.NextLineOID;
								pCAnswer.NextConversationOID	= pCAnswerXml.NextConversationOID;

								// Answer commands are built field by field, without the Initialize
								// call that CreateCommand makes.
								foreach(CCommandXml pCCommandXml in pCAnswerXml.CommandXmlList)
								{	// Commands
									CCommand pCCommand			= new CCommand();
									pCCommand.Action			= pCCommandXml.Action;
									pCCommand.Param1			= pCCommandXml.Param1;
									pCCommand.Param2			= pCCommandXml.Param2;
									pCAnswer.CommandList.Add(pCCommand);
								}
								pCLine.AnswerList.Add(pCAnswer);
							}
						}
				
						pCConversation.LineList.Add(pCLine);
					}
				
					pCLevel.ConversationList.Add(pCConversation);
				}
				
				// Items are built last because CreateItem searches the actors of every location
				// and stage loaded above, and it throws if an item's actor is not found.
				foreach(CItemXml pCItemXml in	pCLevelXml.GetItemXmlList())
				{	// Items
					CItem pCItem	= CreateItem(pCLevel, pCItemXml);
					pCLevel.ItemList.Add(pCItem);
				}

				// Called only after every part of the level has been added.
				pCLevel.Initialize();
            }
		}

		public void UnregisterLevel()
		{
			// Hands removal of the current level to CModelLocator; this instance holds no level
			// state of its own.
			CModelLocator.UnregisterLevel();
		}
	}
}

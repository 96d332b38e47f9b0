/*
 * Checks the built content against what the game asks for. The saved level must load into linked
 * objects, and every sprite named in a literal GetTextureRectangle call or by a level image must
 * resolve. Every asset name found in the sources, the level XML and the stage enum must have a
 * built .xnb file. Names are mined with regular expressions over the joined text of the game's .cs
 * files, so only calls written with a literal string are checked.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using VELRALIX.CherryPokePrison.Enumerations;
using VELRALIX.CherryPokePrison.Models.Containers;
using VELRALIX.CherryPokePrison.Models.Entities;
using VELRALIX.CherryPokePrison.Models.Factory;
using VELRALIX.CherryPokePrison.Models.Locator;
using VELRALIX.CherryPokePrison.SpriteSheet.Runtime;
using VELRALIX.CherryPokePrison.Views.Factory;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture m_pGameFixture;

        public ContentTests(GameFixture pGameFixture)
        {
            m_pGameFixture = pGameFixture;
        }

        /// <summary>
        /// Finds the folder holding CherryPokePrison.sln and reads every .cs file below
        /// 002_CherryPokePrison/src into one string for the regular expressions; the order of files
        /// does not matter to them.
        /// </summary>
        private static string Sources()
        {
            return string.Concat(Directory.GetFiles(Path.Combine(GameFixture.Root, "002_CherryPokePrison", "src"), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        [Fact]
        public void TheLevelLoadsIntoItsLocationsConnectionsConversationsAndItems()
        {
            // The loaded level is read back through CModelLocator.GetLevel, not from LoadLevel
            // itself.
            CModelFactory.GetInstance().LoadLevel(m_pGameFixture.Game, "CPP-Editor-Save");
            CLevel pCLevel = CModelLocator.GetLevel();

            CLocation pCStart = pCLevel.FindLocationByOID(20);
            Assert.Same(pCStart, pCLevel.GetPlayer().Location);
            Assert.Equal(new[] { 21, 22, 23, 24 }, pCStart.ConnectedLocationList.Select(pCLocation => pCLocation.OID));
            Assert.True(pCLevel.FindLocationByOID(24).Locked > 0);
            Assert.Equal(StageTypeEnum.SAFE, pCLevel.FindLocationByOID(22).StageList[1].StageType);

            CConversation pCTalk = pCLevel.GetConversation(10001);
            Assert.Same(pCLevel.FindActor(1), pCTalk.Actor);
            Assert.Equal(3, pCTalk.GetLineByOid(3).AnswerList.Count);
            Assert.Equal(ActionType.UNLOCK_CONVERSATION, pCTalk.GetLineByOid(4).PostCommandList[0].Action);
            Assert.Same(pCLevel.FindActor(5), pCLevel.GetConversation(10004).ItemActor);
            Assert.Equal(pCLevel.FindActor(3).CombineGroup, pCLevel.FindActor(4).CombineGroup);
            Assert.True(pCLevel.FindActor(5).IsCombineResult);
            Assert.Equal(ActionType.GOTO, pCLevel.ScriptCommandList[0].Action);
            Assert.NotNull(pCLevel.FindImage(84));
        }

        [Fact]
        public void EverySpriteTheCodeAndTheLevelAskForResolves()
        {
            CSpriteSheetFactory pCSpriteSheetFactory = new CSpriteSheetFactory();
            pCSpriteSheetFactory.Initialize(m_pGameFixture.Game);

            // Captures the enum member and the sprite name of each call, e.g.
            // GetTextureRectangle(SpriteSheetEnum.Gui, "Button-LB") gives Gui and Button-LB; the
            // count check keeps a regex that matches nothing from passing the loop with no work
            // done.
            MatchCollection aRequests = Regex.Matches(Sources(), @"GetTextureRectangle\(SpriteSheetEnum\.(\w+), ""([^""]+)""\)");
            Assert.True(aRequests.Count > 70);
            foreach (Match pMatch in aRequests)
            {
                // No assertion is needed here: an unknown name throws KeyNotFoundException, as the
                // last check of this test expects, and that fails the test.
                pCSpriteSheetFactory.GetTextureRectangle(System.Enum.Parse<SpriteSheetEnum>(pMatch.Groups[1].Value), pMatch.Groups[2].Value);
            }

            CModelFactory.GetInstance().LoadLevel(m_pGameFixture.Game, "CPP-Editor-Save");
            foreach (CImage pCImage in CModelLocator.GetLevel().ImageList)
            {
                Assert.False(pCSpriteSheetFactory.GetTextureRectangle(pCImage.SpriteSheet, pCImage.FileName).IsEmpty);
            }

            CSpriteSheet pCSpriteSheet = m_pGameFixture.Game.Content.Load<CSpriteSheet>("Sprite Sheets\\Gui");
            Assert.Equal(64, pCSpriteSheet.SourceRectangle("Button-LB").Width);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => pCSpriteSheetFactory.GetTextureRectangle(SpriteSheetEnum.Gui, "No such sprite"));
        }

        [Fact]
        public void EveryAssetTheCodeLoadsIsInTheBuiltContent()
        {
            string sSources = Sources();
            // Each source adds its prefix to form a content path: LoadSound("X") and
            // LoadSoundInstance("X") become Audio/Sounds/Effects/X, each voice-over name in the
            // level XML becomes Audio/Voice Overs/X, and each StageTypeEnum name becomes
            // Textures/Stages/NAME; the optional @ also catches verbatim strings.
            var aNames = Regex.Matches(sSources, @"Load<[\w.]+>\(@?""([^""]+)""\)").Select(pMatch => pMatch.Groups[1].Value)
                .Concat(Regex.Matches(sSources, @"LoadSound(?:Instance)?\(""([^""]+)""").Select(pMatch => "Audio/Sounds/Effects/" + pMatch.Groups[1].Value))
                .Concat(Regex.Matches(File.ReadAllText(Path.Combine(GameFixture.Root, "002_CherryPokePrison", "Content", "Xml", "CPP-Editor-Save.xml")),
                    @"<m_sVoiceOverFileName>([^<]+)<").Select(pMatch => "Audio/Voice Overs/" + pMatch.Groups[1].Value))
                .Concat(System.Enum.GetNames(typeof(StageTypeEnum)).Select(sName => "Textures/Stages/" + sName))
                .Concat(new[] { "smoke", "explosion", "Xml/CPP-Editor-Save" }).ToList();

            Assert.True(aNames.Count > 100);
            foreach (string sName in aNames)
            {
                // Collapses any run of slashes or backslashes into one slash, so the source text
                // "Sprite Sheets\\Gui", read raw with two backslashes, maps to Content/Sprite
                // Sheets/Gui.xnb beside the test binaries.
                string sPath = Path.Combine(System.AppContext.BaseDirectory, "Content", Regex.Replace(sName, @"[\\/]+", "/") + ".xnb");
                Assert.True(File.Exists(sPath), sPath);
            }
            // The sound bank is checked by its own file name, since it is not among the .xnb names
            // gathered above.
            Assert.True(File.Exists(Path.Combine(System.AppContext.BaseDirectory, "Content", "Sound Bank.xsb")));
        }
    }
}

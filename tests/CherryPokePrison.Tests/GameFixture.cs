using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace VELRALIX.CherryPokePrison.Tests
{
    /// <summary>
    /// MonoGame runs one Game a process: the tests that need one share it, one test at a time.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game Game { get; } = new Game();

        public GameFixture()
        {
            GraphicsDeviceManager pGraphicsDeviceManager = new GraphicsDeviceManager(Game);
            ((IGraphicsDeviceManager)pGraphicsDeviceManager).CreateDevice();
            Game.Content.RootDirectory = "Content";
        }

        /// <summary>
        /// The checkout's root, where the sources are.
        /// </summary>
        public static string Root
        {
            get
            {
                string sDirectory = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(sDirectory, "CherryPokePrison.sln")))
                {
                    sDirectory = Path.GetDirectoryName(sDirectory.TrimEnd('/'));
                }
                return sDirectory;
            }
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

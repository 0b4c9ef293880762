using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts from a clean engine and an empty save folder, with the example's scenes.
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir;

        protected GameTest()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Restart();
        }

        // A fresh engine over the same save folder, as when the app is started again.
        protected static void Restart()
        {
            Unload();
            Engine.Reset();
            GameInit.isActive = 0;
            Host.Register();
        }

        // Loads the story and runs until it has loaded "Main".
        protected static void Boot()
        {
            SceneManager.LoadScene("Story");
            Run(21);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        protected static void Run(float seconds) => Engine.Run(seconds);

        protected static BinaryDataManager Data => GameInit.Instance.GameDataManager;

        // Unloads the scene first, so its objects' OnDestroy drop what they hooked on static events.
        private static void Unload()
        {
            Engine.RegisterScene("Unloaded", () => { });
            SceneManager.LoadScene("Unloaded");
        }

        public void Dispose()
        {
            Unload();
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}

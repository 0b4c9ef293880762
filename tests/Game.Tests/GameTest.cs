using System;
using System.IO;
using System.Linq;
using Example;
using Publish;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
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

        protected static PlayerInGameAsset Wallet => Data.PlayerInGameAsset;

        // A canvas of the "Main" scene's menus.
        protected static T Menu<T>() where T : MenuCanvas => CanvasController.Instance.listCanvas.OfType<T>().Single();

        // A button's saved OnClick, as a tap makes it.
        protected static void Click(GameObject button) => button.GetComponent<Button>().onClick.Invoke();

        protected static void Click(Component root, string path) => Click(root.transform.Find(path).gameObject);

        // Unloads the scene first, so its objects' OnDestroy drop what they hooked on static events.
        protected static void Unload()
        {
            Engine.RegisterScene("Unloaded", () => { });
            SceneManager.LoadScene("Unloaded");
        }

        public virtual void Dispose()
        {
            Unload();
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}

/*
 * Boot scene controller. It spawns the game initialisation prefab and clears saved gameplay data,
 * animates a loading label, and after a fixed 20 seconds loads the "Main" scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Story
{
    public class CanvasStory : MonoBehaviour
    {
        public Text textLoading;

        public GameObject gameInitPrefab;

        private void Awake()
        {
            Instantiate(gameInitPrefab);

			ScriptableObjectData.GameplayConstructor.ClearData();
        }

        private IEnumerator Start()
        {
            StartCoroutine(PresentTextLoading());

            yield return new WaitForSeconds(20);

            LoadingMainMenu();
        }

        /// <summary>
        /// Cycles one, two, three and then zero dots every 0.8 seconds, a 3.2 second loop. It never
        /// ends on its own and stops only when this object is destroyed with the scene.
        /// </summary>
        private IEnumerator PresentTextLoading()
        {
            string text = "加载中";

            while (true)
            {
                textLoading.text = text + ".";
                yield return new WaitForSeconds(0.8f);

                textLoading.text = text + "..";
                yield return new WaitForSeconds(0.8f);

                textLoading.text = text + "...";
                yield return new WaitForSeconds(0.8f);

                textLoading.text = text;
                yield return new WaitForSeconds(0.8f);
            }
        }

        public void LoadingMainMenu()
        {
            SceneManager.LoadScene("Main");
        }

        /// <summary>
        /// Lets a developer trigger a toast from the inspector's context menu to check the screen
        /// cover.
        /// </summary>
        [ContextMenu("Test")]
        public void TestSceenCover()
        {
            ScreenCover.ShowToast("Hello World");
        }
    }
}

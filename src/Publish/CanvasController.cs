/*
 * Singleton that starts every MenuCanvas in listCanvas and sends the requested menu canvas through
 * a static event, which listeners such as ScrollViewIconCharacter subscribe to. Start opens the
 * main menu after 0.3 seconds and resets the main character data. LoadGameplay hides every menu
 * with NONE, runs the inspector events, sets the final skill index, then plays the start sound and
 * loads the Gameplay scene behind the loading cover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Common.Utilities;

namespace Publish {

    public class CanvasController : MonoBehaviour {

        public delegate void InvokeMenuCanvas(EMenuCanvas canvas);
        public static event InvokeMenuCanvas invokeMenuCanvasEvent;

        public UnityEvent[] loadGameplayEvent;

        static CanvasController instance;
        public static CanvasController Instance {
            get { return instance; }
        }

        public List<MenuCanvas> listCanvas = new List<MenuCanvas>();

        void Awake() {
            // Instance is set in Awake, so other scripts can reach it from their own Start.
            instance = this;
            for (int i = 0; i < listCanvas.Count; ++i) {
                listCanvas[i].InitCanvas();
            }
        }

        /// <summary>
        /// The loop breaks after one pass, so this runs once.
        /// </summary>
        IEnumerator Start() {
            while (true) {
                yield return new WaitForSeconds(.3f);
                InvokeSpecifyCanvas(EMenuCanvas.MAINMENU);
                ScriptableObjectData.MainCharacterData.ResetData();
                break;
            }
        }

        void OnDestroy() {
            instance = null;
            // The event is static and outlives this object, so it is cleared here to drop
            // subscribers left over from this scene.
            invokeMenuCanvasEvent = null;
        }

        public void InvokeSpecifyCanvas(EMenuCanvas canvas) {
            if (invokeMenuCanvasEvent != null) {
                invokeMenuCanvasEvent(canvas);
            }
        }

        public void LoadGameplay() {
            InvokeSpecifyCanvas(EMenuCanvas.NONE);

            for (int i = 0; i < loadGameplayEvent.Length; ++i) {
                // Each event has its own try, so one failing event is logged by its index and the
                // rest still run.
                try {
                    loadGameplayEvent[i].Invoke();
                } catch {
                    Debug.LogError("LoadGameplayEvent " + i + " Error");
                }
            }

            ScriptableObjectData.MainCharacterData.SetFinalSkillIndex();

            StartCoroutine(DoLoadSceneGameplayCoroutine());
        }

        public IEnumerator DoLoadSceneGameplayCoroutine() {
            while(true) {
                // The start sound plays after 1 second, and the loading cover appears 2.5 seconds
                // after that.
                yield return new WaitForSeconds(1.0f);
                GetComponent<SFXSoundPlayer>().MakeSFXPlayerSound((int)SFXSoundId.START_GAME);
                yield return new WaitForSeconds(2.5f);
                ScreenCover.ShowLoading(() => SceneManager.LoadScene("Gameplay"), ScriptableObjectData.GameplayConstructor.HeroID + 1);
                break;
            }
        }
    }
}

/*
 * Runs the stage-switch transition on portal events. Entering a portal turns on this object's
 * camera, grows and fades in two backdrops while a coroutine flickers between them, then turns off
 * the background and UI cameras, lights the listed lights and raises SWITCHSTAGE. Leaving a portal
 * reverses this: the cameras come back, the backdrops shrink and fade, and at the end everything
 * is hidden and the flicker stops. The state manager that raises SWITCHSTAGE is fetched in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Gameplay
{
    public class SwitchingStageEffect : MonoBehaviour
    {
        public Transform back1Trans;
        public Transform back2Trans;
        public float speed;
        public float outScreen;
        public float offset;

        private SpriteRenderer sprite1;
        private SpriteRenderer sprite2;

        private GameStateManager gameStateManager;
        public float switchingTime = 0.1f;
        public List<GameObject> listLight;
        private Camera cam = new Camera();
        public Camera camUI;
        /// <summary>
        /// Kept so that MakeFadeOut can stop this exact flicker coroutine.
        /// </summary>
        private IEnumerator switchingCoroutine;

        private void Awake()
        {
            sprite1 = back1Trans.GetComponent<SpriteRenderer>();
            sprite2 = back2Trans.GetComponent<SpriteRenderer>();
            cam = GetComponent<Camera>();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void Start()
        {
            gameStateManager = ComponentCacher.Instance.GameStateManager;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    MakeFadeIn();
                    break;
                case GameState.COMEOUTPORTAL:
                    MakeFadeOut();
                    break;
            }
        }

        private void MakeFadeIn()
        {
            cam.enabled = true;
            // Reset
            sprite1.DOFade(0, 0);
            // These zero-duration tweens reset alpha and height before the objects are shown, so
            // each transition starts from invisible.
            sprite2.DOFade(0, 0);
            back1Trans.DOScaleY(0, 0);
            back2Trans.DOScaleY(0, 0);
            back1Trans.gameObject.SetActive(true);
            back2Trans.gameObject.SetActive(true);
            enabled = true;
            sprite1.DOFade(1, 0.2f);
            sprite2.DOFade(1, 0.2f);
            back1Trans.DOScaleY(1, 0.2f);
            back2Trans.DOScaleY(1, 0.2f).OnComplete(() =>
            {
                // Any exception inside this block is swallowed, so SWITCHSTAGE is still raised
                // below.
                try
                {
                    GameInit.Instance.BackgroundManager.SetActivitiveCameraComponent(false);
                    camUI.enabled = false;
                    for (int i = 0; i < listLight.Count; i++)
                    {
                        listLight[i].SetActive(true);
                    }
                }
                catch
                {
                }

                // Raised only after the 0.2 s grow finishes, once the backdrops fill the view.
                gameStateManager.InvokeGameStateEvent(GameState.SWITCHSTAGE);
            });
            switchingCoroutine = SwitchSprite();
            StartCoroutine(switchingCoroutine);
        }

        private IEnumerator SwitchSprite()
        {
            // Loops until stopped: with switchingTime 0.1, each backdrop shows for 0.1 s and a
            // full cycle takes 0.2 s.
            while (true)
            {
                back1Trans.gameObject.SetActive(true);
                back2Trans.gameObject.SetActive(false);
                yield return new WaitForSeconds(switchingTime);
                back2Trans.gameObject.SetActive(true);
                back1Trans.gameObject.SetActive(false);
                yield return new WaitForSeconds(switchingTime);
            }
        }

        private void MakeFadeOut()
        {
            GameInit.Instance.BackgroundManager.SetActivitiveCameraComponent(true);
            camUI.enabled = true;
            sprite1.DOFade(0, 0.2f);
            sprite2.DOFade(0, 0.2f);
            back1Trans.DOScaleY(0, 0.2f);
            back2Trans.DOScaleY(0, 0.2f).OnComplete(() =>
            {
                // Hides both backdrops and turns off this component and its camera only after the
                // 0.2 s shrink is done.
                back1Trans.gameObject.SetActive(false); back2Trans.gameObject.SetActive(false); enabled = false; cam.enabled = false;
                for (int i = 0; i < listLight.Count; i++)
                {
                    listLight[i].SetActive(false);
                }
                // The flicker stops last; while it runs it would keep re-activating the backdrops
                // hidden above.
                StopCoroutine(switchingCoroutine);
            });
        }
    }
}

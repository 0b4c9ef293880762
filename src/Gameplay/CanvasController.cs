/*
 * Shows and hides the gameplay canvas by playing show and hide animator states. It reacts both to
 * game state changes and to canvas requests sent through a static event. The isShowing flag makes
 * a show or hide play only when visibility actually changes. It starts false, so hide states do
 * nothing until a show state has run. InvokeSpecifyCanvas raises the static event for every
 * subscribed controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class CanvasController : MonoBehaviour
    {
        public List<GameplayCanvas> listCanvas = new List<GameplayCanvas>();
        private Animator anim;
        private bool isShowing;

        public delegate void InvokeMenuCanvas(EGameplayCanvas canvas);
        public static event InvokeMenuCanvas invokeGameplayCanvasEvent;

        /// <summary>
        /// Both subscriptions go to static events; OnDestroy leaves them.
        /// </summary>
        private void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
            invokeGameplayCanvasEvent += GameplayCanvasCallback;
            anim = GetComponent<Animator>();
        }

        /// <summary>
        /// Start runs after every Awake, so each canvas can cache components from this controller
        /// once anim is set.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < listCanvas.Count; i++)
            {
                listCanvas[i].CacheComponent(this);
            }
        }

        /// <summary>
        /// Assigning null removes every subscriber of the static canvas event, including those of
        /// other controllers that are still alive, not just this one's.
        /// </summary>
        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            invokeGameplayCanvasEvent = null;
        }

        /// <summary>
        /// Listeners here act only on PAUSED; LOSE also logs the elapsed game time after the event
        /// has been raised.
        /// </summary>
        public void InvokeSpecifyCanvas(EGameplayCanvas canvas)
        {
            if (invokeGameplayCanvasEvent != null) invokeGameplayCanvasEvent(canvas);
            if (canvas == EGameplayCanvas.LOSE)
            {
                AnalyticsManager.LogTimeEndGame(GameStateManager.TimeElapse);
            }
        }

        /// <summary>
        /// This controller ignores any request other than PAUSED.
        /// </summary>
        private void GameplayCanvasCallback(EGameplayCanvas canvas)
        {
            switch (canvas)
            {
                case EGameplayCanvas.PAUSED:
                    if (isShowing)
                    {
                        anim.Play(HashAnim.hashHideCanvas);
                        isShowing = false;
                    }
                    break;
            }
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                // REBORN, COMEOUTPORTAL and MAINMENU show the canvas; BOSSEXPLOSE, FINISHBOSS,
                // CLEARSTAGE and COMEINPORTAL hide it; KILLEDBOSS and SWITCHSTAGE leave it as it
                // is.
                case GameState.REBORN:
                    if (!isShowing)
                    {
                        anim.Play(HashAnim.hashShowCanvas);
                        isShowing = true;
                    }
                    break;
                case GameState.KILLEDBOSS:
                    break;
                case GameState.BOSSEXPLOSE:
                case GameState.FINISHBOSS:
                case GameState.CLEARSTAGE:
                    if (isShowing)
                    {
                        anim.Play(HashAnim.hashHideCanvas);
                        isShowing = false;
                    }
                    break;
                case GameState.COMEINPORTAL:
                    // The portal event fires on every COMEINPORTAL, even when the canvas is
                    // already hidden, and before the hide animation starts.
                    onComeInPortal.Invoke();
                    if (isShowing)
                    {
                        anim.Play(HashAnim.hashHideCanvas);
                        isShowing = false;
                    }
                    break;
                case GameState.SWITCHSTAGE:
                    break;
                case GameState.COMEOUTPORTAL:
                    onComeOutPortal.Invoke();
                    if(!isShowing)
                    {
                        anim.Play(HashAnim.hashShowCanvas);
                        isShowing = true;
                    }
                    break;
                case GameState.MAINMENU:
                    if (!isShowing)
                    {
                        anim.Play(HashAnim.hashShowCanvas);
                        isShowing = true;
                    }
                    break;
            }
        }

        public UnityEngine.Events.UnityEvent onComeInPortal;
        public UnityEngine.Events.UnityEvent onComeOutPortal;

    }
}

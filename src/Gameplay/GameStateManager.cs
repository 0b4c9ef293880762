using System.Collections;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// States of a run. START is first, so default(GameState) is START; INGAME, PLAY and MAINMENU
    /// are the names some listeners give to the same moment.
    /// </summary>
    public enum GameState
    {
        START,
        PAUSE,
        RESTART,
        RESUME,
        INVOKEBOSS,
        LOSE,
        KILLEDBOSS,
        COMEINPORTAL,
        REBORN,
        COMEOUTPORTAL,
        SWITCHSTAGE,
        BOSSEXPLOSE,
        FINISHBOSS,
        CLEARSTAGE,
        INGAME = START,
        PLAY = START,
        MAINMENU = START
    }

    /// <summary>
    /// Raises the run's state and speed events. The run starts once every Start has run and the
    /// delay has passed; each listener leaves the static events when it is destroyed.
    /// </summary>
    public class GameStateManager : MonoBehaviour
    {
        public delegate void GameStateChanged(GameState state);
        public static event GameStateChanged gameStateChanged;

        public delegate void SpeedyChanged(float factor, bool baseSpeed);
        public static event SpeedyChanged speedyChanged;

        public delegate void PlayerSpawned(PlayerComponents playerComponents);
        public static event PlayerSpawned onPlayerSpawned;

        /// <summary>
        /// Whole seconds played in this run, counted from START and not while dead.
        /// </summary>
        public static int TimeElapse;

        [SerializeField] private float delayToStart = 1f;
        private float timePlayed;
        private bool isPlaying;
        private bool isSwipeParty;

        private void Awake()
        {
            TimeElapse = 0;
        }

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(delayToStart);
            // The stage's base speed first, so START listeners already see the run speed.
            InvokeSpeedyEvent(ComponentCacher.Instance.StageManager.stageData.speedUp);
            InvokeGameStateEvent(GameState.START);
            if (onPlayerSpawned != null) onPlayerSpawned(FindObjectOfType<PlayerComponents>());
        }

        private void Update()
        {
            if (!isPlaying) return;
            timePlayed += Time.deltaTime;
            TimeElapse = (int)timePlayed;
        }

        private void OnDestroy()
        {
            EndSwipeParty();
        }

        public void InvokeGameStateEvent(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    isPlaying = true;
                    break;
                case GameState.LOSE:
                    isPlaying = false;
                    break;
                case GameState.BOSSEXPLOSE:
                    EndSwipeParty();
                    break;
            }

            if (gameStateChanged != null) gameStateChanged(state);
        }

        public void InvokeSpeedyEvent(float factor, bool baseSpeed = true)
        {
            if (speedyChanged != null) speedyChanged(factor, baseSpeed);
        }

        /// <summary>
        /// A revive: REBORN, then START, which alone brings back what LOSE stopped (input, meter,
        /// background, platforms, progress bar, physics step).
        /// </summary>
        public void PlayerReborn()
        {
            InvokeGameStateEvent(GameState.REBORN);
            InvokeGameStateEvent(GameState.START);
        }

        /// <summary>
        /// While the last boss waits to explode, every swipe is a slash.
        /// </summary>
        public void StartSwipeParty()
        {
            if (isSwipeParty) return;
            isSwipeParty = true;
            EasyTouch.On_SwipeStart += SlashOnSwipe;
        }

        private void SlashOnSwipe(Gesture gesture)
        {
            ComponentCacher.Instance.StickmanController.AttackOnSwipe();
            ComponentCacher.Instance.CamFollow.ShakeOnHit();
        }

        private void EndSwipeParty()
        {
            if (!isSwipeParty) return;
            isSwipeParty = false;
            EasyTouch.On_SwipeStart -= SlashOnSwipe;
        }
    }
}

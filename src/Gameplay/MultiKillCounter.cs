/*
 * Detects multi-kills: enemy kills that arrive within delayCount seconds of each other form one
 * chain. When the chain expires, the component awards a score bonus, plays an effect and plays a
 * sound scaled by the chain size. It listens for kills only between START and LOSE. Update runs
 * only as the chain countdown: each kill enables the component, and Update disables it again when
 * time runs out. BonusOnCombo is a separate entry point that adds a combo bonus through the same
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class MultiKillCounter : MonoBehaviour
    {
        [System.Serializable]
        public struct SMultiKill
        {
            public Image imageMultiKill;
            public RectTransform rectTrans;
        }
        public GameObject multiKillBonus;
        public float delayCount;

        /// <summary>
        /// Seconds left in the current kill chain. Every kill resets it to delayCount.
        /// </summary>
        private float currentTimer;
        /// <summary>
        /// Kills in the current chain. It returns to zero after each chain is evaluated.
        /// </summary>
        private int killed;

        public List<SMultiKill> listMultiKillImage;


        public List<MultiKillScreen> listMultiKillScreen;
        private PlayerScoreManager playerScoreManager;
        public Text textBonus;

        private float runtimeScoreBonusFactor;

        private void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        /// <summary>
        /// Polls once per second until the cached PlayerScoreManager is available. Only after that
        /// is the static bonus factor copied for BonusOnCombo's display.
        /// </summary>
        private IEnumerator Start()
        {
            while (playerScoreManager == null)
            {
                yield return new WaitForSeconds(1);
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
            }

            runtimeScoreBonusFactor = PlayerScoreManager.runtimeScoreBonusFactor;
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.START:
                    EnemyController.enemyKilled += EnemyKilledCallback;
                    break;

                case GameState.LOSE:
                    EnemyController.enemyKilled -= EnemyKilledCallback;
                    break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // This countdown only runs while a chain is open. EnemyKilledCallback enables the
            // component, and the expiry below disables it.
            currentTimer -= Time.deltaTime;

            if (currentTimer < 0)
            {
                ShowKilledCount();
                killed = 0;
                this.enabled = false;
            }
        }

        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            EnemyController.enemyKilled -= EnemyKilledCallback;
        }

        private void EnemyKilledCallback()
        {
            // Each kill restarts the full delay, so a chain lasts as long as kills keep coming
            // less than delayCount seconds apart.
            currentTimer = delayCount;
            killed++;
            this.enabled = true;
        }

        private void ShowKilledCount()
        {
            // A single kill is not a multi-kill and earns nothing.
            if (killed < 2)
                return;

            // The count is capped at 6, so the index killed - 2 runs from 0 to 4.
            // listMultiKillScreen therefore needs five entries, one per chain size from 2 to 6.
            if (killed > 6)
                killed = 6;

            BonusOnMultiKill();
            listMultiKillScreen[killed - 2].MakeEffect();
            SoundManager.Instance.MakeSFXMultiKillSound(killed - 2);
        }

        private void BonusOnMultiKill()
        {
            // The bonus grows quadratically with chain size. Example: 3 kills give 3 × 2 × 500 =
            // 3000, and the cap of 6 gives 15000. Both are multiplied by the current static score
            // factor.
            int bonusPoint = killed * (killed - 1) * 500 * PlayerScoreManager.runtimeScoreBonusFactor;
            // Turning the popup off before filling it and back on afterwards lets it show again
            // even when it is still active from an earlier bonus.
            multiKillBonus.SetActive(false);
            // If the cached score manager is missing, the += throws. The catch fetches the manager
            // again and retries once.
            try
            {
                playerScoreManager.KillingPoint += bonusPoint;
            }
            catch
            {
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
                playerScoreManager.KillingPoint += bonusPoint;
            }

            textBonus.text = bonusPoint.ToString();

            multiKillBonus.SetActive(true);
        }

        public void BonusOnCombo(int comboCount)
        {
            // Adds 1000 points per combo without the score factor. The popup text below shows the
            // amount multiplied by the factor cached in Start. Example: combo 4 adds 4000, and
            // with a factor of 2 it displays 8000.
            int bonusPoint = comboCount * 1000;
            multiKillBonus.SetActive(false);

            try
            {
                playerScoreManager.KillingPoint += bonusPoint;
            }
            catch
            {
                playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
                playerScoreManager.KillingPoint += bonusPoint;
            }

            textBonus.text = (bonusPoint * runtimeScoreBonusFactor).ToString();

            multiKillBonus.SetActive(true);
        }
    }
}

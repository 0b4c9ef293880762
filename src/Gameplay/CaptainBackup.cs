/*
 * Skill that calls in the helicopter for the skill's duration when available, and sends it away on
 * loss, boss kill or finish, or entering a portal.
 */
using UnityEngine;

namespace Gameplay
{
    public class CaptainBackup : CharacterSkill
    {
        [SerializeField] private CaptainHelicopter helicopter;

        protected override void Awake()
        {
            base.Awake();

            // Static event, so the handler is removed in OnDestroy to stop callbacks to a
            // destroyed skill.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                base.OnTriggerSkill();
                // Invoke restarts the helicopter even if it is already attacking.
                helicopter.Invoke(duration);
            }
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.LOSE:
                case GameState.KILLEDBOSS:
                case GameState.COMEINPORTAL:
                case GameState.FINISHBOSS:
                    helicopter.Stop();
                    break;
            }
        }
    }
}

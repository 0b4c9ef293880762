/*
 * Tracks the player's health, mirrors each change to the on-screen health bar, and reacts to
 * damage, healing pickups and game-state changes. OnAwakeComponent caches the UI references before
 * SetHealth, because SetHealth writes to the bar. Damage arrives through the static
 * EnemyAttacker.hitPlayer event. That event is subscribed only while the player is in play, and a
 * flag keeps it from being added twice. Game states toggle canBeHit and the body's soft-body mode,
 * and reaching zero health raises LOSE from here.
 */
namespace Gameplay
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using Gameplay.Character;

    public class PlayerHealth : Stat
    {
        private GameStateManager gameStateManager;

        private PlayerHealthBar playerHealthBar;

        public UnityEvent[] uePlayerHit;
        public UnityEvent[] ueBlockDamage;

        private Image heroAvatar;

        /// <summary>
        /// True while GetDamaged is subscribed to EnemyAttacker.hitPlayer; keeps subscribe and
        /// unsubscribe paired.
        /// </summary>
        private bool isInBeingHit = false;
        public delegate void PlayerHit ();
        public static event PlayerHit playerHit;

        private IBodyComponent body;

        #region Base Stat
        public override void OnAwakeComponent()
        {
            // Must run before SetHealth, which calls playerHealthBar.SetMaxHealth.
            GetPlayerHealthComponent();

            gameStateManager = ComponentCacher.Instance.GameStateManager;

            SetHealth(ScriptableObjectData.MainCharacterData.Health);

            GameplayItem.gotItem += GotGameplayItemCallback;
        }

        public override void InitComponent(ICharacter character)
        {
            base.InitComponent(character);
            // OnGameStateChanged dereferences body for LOSE, REBORN, COMEINPORTAL, COMEOUTPORTAL
            // and START, so this must be set first.
            body = character.Body;
        }
        #endregion

        #region Recieve health callback

        private void GotGameplayItemCallback(EGameplayItem item, float value)
        {
            switch (item)
            {
                case EGameplayItem.PLUSHEALTH:
                    // Heals by value but never above originHealth: at 80 of 100, a pickup of 30
                    // gives 100.
                    CurrentHealth = Mathf.Min(currentHealth + (int)value, originHealth);
                    break;
                default:
                    break;
            }
        }

        #endregion

        private void GetPlayerHealthComponent()
        {
            playerHealthBar = ComponentCacher.Instance.PlayerHealthBar;
            heroAvatar = ComponentCacher.Instance.PlayerAvatar;
            heroAvatar.sprite = ScriptableObjectData.CharacterAvatar.GetGameplayAvatar(ScriptableObjectData.GameplayConstructor.HeroID);
            heroAvatar.SetNativeSize();
        }

        /// <summary>
        /// Sets both the maximum and the current value, so calling it is a full heal; REBORN reuses
        /// the existing originHealth this way.
        /// </summary>
        public override void SetHealth (int health)
        {
            originHealth = health;

            playerHealthBar.SetMaxHealth(originHealth);

            CurrentHealth = originHealth;
        }

        public override int CurrentHealth
        {
            get
            {
                return currentHealth;
            }

            set
            {
                // Writes through this setter reach the health bar; writing the currentHealth field
                // directly does not.
                currentHealth = value;
                playerHealthBar.CurrentHealth = value;
            }
        }

        public void PlayerDie()
        {
            // Shows 0 even when damage overshot, e.g. 10 health hit for 25 shows 0 rather than
            // -15.
            CurrentHealth = 0;
            //invoke lost event
            gameStateManager.InvokeGameStateEvent(GameState.LOSE);
            SoundManager.Instance.MakeSFXPlayerSound(3);
        }

        public override void GetDamaged(int damage)
        {
            if (canBeHit == true)
            {
                for(int i = 0; i < uePlayerHit.Length; i++)
                {
                    uePlayerHit[i].Invoke();
                }

                // The field is changed directly. The bar is then updated through the property only
                // on the surviving path, while the death path updates it inside PlayerDie.
                currentHealth -= damage;
                SoundManager.Instance.MakeSFXPlayerSound(1);
                if (currentHealth <= 0)
                {
                    PlayerDie();
                    return;
                }
                CurrentHealth = currentHealth;
                return;
            }
            // Reached when canBeHit is false: block listeners and sound 4 play and health is
            // unchanged.
            for (int i = 0; i < ueBlockDamage.Length; i++)
            {
                ueBlockDamage[i].Invoke();
            }
            SoundManager.Instance.MakeSFXPlayerSound(4);
        }

        public void SetPlayerHitListener()
        {
            if (isInBeingHit == false )
            {
                EnemyAttacker.hitPlayer += GetDamaged;
                isInBeingHit = true;
            }
        }

        public void UnsetPlayerHitListener()
        {
            if (isInBeingHit == true)
            {
                EnemyAttacker.hitPlayer -= GetDamaged;
                isInBeingHit = false;
            }
        }

        /// <summary>
        /// LOSE, KILLEDBOSS and FINISHBOSS stop damage, while START and COMEOUTPORTAL resubscribe
        /// and allow it. REBORN restores full health but leaves canBeHit and the subscription as
        /// they were, so damage resumes only after a later START or COMEOUTPORTAL.
        /// </summary>
        public override void OnGameStateChanged(GameState state)
        {
            switch (state)
            {
                case GameState.LOSE:
                    UnsetPlayerHitListener();
                    body.EnableSoftBody(false);
                    canBeHit = false;
                    break;
                case GameState.KILLEDBOSS:
                    canBeHit = false;
                    break;
                case GameState.REBORN:
                    SetHealth(originHealth);
                    body.EnableSoftBody(true);
                    break;
                case GameState.COMEINPORTAL:
                    body.EnableSoftBody(true);
                    break;
                case GameState.COMEOUTPORTAL:
                    SetPlayerHitListener();
                    body.EnableSoftBody(true);
                    canBeHit = true;
                    break;
                case GameState.SWITCHSTAGE:
                    break;
                case GameState.BOSSEXPLOSE:
                    break;
                case GameState.FINISHBOSS:
                    canBeHit = false;
                    break;
                case GameState.START:
                    SetPlayerHitListener();
                    body.EnableSoftBody(true);
                    canBeHit = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes both static events so they stop calling this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            UnsetPlayerHitListener();
            GameplayItem.gotItem -= GotGameplayItemCallback;
        }
    }
}

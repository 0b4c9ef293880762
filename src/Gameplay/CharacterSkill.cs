/*
 * Base behaviour for one player skill slot chosen by skillNumber. Awake caches shared player
 * parts, hooks OnTriggerSkill to the matching PlayerInput event, binds the slot's HUD images from
 * ComponentCacher and reads duration and cooldown from ScriptableObjectData. A trigger marks the
 * skill not ready, starts the cooldown fill and countdown text, registers a timed effect with
 * DurationSkillManager whose end callback is DeactiveSkill, and flags the skill as in use on
 * PlayerInput. When the cooldown tween completes it calls OnSkillRefresh, which unlocks the slot;
 * the REBORN and COMEOUTPORTAL game states also release and refresh it. Subclasses override the
 * virtual steps to add their own effects.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// Quản lý đại đa số logic của các skill.
    /// </summary>
    public class CharacterSkill : MonoBehaviour
    {
        // GameObject To Manage
        [SerializeField] protected PlayerComponents playerComponents;
        
        // Skill Skill Config
        [SerializeField] protected int skillNumber = 1;
        [SerializeField] protected AudioSource mainSound;
        /// <summary>
        /// Seconds the effect lasts; GetSkillData overwrites it in Awake, so the Inspector value is
        /// replaced.
        /// </summary>
        [SerializeField] protected float duration;
        /// <summary>
        /// Seconds before the slot unlocks again; also overwritten in Awake, and truncated to whole
        /// seconds for the countdown text.
        /// </summary>
        [SerializeField] protected float cooldown;
        
        // State
        protected bool isReady = true;

        // Sprite
        public Sprite skillSprite;
        public Sprite skillLockSprite;

        // Control
        protected Image imageSkill;
        /// <summary>
        /// Radial fill driven from 1 to 0 during cooldown; SuddenInterruptSkill sets it straight to
        /// 0.
        /// </summary>
        protected Image imageCooldown;
        /// <summary>
        /// For slot 0, GetControlImage assigns neither this nor textCooldown, so both stay null
        /// there.
        /// </summary>
        protected Image lockImage;
        protected Text textCooldown;
        /// <summary>
        /// Kept so SuddenInterruptSkill and the next ShowCooldownUI can reach the running tween.
        /// </summary>
        protected Tweener tweenerImageCooldown;
        /// <summary>
        /// Kept so the countdown can be stopped by reference, since StopCoroutine needs the same
        /// IEnumerator that was started.
        /// </summary>
        protected IEnumerator coroutineTextCooldown;

        // Share
        protected PlayerInput playerInput;
        protected StickmanController stickmanController;
        protected DurationSkillManager durationSkillManager;
        protected Animator playerAnimator;

        /// <summary>
        /// Order matters: playerInput must be cached before AddListenerToSkillEvent reads it, and
        /// duration and cooldown are loaded here so the first trigger already uses skill data.
        /// </summary>
        protected virtual void Awake()
        {
            durationSkillManager = ComponentCacher.Instance.DurationSkillManager;
            stickmanController = playerComponents.PlayerController;
            playerInput = playerComponents.PlayerInput;
            playerAnimator = playerComponents.PlayerAnimator;
            AddListenerToSkillEvent(OnTriggerSkill);
            GetControlImage();
            GetSkillData();
            // Both static handlers are removed again in OnDestroy.
            SilentShout.silentShout += SilentShoutCallback;
            GameStateManager.gameStateChanged += UpdateSkillState;
        }

        /// <summary>
        /// Only REBORN and COMEOUTPORTAL act: the slot is released and refreshed so it can be used
        /// at once. The other listed states do nothing, and a value not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void UpdateSkillState(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.START:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESTART:
                    break;
                case GameState.RESUME:
                    break;
                case GameState.INVOKEBOSS:
                    break;
                case GameState.LOSE:
                    break;
                case GameState.KILLEDBOSS:
                    break;
                case GameState.COMEINPORTAL:
                    break;
                case GameState.REBORN:
                case GameState.COMEOUTPORTAL:
                    playerInput.IsSkillInUse(false, skillNumber);
                    OnSkillRefresh();
                    break;
                case GameState.SWITCHSTAGE:
                    break;
                case GameState.BOSSEXPLOSE:
                    break;
                case GameState.FINISHBOSS:
                    break;
                case GameState.CLEARSTAGE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(gameState), gameState, null);
            }
        }

        #region Skill

        /// <summary>
        /// Reads the entry at index skillNumber, so the character's skill list needs at least
        /// skillNumber + 1 entries.
        /// </summary>
        public void GetSkillData()
        {
            duration = ScriptableObjectData.MainCharacterData.ListSkill[skillNumber].Duration;
            cooldown = ScriptableObjectData.MainCharacterData.ListSkill[skillNumber].Cooldown;
        }

        /// <summary>
        /// Slot 0 binds only the icon and the cooldown fill. Any other slot also binds its
        /// countdown text and lock image, and gives the lock image skillLockSprite at native size.
        /// A null skillSprite leaves the icon's current sprite and enabled state untouched.
        /// </summary>
        protected void GetControlImage()
        {
            switch (skillNumber)
            {
                case 0:
                    imageSkill = ComponentCacher.Instance.ListImgSkill[0];
                    imageCooldown = ComponentCacher.Instance.ListImgCDSkill[0];
                    break;
                default:
                    imageSkill = ComponentCacher.Instance.ListImgSkill[skillNumber];
                    imageCooldown = ComponentCacher.Instance.ListImgCDSkill[skillNumber];
                    textCooldown = ComponentCacher.Instance.ListTxtCDSkill[skillNumber];
                    lockImage = ComponentCacher.Instance.ListImgLockSkill[skillNumber];
                    lockImage.sprite = skillLockSprite;
                    lockImage.SetNativeSize();
                    break;
            }

            if (skillSprite != null)
            {
                imageSkill.sprite = skillSprite;
                imageSkill.SetNativeSize();
                imageSkill.enabled = true;
            }
        }

        /// <summary>
        /// Values outside 0 to 3 subscribe to nothing, so no input can trigger the skill.
        /// </summary>
        protected void AddListenerToSkillEvent(UnityAction action)
        {
            switch (skillNumber)
            {
                case 0:
                    playerInput.ueBaseAttack.AddListener(action);
                    break;
                case 1:
                    playerInput.ueHitSkill1.AddListener(action);
                    break;
                case 2:
                    playerInput.ueHitSkill2.AddListener(action);
                    break;
                case 3:
                    playerInput.ueHitSkill3.AddListener(action);
                    break;
            }
        }

        /// <summary>
        /// Stops any countdown still running before a fresh one starts, so two countdowns never
        /// write the text at once.
        /// </summary>
        public virtual void ShowCooldownUI()
        {
            if (coroutineTextCooldown != null)
            {
                StopCoroutine(coroutineTextCooldown);
            }

            // The fill drains from 1 to 0 over cooldown seconds, and when it completes it unlocks
            // the skill. With cooldown 5, the fill is 0.5 after 2.5 seconds. A cooldown still
            // running (after an early refresh) is killed first, so it cannot unlock this one.
            tweenerImageCooldown.Kill();
            tweenerImageCooldown = DOTween.To(()=> 1f, x=> imageCooldown.fillAmount = x , 0f, cooldown)
                .OnComplete(OnSkillRefresh);
            coroutineTextCooldown = ShowTextCooldown();
            StartCoroutine(coroutineTextCooldown);
        }

        /// <summary>
        /// Shows the whole-second part of cooldown, then counts down once per second to 1 and
        /// clears the text. With cooldown 3.7 it shows 3, 2, 1 over three seconds; with cooldown
        /// 0.5 it shows 0 for one second.
        /// </summary>
        public IEnumerator ShowTextCooldown()
        {
            var seconds = (int) cooldown;
            textCooldown.text = seconds.ToString();
            yield return new WaitForSeconds(1);
            while (seconds > 1)
            {
                seconds--;
                textCooldown.text = seconds.ToString();
                yield return new WaitForSeconds(1);
            }

            textCooldown.text = string.Empty;
        }

        /// <summary>
        /// Both conditions must hold: no skill is flagged in use on the shared PlayerInput, and
        /// this slot's cooldown has finished.
        /// </summary>
        protected virtual bool IsAvailable()
        {
            return !playerInput.isSkillInUse && isReady;
        }

        /// <summary>
        /// Cancels only the cooldown display. DOTween's Kill does not complete the tween by
        /// default, so OnSkillRefresh is not called and isReady keeps its value.
        /// </summary>
        protected virtual void SuddenInterruptSkill()
        {
            if (coroutineTextCooldown != null)
            {
                StopCoroutine(coroutineTextCooldown);
            }

            tweenerImageCooldown.Kill();
            imageCooldown.fillAmount = 0;
            textCooldown.text = string.Empty;
        }
        
        protected virtual void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
        }
        
        /// <summary>
        /// Unsubscribes from the static events so they stop calling into a destroyed object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            
            SilentShout.silentShout -= SilentShoutCallback;
            GameStateManager.gameStateChanged -= UpdateSkillState;
        }
        #endregion
        
        /// <summary>
        /// The base version only plays the skill's main sound.
        /// </summary>
        public virtual void MakeDamage()
        {
            PlayMainSound();
        }

        #region sound

        protected virtual void PlayMainSound()
        {
            SoundManager.PlaySound(mainSound);
        }

        #endregion

        /// <summary>
        /// Sets isReady false first. The base method does not check IsAvailable itself, so an
        /// override must gate the call, as LightShield does.
        /// </summary>
        protected virtual void OnTriggerSkill()
        {
            isReady = false;
            ShowCooldownUI();
            // The effect gets this skill's sprite and duration, and DeactiveSkill as its end
            // callback; the cooldown tween runs separately.
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration,
                DeactiveSkill);
            playerInput.IsSkillInUse(true, skillNumber);
        }

        /// <summary>
        /// Runs the controller's end-of-skill explosion and releases the in-use flag; the cooldown
        /// keeps running.
        /// </summary>
        protected virtual void DeactiveSkill()
        {
            stickmanController.ExploseOnEndSkill();
            playerInput.IsSkillInUse(false, skillNumber);
        }

        /// <summary>
        /// Reset lại skill thu hồi lại như ban đầu.
        /// </summary>
        protected virtual void OnSkillRefresh()
        {
            // Unlocks this slot on PlayerInput and marks it ready. It is reached when the cooldown
            // tween completes and from REBORN or COMEOUTPORTAL.
            playerInput.SetLockSpecificSkill(skillNumber, false);
            isReady = true;
        }
        
        /// <summary>
        /// Forwards the end of the cast animation to the player controller.
        /// </summary>
        public virtual void FinishCastingSkill()
        {
            playerComponents.PlayerController.OnFinishAttackAnim();
        }
    }
}

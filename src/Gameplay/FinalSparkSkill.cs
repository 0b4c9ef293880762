/*
 * Runs a stack-limited strike skill. Each trigger spends one stack, plays the light attack
 * animation, enables the light weapon, shakes the camera and plays a flash sound. The CurrentStack
 * setter keeps the count label in step. At zero it blanks the label and starts a cooldown tween
 * whose completion refills the stacks to maxStack. Portal, rebirth and boss-finish state changes
 * interrupt the skill, which also refills the stacks.
 */
using DG.Tweening;
using Mad.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class FinalSparkSkill : CharacterSkill
    {
        [SerializeField]
        private PlayerMovement playerMovement;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private int currentStack =5;
        [SerializeField]
        private int maxStack =5;
        private int lightAttackClip = Animator.StringToHash("Light Attack");
        public Text textStack;

        [SerializeField]
        private AudioSource asSFXFlash;
        [SerializeField]
        private GameObject lightWeapon;

        protected override void Awake()
        {
            base.Awake();
            GameStateManager.gameStateChanged += GameStateCallback;
            // Replaces the assigned prefab reference with a clone placed on the skill icon at
            // offset (-15, 15), so later label writes go to the clone.
            textStack = Instantiate<Text>(textStack);
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15, 15, 0);
            textStack.rectTransform.localScale = Vector3.one;


        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    break;
            }
        }
        protected override void OnTriggerSkill()
        {
            if (!IsAvailable()) return;
            // The attack state follows whether the player is grounded: run attack on the ground,
            // jump attack in the air.
            if (playerMovement.isGrounded)
            {
                stickmanController.CurrentState = stickmanController.runAttackState;
            }
            else
            {
                stickmanController.CurrentState = stickmanController.jumpAttackState;

            }
            anim.SetTrigger(lightAttackClip);
            ActivateDealthLight();
            // Goes through the setter so the label updates; with maxStack 5, the fifth use takes
            // the count from 1 to 0 and starts the cooldown.
            CurrentStack -= 1;
        }
        public void ActivateDealthLight()
        {
            // Int bounds exclude the top, so BladeNumber is 3 or 4.
            StickmanController.BladeNumber = Random.Range(3, 5);
            StickmanController.isStrikeHit = true;
            lightWeapon.SetActive(true);
            ComponentCacher.Instance.CamFollow.ShakeOnHit();
            if (SoundManager.soundOn)
                asSFXFlash.Play();
        }

        public int CurrentStack {
            get { return currentStack; }
            set {
                currentStack = value;
                if (currentStack == 0)
                {
                    textStack.text = "";
                    ShowCooldownUI();
                }
                else
                {
                    textStack.text = currentStack.ToString();
                }
            }
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            StopAllCoroutines();
            CurrentStack = maxStack;
        }
        protected override bool IsAvailable()
        {
            // A strike is refused while a skill is in use, when no stacks are left, or while the
            // light weapon from the last strike is still active.
            return !playerInput.isSkillInUse && currentStack > 0 && !lightWeapon.activeSelf;
        }

        public override void ShowCooldownUI()
        {
            // A nonzero fill means a cooldown is already running, so a second one is not started.
            if (imageCooldown.fillAmount != 0)
                return;
            // Fill runs from 1 down to 0 over cooldown seconds, and only its completion restores
            // the stacks.
            tweenerImageCooldown = DOTween.To(() => 1f, x => imageCooldown.fillAmount = x, 0f,cooldown).OnComplete(() => {
                CurrentStack = maxStack;
            });
            coroutineTextCooldown = ShowTextCooldown();
            StartCoroutine(coroutineTextCooldown);

        }

        protected override void SilentShoutCallback(float duration)
        {
        }
    }
}

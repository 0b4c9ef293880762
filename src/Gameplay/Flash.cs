/*
 * A dash skill that works on a stack count. While stacks remain and no skill is in use, each
 * trigger spends one stack and starts Surf. Surf moves the parent transform to the right with
 * gravity off, the mesh hidden and a weapon box shown, then puts these back. The CurrentStack
 * setter keeps the stack text up to date, and at zero it starts the cooldown tween, whose
 * completion refills the stacks to maxStack. Portal, revive and boss-finish states cut a dash
 * short through SuddenInterruptSkill, which also refills the stacks.
 */
namespace Gameplay
{
    using Skill;
    using DG.Tweening;
    using Gameplay.Combat;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class Flash : CharacterSkill
    {
        /// <summary>
        /// This field is written directly at load, skipping the setter, so textStack shows nothing
        /// until CurrentStack is first assigned.
        /// </summary>
        [SerializeField]
        private int currentStack = 5;
        [SerializeField]
        private int maxStack = 5;

        public float speed;
        public float distance;

        Transform trans;
        public GameObject phiHo;
        public GameObject boxWeapon;

        public Text textStack;

        public MeshRenderer meshRenderer;

        CamFollow camFollow;
        ParticleSystem particle;

        protected override void Awake()
        {
            base.Awake();
            camFollow = ComponentCacher.Instance.CamFollow;
            // The parent transform is the one Surf moves, so the whole character travels, not only
            // this skill's object.
            trans = transform.parent;
            particle = phiHo.GetComponent<ParticleSystem>();
            GameStateManager.gameStateChanged += GameStateCallback;

            // The field is replaced by its own clone, which is placed under the skill image with a
            // (-15, 15) offset and unit scale.
            textStack = Instantiate(textStack);
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15, 15, 0);
            textStack.rectTransform.localScale = Vector3.one;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        protected override void OnTriggerSkill()
        {
            if (this.IsAvailable())
            {
                // The coroutine starts before the decrement, so when the last stack goes to zero
                // the cooldown begins while the dash is still running.
                this.StartCoroutine(this.Surf());
                --this.CurrentStack;
            }
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                // Only the portal case puts the gravity multiplier back, because
                // SuddenInterruptSkill leaves it alone.
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    this.playerComponents.PlayerMovement.SetNormalGravityMultiplier(1);
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    this.meshRenderer.enabled = true;
                    playerComponents.Body.EnableSoftBody(true);
                    this.boxWeapon.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Each frame the same step, speed × deltaTime, is taken off dis and added to x. For
        /// example, with distance 10 and speed 50 at 60 fps the dash lasts about 12 frames, and the
        /// last step can carry it past 10. Speed must be positive for the loop to end.
        /// </summary>
        IEnumerator Surf()
        {
            this.camFollow.ShakeOnHit();
            this.particle.Play();
            this.boxWeapon.SetActive(true);
            this.meshRenderer.enabled = false;
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(0);

            Vector2 currentVelocity = this.playerComponents.PlayerMovement.Velocity;
            // Vertical velocity is zeroed and horizontal kept, so with a gravity multiplier of 0
            // the dash stays level.
            this.playerComponents.PlayerMovement.Velocity = new Vector2(currentVelocity.x, 0);
            playerComponents.Body.EnableSoftBody(false);

            // play sound
            SoundManager.PlaySound(this.mainSound);
            // The integer Random.Range excludes its upper bound, so this gives 3 or 4. The value
            // goes into a static that other skills also read.
            StickmanController.BladeNumber = Random.Range(3, 5);

            float dis = this.distance;

            while (dis > 0)
            {
                dis -= Time.deltaTime * this.speed;
                this.trans.position += Vector3.right * Time.deltaTime * this.speed;
                yield return null;
            }
            this.playerComponents.PlayerMovement.SetNormalGravityMultiplier(1);
            this.meshRenderer.enabled = true;
            playerComponents.Body.EnableSoftBody(true);
            this.boxWeapon.SetActive(false);
        }

        /// <summary>
        /// During cooldown the stack count is 0, so this check alone blocks use until the tween's
        /// completion refills it.
        /// </summary>
        protected override bool IsAvailable()
        {
            return !playerInput.isSkillInUse && this.CurrentStack > 0;
        }

        /// <summary>
        /// Show cooldown UI and block player using this skill
        /// </summary>
        public override void ShowCooldownUI()
        {
            // The tween ends at a fill of 0, so this guard only lets a new cooldown start when
            // none is running.
            if (this.imageCooldown.fillAmount != 0) return;

            // Fill goes from 1 to 0 over cooldown seconds. On completion the setter writes
            // maxStack into the text.
            this.tweenerImageCooldown = DOTween.To(() => 1f, x => imageCooldown.fillAmount = x, 0f, this.cooldown)
                .OnComplete(() =>
                {
                    this.CurrentStack = this.maxStack;
                });

            coroutineTextCooldown = ShowTextCooldown();
            StartCoroutine(coroutineTextCooldown);
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            this.playerInput.IsSkillInUse(false, skillNumber);
            this.StopAllCoroutines();
            // A dash cut short is undone as Surf's end does (its gravity on portal entry; a
            // revive's START gives that back).
            this.meshRenderer.enabled = true;
            playerComponents.Body.EnableSoftBody(true);
            this.boxWeapon.SetActive(false);
            // Refilling here means an interrupted dash also removes any wait for stacks.
            this.CurrentStack = this.maxStack;
        }

        public int CurrentStack
        {
            get { return currentStack; }
            // Nothing clamps the value. IsAvailable's check for more than zero keeps a decrement
            // from going below zero.
            set
            {
                currentStack = value;
                if (currentStack == 0)
                {
                    this.textStack.text = string.Empty;
                    this.ShowCooldownUI();
                }
                else
                    this.textStack.text = currentStack.ToString();
            }
        }

        /// <summary>
        /// Silent shout has no effect on this skill.
        /// </summary>
        protected override void SilentShoutCallback(float duration)
        {
        }
    }
}

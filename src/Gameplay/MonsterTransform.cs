/*
 * A transformation skill. On trigger, the player becomes unhittable, the movement animator is
 * switched to the monster model, and an effect and sound play. After 0.5 s the base attack
 * cooldown is overridden, the character model and controller are swapped for the monster's, and
 * the speed factor is applied. DeactiveSkill first restores the base attack data and then runs
 * TransformToNormal, which reverses these steps after the same delay and rebinds controls and
 * attack listeners. Game-state changes and silent shout end the skill early, and they use the
 * monster model's active flag to tell whether the swap has happened yet.
 */
namespace Gameplay
{
    using Skill;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MonsterTransform : CharacterSkill
    {
        [Header("Override Attack Cooldown")]
        [SerializeField]
        private float overrideBaseAttackCooldown;

        public float speedUpFactor;

        public ParticleSystem fxTransform;

        public List<AudioSource> asSFXStepBull;

        GameStateManager gameStateManager;

        public GameObject characterModel;

        Animator animMonster;

        public PlayerMovement playerMovement;

        public MonsterController monsterController;
        public PlayerHealth playerHealth;

        /// <summary>
        /// The transform coroutine is stored so SilentShoutCallback can stop it alone, without
        /// touching other coroutines.
        /// </summary>
        IEnumerator transformerCoroutine;

        protected override void Awake()
        {
            base.Awake();
            CacheComponent();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void CacheComponent()
        {
            // The child is looked up by name, so a model without a "Monster Model" child makes
            // Awake throw.
            this.animMonster = this.transform.Find("Monster Model").GetComponent<Animator>();
            this.gameStateManager = ComponentCacher.Instance.GameStateManager;
        }

        //skill trigger
        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                base.OnTriggerSkill();
                StartCoroutine(this.transformerCoroutine = this.TransformerCoroutine());
            }
        }

        IEnumerator TransformerCoroutine()
        {
            // Immunity is set before the delay, so the 0.5 s transformation window is protected
            // too.
            this.playerComponents.Stat.CanBeHit = false;
            playerMovement.GetAnimatorComponent(this.animMonster.gameObject);
            this.fxTransform.Play();
            SoundManager.Instance.MakeSFXPlayerSound((int)SoundManager.PlayerSFX.ThetOn);
            yield return new WaitForSeconds(0.5f);
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            this.SetCharacterModelActivitive(false);
            this.SetMonsterModelActivitive(true);
            this.gameStateManager.InvokeSpeedyEvent(this.speedUpFactor, false);
            SoundManager.Vibrate();
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            // The normal attack data comes back at once, while the model swap waits for
            // TransformToNormal's delay.
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            StartCoroutine(this.TransformToNormal());
        }

        IEnumerator TransformToNormal()
        {
            this.fxTransform.Play();
            SoundManager.Instance.MakeSFXPlayerSound((int)SoundManager.PlayerSFX.ThetOn);
            yield return new WaitForSeconds(0.5f);
            playerMovement.GetAnimatorComponent(this.characterModel);
            this.playerInput.SetSkillControlButton();
            this.SetCharacterModelActivitive(true);
            this.SetMonsterModelActivitive(false);
            this.gameStateManager.InvokeSpeedyEvent(1f, false);

            // Immunity ends only after the delay and model swap, so the player stays protected
            // through the reverse animation.
            this.playerComponents.Stat.CanBeHit = true;

            // Controls and the attack listener are bound again only after the character model and
            // controller are active.
            this.stickmanController.SetPlayerActionControl();

            this.stickmanController.playerBaseAttack.SetPlayerAttackListener();

        }

        #region GAME EVENT SETTER
        void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    // Portal and boss finish call the base interrupt directly and then do their
                    // own restoring in OnComingInPortal. Revive runs only the base interrupt.
                    base.SuddenInterruptSkill();
                    this.OnComingInPortal();
                    ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
                    break;
                case GameState.FINISHBOSS:
                    base.SuddenInterruptSkill();
                    this.OnComingInPortal();
                    // Only boss finish resets the speed here; OnComingInPortal leaves speed alone.
                    this.gameStateManager.InvokeSpeedyEvent(1f, false);
                    ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
                    break;
                case GameState.REBORN:
                    base.SuddenInterruptSkill();
                    break;
            }
        }

        /// <summary>
        /// The model and its controller are always switched together, so only the visible body
        /// takes input.
        /// </summary>
        void SetCharacterModelActivitive(bool active)
        {
            this.characterModel.SetActive(active);
            this.stickmanController.enabled = active;

        }

        void SetMonsterModelActivitive(bool active)
        {
            this.animMonster.gameObject.SetActive(active);
            this.monsterController.enabled = active;
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            this.StopAllCoroutines();
            // The animator and hit immunity are taken at the start, before the swap, so they come
            // back either way. An active monster model marks the transformed state: the models,
            // speed and base attack cooldown are then restored as TransformToNormal does.
            playerMovement.GetAnimatorComponent(this.characterModel);
            if (this.animMonster.gameObject.activeSelf)
            {
                this.SetCharacterModelActivitive(true);
                this.SetMonsterModelActivitive(false);
                ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
                this.gameStateManager.InvokeSpeedyEvent(1f, false);
            }
            this.playerComponents.Stat.CanBeHit = true;
        }

        /// <summary>
        /// Unlike SuddenInterruptSkill, this method restores no speed or base attack data; its
        /// callers handle those.
        /// </summary>
        void OnComingInPortal()
        {
            // A transform still in its 0.5 s delay is stopped too, with the animator it took.
            this.StopAllCoroutines();

            playerMovement.GetAnimatorComponent(this.characterModel);

            if (this.animMonster.gameObject.activeSelf)
            {
                // These rebinds run only when the monster model is active, meaning the swap had
                // finished.
                this.stickmanController.SetPlayerActionControl();

                this.playerInput.SetSkillControlButton();

                this.stickmanController.playerBaseAttack.SetPlayerAttackListener();



                this.playerComponents.Stat.CanBeHit = true;

                this.SetCharacterModelActivitive(true);
                this.SetMonsterModelActivitive(false);
            }
        }
        #endregion

        /// <summary>
        /// An index outside asSFXStepBull throws. Nothing plays while sound is off.
        /// </summary>
        public void MakeStepBullSFX(int index)
        {
            if (SoundManager.soundOn)
            {
                this.asSFXStepBull[index].Play();
            }
        }

        /// <summary>
        /// This acts only while this skill is in use. It ends the duration, clears the in-use flag
        /// and always runs the full reversal, even if the swap had not happened yet.
        /// </summary>
        protected override void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) return;

            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // A transform still in its delay must not swap, speed up or override the cooldown later.
            StopCoroutine(this.transformerCoroutine);

            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            StartCoroutine(this.TransformToNormal());
        }

    }

}

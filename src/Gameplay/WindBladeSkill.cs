/*
 * Turns melee hits into projectiles while the skill is active. On trigger it disables the weapon
 * box, adds fireBladeEvent to the model's damage events, and overrides the base attack cooldown
 * (0.2 s by default). Each time the event fires, FireBlade takes an inactive blade from the pool
 * that matches the static BladeNumber. It places the blade at an offset from the stickman and
 * moves it right every frame until it is 10 units past the camera, then hides it. Deactivation,
 * interrupts and silent shout undo the swap and restore attack data, and game-state changes also
 * hide every blade.
 */
namespace Gameplay
{
    using Skill;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    // wind blade skill
    public class WindBladeSkill : CharacterSkill
    {
        /// <summary>
        /// Blade speed is in units per second along the blade's own right axis.
        /// </summary>
        public float bladeSpeed;

        Transform transformStickman;

        public BoxCollider2D weaponBox2D;

        public AnimationEventTrigger animModelStickEvent;

        Transform transCam;

        // pool
        [SerializeField]
        private List<Transform> blade1Pool;
        [SerializeField]
        private List<Transform> blade2Pool;

        // event when attack that will generate bullet
        public UnityEvent fireBladeEvent;

        //override player's attack cooldown
        [Header("Override Attack Cooldown")]
        [SerializeField]
        private float overrideBaseAttackCooldown = 0.2f;

        protected override void Awake()
        {
            base.Awake();
            this.GetComponents();
            // FireBlade is attached once here; after that the skill only adds and removes the
            // event object from the model's list.
            this.fireBladeEvent.AddListener(this.FireBlade);
            // Blades are unparented so they move in world space, independent of the player.
            this.GenerateBullet();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GetComponents()
        {
            this.transformStickman = stickmanController.transform;
            // Camera.main must exist when Awake runs, or this throws.
            this.transCam = Camera.main.transform;
        }

        private void GenerateBullet()
        {
            for (int index = 0; index < blade1Pool.Count; index++)
            {
                blade1Pool[index].parent = null;
            }
            for (int index = 0; index < blade2Pool.Count; index++)
            {
                blade2Pool[index].parent = null;
            }
        }

        protected override void OnTriggerSkill()
        {
            if (this.IsAvailable())
            {
                base.OnTriggerSkill();
                // This only swaps melee damage for blade firing.
                this.StartWindBlade();
            }
        }

        private void StartWindBlade()
        {
            this.InactiveNornalAttackEvent();
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            this.ReactiveNormalAttackEvent();
        }

        // callback for changing game state
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    this.SuddenInterruptSkill();
                    // This starts after SuddenInterruptSkill's StopAllCoroutines, so it still runs
                    // and hides the blades whose movement coroutines were just stopped.
                    StartCoroutine(this.DeactiveAllBlade());
                    break;
                case GameState.FINISHBOSS:
                    this.SuddenInterruptSkill();
                    StartCoroutine(this.DeactiveAllBlade());
                    break;
                case GameState.REBORN:
                    this.SuddenInterruptSkill();
                    StartCoroutine(this.DeactiveAllBlade());
                    break;
            }
        }

        private void InactiveNornalAttackEvent()
        {
            this.weaponBox2D.enabled = false;
            // While the event is in the list, each melee damage frame from the animation fires a
            // blade.
            this.animModelStickEvent.makeDamageEvents.Add(this.fireBladeEvent);
        }

        private void ReactiveNormalAttackEvent()
        {
            this.weaponBox2D.enabled = true;
            this.animModelStickEvent.makeDamageEvents.Remove(this.fireBladeEvent);
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            // Stopping all coroutines freezes any blades in flight where they are, until
            // DeactiveAllBlade hides them.
            this.StopAllCoroutines();
            this.ReactiveNormalAttackEvent();
            this.playerInput.IsSkillInUse(false, skillNumber);
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
        }

        IEnumerator DeactiveAllBlade()
        {
            for (int index = 0; index < blade1Pool.Count; index++)
            {
                blade1Pool[index].gameObject.SetActive(false);
            }
            // The second pool is hidden one fixed update after the first.
            yield return new WaitForFixedUpdate();
            for (int index = 0; index < blade2Pool.Count; index++)
            {
                blade2Pool[index].gameObject.SetActive(false);
            }
        }
        #region GENERATE BLADE

        public void FireBlade()
        {
            // Only values 1 and 2 fire a blade; any other value fires nothing.
            switch (StickmanController.BladeNumber)
            {
                case 1:
                    // If every blade in the pool is active, the loop ends without firing.
                    for (int index = 0; index < blade1Pool.Count; index++)
                    {
                        if (!blade1Pool[index].gameObject.activeSelf)
                        {
                            // A blade spawns 1 unit right of and 1 unit above the stickman, at z =
                            // 0.
                            blade1Pool[index].position = new Vector3(transformStickman.position.x + 1.0f, transformStickman.position.y + 1.0f, 0.0f);
                            blade1Pool[index].gameObject.SetActive(true);
                            StartCoroutine(HorizontalMoveBlade(blade1Pool[index]));
                            return;
                        }
                    }
                    break;
                case 2:
                    for (int index = 0; index < blade2Pool.Count; index++)
                    {
                        if (!blade2Pool[index].gameObject.activeSelf)
                        {
                            blade2Pool[index].position = new Vector3(transformStickman.position.x + 1.0f, transformStickman.position.y + 1.0f, 0.0f);
                            blade2Pool[index].gameObject.SetActive(true);
                            StartCoroutine(HorizontalMoveBlade(blade2Pool[index]));
                            return;
                        }
                    }
                    break;
            }

            }

        IEnumerator HorizontalMoveBlade(Transform blade)
        {
            while (true)
            {
                Vector3 bladePos = blade.position;
                // The limit follows the camera. For example, with the camera at x = 20 the blade
                // is hidden once it reaches x = 30. At a speed of 20 and 60 fps it moves about
                // 0.33 units per frame.
                if (bladePos.x < transCam.position.x + 10)
                {
                    blade.Translate(Vector3.right * bladeSpeed * Time.deltaTime);
                    yield return null;
                }
                else
                {
                    blade.gameObject.SetActive(false);
                    break;
                }
            }

        }
        #endregion

        /// <summary>
        /// This acts only while this skill is in use. It ends the duration, then restores melee
        /// damage and the base attack data.
        /// </summary>
        protected override void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) return;

            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);

            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            this.ReactiveNormalAttackEvent();

        }

    }
}

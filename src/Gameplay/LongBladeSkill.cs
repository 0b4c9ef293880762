/*
 * While active, sends the player's attack input to HitLongAttack, which sets the strike data,
 * fires the long blade trigger, picks the run or jump attack state and plays a sound. Awake looks
 * up the player's attack and movement components and registers FireBlade on fireBladeEvent;
 * invoking the event shows longWeapon. GenerateEffectOnHit shakes the camera and plays the first
 * idle ground effect, but only when the player is grounded. The exit paths (DeactiveSkill,
 * SuddenInterruptSkill, SilentShoutCallback and the game state handler) restore the base attack in
 * different combinations.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Gameplay;

namespace Gameplay
{
	public class LongBladeSkill : CharacterSkill
	{
        /// <summary>
        /// Found in Awake by searching the scene rather than through ComponentCacher.
        /// </summary>
        private PlayerBaseAttack playerBaseAttack;
        public GameObject longWeapon;
        public AnimationEventTrigger animModelStickEvent;
        /// <summary>
        /// Tried in order; the first effect that is not playing is started.
        /// </summary>
        public List<ParticleSystem> listEffectDir;

        /// <summary>
        /// Invoking it shows longWeapon through FireBlade, which is added as a listener in Awake.
        /// </summary>
        public UnityEvent fireBladeEvent;

        private PlayerMovement playerMovement;
        private CamFollow camFollow;

        private AudioSource aSFX;

        [Header("Override Attack Cooldown")]
        [SerializeField] private float overrideBaseAttackCooldown = 0.2f;

        private int longBladeRunAtkClip = Animator.StringToHash("Long Blade Run Atk");
        
        protected override void Awake()
        {
            base.Awake();
            GetComponents();
            fireBladeEvent.AddListener(FireBlade);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GetComponents()
        {
            aSFX = GetComponent<AudioSource>();
            // A PlayerBaseAttack and a PlayerMovement must be active in the scene when Awake runs,
            // because FindObjectOfType returns null when it finds none.
            playerBaseAttack = (PlayerBaseAttack)FindObjectOfType(typeof(PlayerBaseAttack));
            playerMovement = (PlayerMovement)FindObjectOfType(typeof(PlayerMovement));
            camFollow = ComponentCacher.Instance.CamFollow;
        }

        private void InitEffectDirt()
        {
            for (int i = 0; i < listEffectDir.Count; i++)
            {
                listEffectDir[i].transform.parent = null;
            }
        }

        protected override void OnTriggerSkill()
		{
            if (!IsAvailable()) return;
            
            base.OnTriggerSkill();

            // Unlike FireMultiSwordSkill, this skill removes the current listener before adding
            // its own.
            playerInput.RemoveCharacterAttackListener();
            
            playerInput.AddCharacterAttackListener(HitLongAttack);
            playerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);   
		}

        private void HitLongAttack()
        {
            if (!CheckForValidToHitAttack())
            {
                return;
            }

            // Always blade 1 here, and the strike is flagged as soon as input arrives rather than
            // from a callback.
            StickmanController.BladeNumber = 1;
            StickmanController.isStrikeHit = true;
            stickmanController.anim.SetTrigger(longBladeRunAtkClip);
            if (playerMovement.isGrounded)
            {
                stickmanController.CurrentState = stickmanController.runAttackState;
            }
            else
            {
                stickmanController.CurrentState = stickmanController.jumpAttackState;
            }
            playerBaseAttack.ShowCooldownUI();
            
            if (SoundManager.soundOn) aSFX.Play();
        }


        public void GenerateEffectOnHit()
        {
            // An airborne hit gives no shake and no effect.
            if (!playerMovement.isGrounded) return;
            camFollow.ShakeOnHit();
            for (int i = 0; i < listEffectDir.Count; i++)
            {
                
                // If every effect is already playing, no new one starts.
                if (!listEffectDir[i].isPlaying)
                {
                    listEffectDir[i].Play();
                    return;
                }
            }
        }

        private  bool CheckForValidToHitAttack()
        {
            if (playerBaseAttack.CheckForValidToAttack())
            {
                return true;
            }
            
            return false;
        }

		protected override void DeactiveSkill()
		{
            base.DeactiveSkill();
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
		}

		private void GameStateCallback(GameState state)
		{
			switch(state)
			{
				case GameState.COMEINPORTAL:
					SuddenInterruptSkill();
                    // COMEINPORTAL and REBORN restore the base attack listener; FINISHBOSS leaves
                    // it off.
                    playerBaseAttack.SetPlayerAttackListener();
					break;
				case GameState.REBORN:
					SuddenInterruptSkill();
                    playerBaseAttack.SetPlayerAttackListener();
					break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
					break;
                case GameState.LOSE:
                    // On LOSE, only the pending attack trigger is cleared; the skill itself is not
                    // interrupted.
                    stickmanController.anim.ResetTrigger(longBladeRunAtkClip);
                    break;
			}
		}

		protected override void SuddenInterruptSkill()
		{
            base.SuddenInterruptSkill();
			// The base attack listener is not restored here; the caller does that where it is
			// needed.
			playerInput.IsSkillInUse(false, skillNumber);
			playerInput.RemoveCharacterAttackListener();
            StopAllCoroutines();
            playerBaseAttack.GetSkillData();
		}

        public void FireBlade()
        {
            longWeapon.SetActive(true);
        }
        
        protected override void SilentShoutCallback(float duration)
        {
            // Only acts while this skill is the one in use.
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
            
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // Ends the skill like DeactiveSkill does: removes this listener, then restores the
            // base attack handler and data.
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }
    }
}

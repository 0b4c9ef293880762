/*
 * Runs a timed tornado. While it lasts, the player cannot be hit, the base attack is locked, the
 * game runs at speedUpFactor, the main sound plays and the dynamic weapon collider pulses on and
 * off. TornadoCoroutine sets all of this up and rewrites the shared BladeNumber every half second
 * until duration runs out, but it undoes none of these effects itself. The tornado is ended
 * elsewhere: each exit path restores hitting and stops the sound and the tornado.
 * SuddenInterruptSkill resets the speed and the attack lock only while the weapon is still active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class TornadoSwordSkill : CharacterSkill
    {
        public GameObject characterModel;
        public UnityEvent activeTornado;
        public UnityEvent deActiveTornado;
        public BoxCollider2D dynamicWeapon;
        
        /// <summary>
        /// Passed to InvokeSpeedyEvent when the tornado starts; the exit paths pass 1 instead.
        /// </summary>
        [SerializeField] private float speedUpFactor = 1.5f;
        
        protected override void Awake()
        {
            base.Awake();
            // Subscribed for the object's lifetime; OnDestroy unsubscribes.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        protected override void OnTriggerSkill()
        {
            if (!IsAvailable()) return;
            
            base.OnTriggerSkill();
            
            StartCoroutine(TornadoCoroutine());
        }

        private IEnumerator TornadoCoroutine()
        {
            // These effects are undone by DeactiveSkill, SilentShoutCallback, the FINISHBOSS
            // branch or SuddenInterruptSkill.
            playerComponents.Stat.CanBeHit = false;
            ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack(true);
            activeTornado.Invoke();
            // The loop checks dynamicWeapon before enabling it. If the weapon's object is not
            // active after activeTornado runs, the loop exits without any pulse.
            StartCoroutine(MakeDynamicAttack());
            
            SoundManager.PlaySound(mainSound);
            ComponentCacher.Instance.GameStateManager.InvokeSpeedyEvent(speedUpFactor, false);
            
            var timeLeft = duration;
            while (timeLeft > 0)
            {
                // Random.Range(3, 5) on ints gives 3 or 4, and the value is refreshed every half
                // second.
                StickmanController.BladeNumber = Random.Range(3, 5);
                // Example: duration 2 gives four passes (2, 1.5, 1, 0.5). After that the loop
                // ends, but the tornado stays on until an exit path runs.
                timeLeft -= 0.5f;
                yield return new WaitForSeconds(0.5f);
            }
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            StopTheTornado();
            SoundManager.StopSound(mainSound);
            ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack(false);
        }

        private void StopTheTornado()
        {
            deActiveTornado.Invoke();
            playerComponents.Stat.CanBeHit = true;
            // A factor of 1 returns the game to normal speed.
            ComponentCacher.Instance.GameStateManager.InvokeSpeedyEvent(1, false);
        }

		private void GameStateCallback(GameState state)
		{
			switch(state)
			{
				case GameState.COMEINPORTAL:
					SuddenInterruptSkill();
					break;
				case GameState.REBORN:
					SuddenInterruptSkill();
					break;
				case GameState.FINISHBOSS:
                    // A boss finish resets speed and the attack lock here, whether or not the
                    // tornado runs.
                    StopAllCoroutines();
					deActiveTornado.Invoke();
                    SoundManager.StopSound(mainSound);
					playerInput.IsSkillInUse(false, skillNumber);
                    ComponentCacher.Instance.GameStateManager.InvokeSpeedyEvent(1, false);
                    playerComponents.Stat.CanBeHit = true;
                    ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack(false);
					break;
			}
		}

		protected override void SuddenInterruptSkill()
		{
			base.SuddenInterruptSkill();
			StopAllCoroutines();
            // A tornado cut short (its weapon is out only while it spins) gives back the speed
            // and the base attack, as DeactiveSkill does.
            if (dynamicWeapon.gameObject.activeInHierarchy)
            {
                ComponentCacher.Instance.GameStateManager.InvokeSpeedyEvent(1, false);
                ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack(false);
            }
            playerComponents.Stat.CanBeHit = true;
			deActiveTornado.Invoke();
            SoundManager.StopSound(mainSound);
			playerInput.IsSkillInUse(false, skillNumber);
		}

        IEnumerator MakeDynamicAttack()
        {
            // The collider is on for 0.15 s and off for 0.15 s, so hits land in pulses about 0.3 s
            // apart. The loop condition is checked after the off phase, so a normal exit leaves
            // the collider disabled.
            while (dynamicWeapon.gameObject.activeInHierarchy)
            {
                dynamicWeapon.enabled = true;
                yield return new WaitForSeconds(0.15f);
                dynamicWeapon.enabled = false;
                yield return new WaitForSeconds(0.15f);
            }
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
            // Besides ending the duration, this clears the same state as DeactiveSkill: tornado,
            // hit flag, speed, sound and attack lock.
            StopTheTornado();
            SoundManager.StopSound(mainSound);
            ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack(false);
        }
    }
}

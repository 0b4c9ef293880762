/*
 * Runs a flight skill. On trigger the player becomes unhittable, loses gravity and is tweened to
 * height zero. When the tween finishes, a weapon appears, a demo hand sweeps back and forth to
 * show the swipe, and the main sound plays. While the skill is up, swipe gestures move a detached
 * trail to the finger, and each MakeAriaWave call plays a wave effect and sends one pooled damage
 * collider sliding right, rate-limited by delayWave. DeactiveSkill, SuddenInterruptSkill and
 * SilentShoutCallback each restore hittability, swipe listeners, fly state and gravity, and
 * REBORN, COMEINPORTAL or FINISHBOSS stop coroutines and interrupt the skill.
 */
using System.Collections;
using System.Collections.Generic;
using Mad2D;
using Mad.Core;
using Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class CrescendoSkill : CharacterSkill
    {
        [SerializeField]
        private PlayerHealth playerHealth;

        [SerializeField]
        private Transform trail;

        [SerializeField]
        private Transform weapon;

        [SerializeField]
        private Transform demoHand;

        [SerializeField]
        private Animator playerAnim;

        [SerializeField]
        private ParticleSystem waveEffect;

        /// <summary>
        /// World point of the latest swipe, with 5 passed as the depth to GetTouchToWorldPoint.
        /// </summary>
        private Vector3 fingerPosition = Vector3.zero;
        /// <summary>
        /// Pool of damage colliders: an inactive one counts as free, and MakeDamageColliderWave
        /// takes the first free one.
        /// </summary>
        [SerializeField]
        private List<Transform> colliderWave;
        /// <summary>
        /// Seconds MakeAriaWave stays locked after a wave before RefreshWave allows the next one.
        /// </summary>
        [SerializeField]
        private float delayWave = 0.2f;
        private int flyClip = Animator.StringToHash("Play Fly");
        private bool isAbleToSwipe = true;
        /// <summary>
        /// Kept so the interrupt paths can kill the climb before its OnComplete brings out the
        /// weapon and the demo.
        /// </summary>
        private Tweener flyTween;

        protected override void Awake()
        {
            base.Awake();
            GameStateManager.gameStateChanged += GameStateCallback;
            // Unparenting lets On_Swipe place the trail in world space without it being carried
            // along with its former parent.
            trail.parent = null;
            var trailRender = trail.GetComponent<TrailRenderer>();
            trailRender.sortingLayerName = "Main";
            trailRender.sortingOrder = 3;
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
            // Puts the stickman in its none state for the flight; the ending paths leave it
            // through EndFlyState.
            stickmanController.CurrentState = stickmanController.noneState;
            InvokeShieldCoroutine();
        }
        private void InvokeShieldCoroutine()
        {
            // Invulnerability starts here and is restored in DeactiveSkill, SuddenInterruptSkill
            // and SilentShoutCallback.
            playerComponents.Stat.CanBeHit = false;
            SubscribeSwipeEvent();
            playerAnim.ResetTrigger(HashAnim.runHashAnim);
            playerAnim.SetTrigger(flyClip);
            // Zero gravity and zero velocity keep physics from pulling against the tween while it
            // moves the player to y 0 over one second.
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(0f);
            playerComponents.PlayerMovement.Velocity = Vector2.zero;
            flyTween = ComponentCacher.PlayerTrans.DOMoveY(0f, 1f).OnComplete(()=>{
                weapon.gameObject.SetActive(true);
                StartCoroutine(DoSwipeDemoCoroutine());
                SoundManager.PlaySound(mainSound);
            });
        }

        private IEnumerator DoSwipeDemoCoroutine()
        {
            // Each leg covers 3 units at 20 units per second, about 0.15 s, so the three sweeps
            // take roughly 0.45 s before the 0.5 s pause and the hand is hidden.
            demoHand.localPosition = new Vector3(-1.5f, 0, 0);
            demoHand.gameObject.SetActive(true);
            while (demoHand.localPosition.x < 1.5f)
            {
                demoHand.Translate(new Vector3(1, 0, 0) * 20 * Time.deltaTime);
                yield return null;
            }
            while (demoHand.localPosition.x > -1.5f)
            {
                demoHand.Translate(new Vector3(-1, 0, 0) * 20 * Time.deltaTime);
                yield return null;
            }
            while (demoHand.localPosition.x < 1.5f)
            {
                demoHand.Translate(new Vector3(1, 0, 0) * 20 * Time.deltaTime);
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            demoHand.gameObject.SetActive(false);
        }
        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            playerComponents.Stat.CanBeHit = true;
            // Clears the shared strike flag that MakeDamageColliderWave sets.
            StickmanController.isStrikeHit = false;
            stickmanController.EndFlyState();
            weapon.gameObject.SetActive(false);
            UnsubscribeSwipeEvent();
            SoundManager.StopSound(mainSound);
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);

        }
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.REBORN:
                case GameState.COMEINPORTAL:
                case GameState.FINISHBOSS:
                    // Coroutines stop first so no demo sweep or collider slide keeps running after
                    // the interrupt.
                    StopAllCoroutines();
                    SuddenInterruptSkill();
                    break;
            }
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            // A flight cut short (its trail is out only while flying) is ended as DeactiveSkill
            // does, and its climb is killed before it brings the weapon out.
            flyTween.Kill();
            if (trail.gameObject.activeSelf)
            {
                playerComponents.Stat.CanBeHit = true;
                UnsubscribeSwipeEvent();
                stickmanController.EndFlyState();
                playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);
            }
            playerInput.IsSkillInUse(false, skillNumber);
            DeactivateSkillComponent();
            SoundManager.StopSound(mainSound);
        }

        protected override void SilentShoutCallback(float duration)
        {
            // Acts only while this skill is the one in use; it also ends the duration timer before
            // undoing the flight setup.
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) return;
            durationSkillManager.KillCharacterDurationSkill();
            flyTween.Kill();
            playerInput.IsSkillInUse(false, skillNumber);
            playerComponents.Stat.CanBeHit = true;
            SoundManager.StopSound(mainSound);
            DeactivateSkillComponent();
            UnsubscribeSwipeEvent();
            stickmanController.EndFlyState();
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);
        }

        /// <summary>
        /// The lock starts even when no collider is free; RefreshWave is invoked by its name as a
        /// string, so renaming that method stops the unlock.
        /// </summary>
        public void MakeAriaWave()
        {
            if (isAbleToSwipe)
            {
                waveEffect.Play();
                MakeDamageColliderWave();
                isAbleToSwipe = false;
                Invoke("RefreshWave", delayWave);
            }
        }

        public void MakeDamageColliderWave()
        {
            // Random.Range with int bounds excludes the top, so BladeNumber becomes 1 or 2.
            StickmanController.BladeNumber = Random.Range(1, 3);
            StickmanController.isStrikeHit = true;
            // If every collider is already active, no collider is sent for this wave.
            for (var i = 0; i < colliderWave.Count; i++)
            {
                if (!colliderWave[i].gameObject.activeSelf)
                {
                    StartCoroutine(DoMoveDamageCollider(i));
                    break;
                }
            }
        }

        IEnumerator DoMoveDamageCollider(int colNUmber)
        { 
            colliderWave[colNUmber].localPosition = Vector3.zero;
            colliderWave[colNUmber].gameObject.SetActive(true);
            // At 30 units per second, reaching local x 12 takes about 0.4 s, after which the
            // collider deactivates and is free again.
            while (colliderWave[colNUmber].localPosition.x < 12)
            {
                colliderWave[colNUmber].Translate(Vector3.right * 30 * Time.deltaTime);
                yield return null;
            }
            colliderWave[colNUmber].gameObject.SetActive(false);
        }

        private void DeactivateSkillComponent()
        {
            for (var i = 0; i < colliderWave.Count; i++)
            {
                colliderWave[i].gameObject.SetActive(false);
            }
            weapon.gameObject.SetActive(false);
            trail.gameObject.SetActive(false);
        }
        private void SubscribeSwipeEvent()
        {
            EasyTouch.On_SwipeStart += On_SwipeStart;
            EasyTouch.On_Swipe += On_Swipe;
            trail.gameObject.SetActive(true);
        }

        private void UnsubscribeSwipeEvent()
        {
            EasyTouch.On_SwipeStart -= On_SwipeStart;
            EasyTouch.On_Swipe -= On_Swipe;
            trail.gameObject.SetActive(false);
        }

        private void On_Swipe(Gesture gesture)
        {
            // Only the trail follows the finger; the stored point is not used anywhere else.
            fingerPosition = gesture.GetTouchToWorldPoint(5f);
            trail.position = fingerPosition;
        }
        /// <summary>
        /// Subscribed and unsubscribed together with On_Swipe, but has no body.
        /// </summary>
        private void On_SwipeStart(Gesture gesture)
        {
        }
        private void RefreshWave()
        {
            isAbleToSwipe = true;
        }

    }

}

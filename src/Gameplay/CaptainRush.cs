/*
 * Dash skill with charges: each use spends one stack and runs a coroutine that pushes the player
 * right until a set distance is covered. During the dash the damage impacter is on, the player
 * can't be hit, gravity is zero and control is toggled; the end of the coroutine undoes all of it.
 * Portal entry, rebirth, and boss kill or finish interrupt a dash and refill stacks, and the boss
 * events also restore the player's state directly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class CaptainRush : CharacterSkill
    {
        [SerializeField] private float rushSpeed;
        [SerializeField] private float distance;

        [SerializeField] private Gameplay.Combat.SkillImpacter impacter;
        [SerializeField] private Text textStack;

        private Transform trans;
        [SerializeField] private ParticleSystem fxRush;
        private IEnumerator rushCoroutine;

        [SerializeField] private int currentStack = 5;
        [SerializeField] private int maxStack = 5;
        /// <summary>
        /// Setting 0 clears the label and shows the cooldown UI; any other value is shown, so 5 to
        /// 4 displays "4".
        /// </summary>
        public int CurrentStack
        {
            get
            {
                return currentStack;
            }
            set
            {
                currentStack = value;
                if (currentStack == 0)
                {
                    textStack.text = string.Empty;
                    ShowCooldownUI();
                }
                else
                {
                    textStack.text = currentStack.ToString();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            trans = playerComponents.Transform;
            GameStateManager.gameStateChanged += GameStateCallback;

            InitTextStack();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void InitTextStack()
        {
            // Replaces the field with a copy of the serialized text, placed on the skill icon at
            // offset (-15, 15).
            textStack = Instantiate(textStack);
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15, 15, 0);
            // Set after reparenting so the copy's scale doesn't come out changed by the new
            // parent.
            textStack.rectTransform.localScale = Vector3.one;
        }

        private void GameStateCallback(GameState gamestate)
        {
            switch (gamestate)
            {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    break;
                case GameState.KILLEDBOSS:
                case GameState.FINISHBOSS:
                    // Here the dash state is restored unconditionally, not only when the impacter
                    // is still active, and control stays locked.
                    if (rushCoroutine != null) StopCoroutine(rushCoroutine);
                    SuddenInterruptSkill();
                    SoundManager.StopSound(mainSound);
                    impacter.SetActive(false);
                    playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);
                    playerComponents.PlayerInput.SetLockControl(true);
                    fxRush.Stop();
                    break;
            }
        }

        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                // Kept so GameStateCallback can stop this dash.
                rushCoroutine = Rush();
                StartCoroutine(rushCoroutine);
                // Spent after the coroutine starts; the dash's first frame has already run.
                CurrentStack -= 1;
                PlayMainSound();
            }
        }

        private IEnumerator Rush()
        {
            impacter.SetActive(true);
            playerComponents.Stat.CanBeHit = false;
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(0f);
            playerComponents.PlayerInput.SetLockControl(false);
            fxRush.Play();
            playerAnimator.SetTrigger("Skill2");

            float d = distance;
            // Starts with a purely horizontal velocity; with zero gravity this keeps the player's
            // height.
            playerComponents.PlayerMovement.Velocity = new Vector2(playerComponents.PlayerMovement.currentSpeed, 0);
            while (d > 0)
            {
                // Example: distance 6 and rushSpeed 30 take 0.2 s, about 12 frames at 60 fps; the
                // last step can go slightly past the distance.
                d -= Time.deltaTime * rushSpeed;
                trans.position += Vector3.right * Time.deltaTime * rushSpeed;
                yield return null;
            }

            impacter.SetActive(false);
            playerComponents.Stat.CanBeHit = true;
            playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);
            playerComponents.PlayerInput.SetLockControl(true);
            fxRush.Stop();
            // Tells the player controller the attack is over, ending the dash animation state.
            playerComponents.PlayerController.OnFinishAttackAnim();
        }

        protected override bool IsAvailable()
        {
            // A dash needs no other skill in use and at least one stack.
            return !playerInput.isSkillInUse && CurrentStack > 0;
        }

        /// <summary>
        /// Stops every coroutine on this component, undoes a rush it cut short (its impacter is
        /// out only while rushing) as the rush's own end does, and refills stacks to max.
        /// </summary>
        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            fxRush.Stop();
            playerInput.IsSkillInUse(false, skillNumber);
            StopAllCoroutines();
            if (impacter.gameObject.activeSelf)
            {
                impacter.SetActive(false);
                playerComponents.Stat.CanBeHit = true;
                playerComponents.PlayerMovement.SetNormalGravityMultiplier(1f);
                playerComponents.PlayerInput.SetLockControl(true);
            }
            CurrentStack = maxStack;
        }

        protected override void OnSkillRefresh()
        {
            base.OnSkillRefresh();
            // Refills every stack at once, not one at a time.
            CurrentStack = maxStack;
        }
    }
}

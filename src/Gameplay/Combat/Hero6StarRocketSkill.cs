/*
 * Runs a hero skill that fires star rockets from a limited number of stacks, each rocket bursting
 * into a ring of fragments. Triggering the skill spends a stack, puts the controller in its none
 * state and starts the skill animation. FireStarRocket launches a pooled rocket, and when a rocket
 * explodes its onExploseAtPos event calls StarExploseAtPos, which launches pooled fragments around
 * the blast point. Spending the last stack starts the cooldown display, and OnSkillRefresh fills
 * the stacks back to maxStack. Rockets and fragments are reused once inactive, and new ones are
 * instantiated only when none are free.
 */
using Gameplay.Projectile;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.Combat
{
    public class Hero6StarRocketSkill : CharacterSkill
    {
        [SerializeField]
        private GameObject starRocketPrefab;

        [SerializeField]
        private Text textStackPrefab;

        /// <summary>
        /// Created in Awake as a child of the skill icon, so it exists before any stack change
        /// writes to it.
        /// </summary>
        private Text textStack;

        [Header("Rocket")]
        [SerializeField]
        private Transform launchPos;

        [SerializeField]
        private GameObject rocketFragmentPrefab;

        /// <summary>
        /// Serialized starting count. OnSkillRefresh later overwrites it with maxStack.
        /// </summary>
        [SerializeField]
        private int currentStack = 5;

        [SerializeField]
        private int maxStack = 5;

        private List<StarRocketProjectile> starRocketPool = new List<StarRocketProjectile>();

        [SerializeField]
        private float speedMultiplier = 2;

        [SerializeField]
        private float timeLife = 0.5f;

        [Header("Fragment")]
        [SerializeField]
        private int numberOfFragment = 8;

        private List<StarRocketFragment> fragmentPool = new List<StarRocketFragment>();

        [SerializeField]
        private float fragTimeLife = 1;

        [SerializeField]
        private float fragSpeedMultiplier = 2;

        public int CurrentStack
        {
            get
            {
                return currentStack;
            }
            set
            {
                currentStack = value;
                // At zero the counter text is cleared and the cooldown display starts, so the
                // cooldown begins when the last stack is spent. IsAvailable stops the count from
                // going negative.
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
            InitTextStack();
        }

        private void InitTextStack()
        {
            textStack = Instantiate(textStackPrefab);
            // Setting parent directly keeps the world position. The anchored offset and scale are
            // therefore set afterwards to pin the counter at (-15, 15) from the icon's anchor.
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15f, 15f);
            textStack.rectTransform.localScale = Vector3.one;
        }

        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                // The stack is spent before the animation starts, so the counter drops as soon as
                // the skill is triggered.
                CurrentStack--;
                stickmanController.CurrentState = stickmanController.noneState;
                playerAnimator.SetTrigger(HashAnim.skill2HashAnim);
            }
        }

        protected override bool IsAvailable()
        {
            // Refused while any skill is flagged in use or when no stacks remain. This skill does
            // not set the in-use flag itself.
            return !playerInput.isSkillInUse && CurrentStack > 0;
        }

        public void FireStarRocket()
        {
            var rocket = GetRocketProjectTile();
            if (rocket != null)
            {
                // Rocket speed follows the hero's current running speed. For example, a
                // currentSpeed of 6 with a speedMultiplier of 2 launches at 12.
                rocket.Launch(launchPos.position, Vector2.right, playerComponents.PlayerMovement.currentSpeed * speedMultiplier, timeLife);
            }
            PlayMainSound();
        }

        private StarRocketProjectile GetRocketProjectTile()
        {
            foreach (var item in starRocketPool)
            {
                if (!item.IsActive())
                {
                    return item;
                }
            }

            // The explosion handler is attached only when a rocket is created, so each pooled
            // rocket has it exactly once. The pool never shrinks.
            var obj = Instantiate(starRocketPrefab);
            var rocket = obj.GetComponent<StarRocketProjectile>();
            starRocketPool.Add(rocket);
            rocket.onExploseAtPos += StarExploseAtPos;
            return rocket;
        }

        private void StarExploseAtPos(Vector3 pos)
        {
            // Fragments start pointing straight up (90 degrees) and step 45 degrees apart. With 8
            // fragments the angles run 90, 135, … 405, a full evenly spaced ring; with 4 fragments
            // only 90 to 225 are covered.
            int angle = 90;
            int offset = 45;
            float speed = playerComponents.PlayerMovement.currentSpeed * fragSpeedMultiplier;
            for (int i = 0; i < numberOfFragment; i++)
            {
                var fragment = GetFragment();
                if (fragment != null)
                {
                    Vector3 angleVector3 = new Vector3(0, 0, angle);
                    fragment.SetAngle(angleVector3);
                    // Rotating Vector2.right by the z angle gives the flight direction, so 90
                    // degrees sends the fragment up and 180 degrees sends it left.
                    Quaternion eulerRotation = Quaternion.Euler(angleVector3);
                    fragment.Launch(pos, eulerRotation * Vector2.right, speed, fragTimeLife);
                }
                angle += offset;
            }
        }

        private StarRocketFragment GetFragment()
        {
            foreach (var item in fragmentPool)
            {
                if (!item.IsActive())
                {
                    return item;
                }
            }

            var obj = Instantiate(rocketFragmentPrefab);
            var fragment = obj.GetComponent<StarRocketFragment>();
            fragmentPool.Add(fragment);
            return fragment;
        }

        protected override void OnSkillRefresh()
        {
            base.OnSkillRefresh();
            // Going through the property also redraws the counter text.
            CurrentStack = maxStack;
        }

        public void FinishAttackAnimation()
        {
            stickmanController.OnFinishAttackAnim();
        }
    }
}

/*
 * Runs a hero skill that launches ground tornadoes from a limited number of stacks. Each trigger
 * spends a stack and at once launches a pooled tornado along the ground at the hero's x position,
 * with no animation and no change of controller state. Spending the last stack clears the counter
 * and starts the cooldown display, and OnSkillRefresh fills the stacks back to maxStack. Tornadoes
 * are reused once inactive, and new ones are instantiated only when none are free.
 */
using System.Collections.Generic;
using Gameplay.Projectile;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class IchigoTornado : CharacterSkill
    {
        [SerializeField]
        private GameObject tornadoPrefab;

        [SerializeField]
        private Text textStackPrefab;

        private Text textStack;

        [SerializeField]
        private int currentStack = 5;

        [SerializeField]
        private int maxStack = 5;

        /// <summary>
        /// Grows as needed and never shrinks.
        /// </summary>
        private List<Projectile.Projectile> tornadoPool = new List<Projectile.Projectile>();

        [Header("Rocket")]
        [SerializeField]
        private float speedMultiplier = 2;

        [SerializeField]
        private float timeLife = 0.5f;

        public int CurrentStack
        {
            get
            {
                return currentStack;
            }
            set
            {
                currentStack = value;
                // At zero the counter text is cleared and the cooldown display starts. IsAvailable
                // stops the count from going negative.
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
            // Setting parent directly keeps the world position, so the offset and scale set below
            // place the counter at the icon's corner.
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15f, 15f);
            textStack.rectTransform.localScale = Vector3.one;
        }

        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                // The stack is spent before the launch, so the last stack both fires a tornado and
                // starts the cooldown.
                CurrentStack--;
                LaunchTornado();
            }
        }

        protected override bool IsAvailable()
        {
            // Refused while any skill is flagged in use or when no stacks remain.
            return !playerInput.isSkillInUse && CurrentStack > 0;
        }

        public void LaunchTornado()
        {
            var tornado = GetATornado();
            if (tornado != null)
            {
                // Uses the hero's x, the fixed ground height for y, and 0 for z.
                Vector3 pos = new Vector3(playerComponents.Transform.position.x, Ground.groundHeight);
                // Speed follows the hero's running speed. For example, a currentSpeed of 6 with a
                // multiplier of 2 gives 12.
                tornado.Launch(pos, Vector2.right, playerComponents.PlayerMovement.currentSpeed * speedMultiplier, timeLife);
            }
            PlayMainSound();
        }

        private Projectile.Projectile GetATornado()
        {
            foreach (var item in tornadoPool)
            {
                if (!item.IsActive())
                {
                    return item;
                }
            }

            // Runs only when every pooled tornado is active.
            var obj = Instantiate(tornadoPrefab);
            var tornado = obj.GetComponent<Projectile.Projectile>();
            tornadoPool.Add(tornado);
            return tornado;
        }

        protected override void OnSkillRefresh()
        {
            base.OnSkillRefresh();
            CurrentStack = maxStack;
        }
    }
}

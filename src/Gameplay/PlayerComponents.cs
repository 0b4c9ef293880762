/*
 * Looks up the player's sibling components once, in the GetComponents override, and exposes them
 * as read-only properties, so other code reaches all of them through one object. playerBaseAttack
 * and playerAnimator are assigned in the inspector, not looked up. On destroy, the body's soft
 * body is removed from the impactable registry.
 */
using DG.Tweening;
using Gameplay.Audio;
using Gameplay.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class PlayerComponents : Character.Character
    {
        private PlayerMovement playerMovement;
        private PlayerInput playerInput;
        private PlayerScoreManager playerScoreManager;
        private PlayerGoldManager playerGoldManager;
        private StickmanController stickmanController;
        private PlayerHealth playerHealth;

        [SerializeField]
        private PlayerBaseAttack playerBaseAttack;

        [SerializeField]
        private Animator playerAnimator;
        private Rigidbody2D rigid2D;
        public PlayerMovement PlayerMovement => playerMovement;
        public PlayerInput PlayerInput => playerInput;
        public PlayerScoreManager PlayerScoreManager => playerScoreManager;
        public PlayerGoldManager PlayerGoldManager => playerGoldManager;
        public StickmanController PlayerController => stickmanController;
        public PlayerHealth PlayerHealth => playerHealth;
        public PlayerBaseAttack PlayerBaseAttack => playerBaseAttack;
        /// <summary>
        /// Returns the body pivot's transform, not this component's own Transform.
        /// </summary>
        public Transform Transform => body.BodyPivot;
        public Animator PlayerAnimator => playerAnimator;
        public Rigidbody2D Rigid2D => rigid2D;

        protected override void GetComponents()
        {
            base.GetComponents();
            playerMovement = GetComponent<PlayerMovement>();
            playerInput = GetComponent<PlayerInput>();
            playerScoreManager = GetComponent<PlayerScoreManager>();
            playerGoldManager = GetComponent<PlayerGoldManager>();
            playerHealth = GetComponent<PlayerHealth>();
            stickmanController = GetComponent<StickmanController>();
            rigid2D = GetComponent<Rigidbody2D>();
            // Runs after every lookup, so any property the controller reads from this object is
            // already set.
            stickmanController.CacheComponents(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the body's soft body from DefinedImpactableObject so the registry no longer
            // lists this destroyed body.
            DefinedImpactableObject.RemoveImpactableObject(body.SoftBody);
        }
    }
}

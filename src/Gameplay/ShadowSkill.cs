/*
 * A shadow-clone skill. On trigger, this object's BoxCollider2D detector is reset to local zero,
 * enabled, and tweened 10 units along local X over 0.3 s. Each character collider it enters gets a
 * pooled shadow clone that attacks at that body's pivot. Deactivation, silent shout and any
 * interrupt disable the detector, and the portal, revive and boss-finish states all go through
 * SuddenInterruptSkill.
 */
namespace Gameplay
{
    using Skill;
    using DG.Tweening;
    using Gameplay.Combat;
    using System.Collections.Generic;
    using UnityEngine;

    public class ShadowSkill : CharacterSkill
    {
        private float durationLeft;

        [SerializeField]
        private GameObject shadowClone;
        private BoxCollider2D detecter;

        /// <summary>
        /// Clones are reused once inactive, so the pool only grows to the largest number active at
        /// one time.
        /// </summary>
        List<TheShadowController> clonePool = new List<TheShadowController>();

        protected override void Awake()
        {
            base.Awake();
            GameStateManager.gameStateChanged += GameStateCallback;
            // The detector sits on this GameObject, so moving detecter.transform moves this skill
            // object itself.
            this.detecter = GetComponent<BoxCollider2D>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    break;
            }
        }

        protected override void OnTriggerSkill()
        {
            if (this.IsAvailable())
            {
                base.OnTriggerSkill();
                this.StartShadowBattle();
            }
        }

        void StartShadowBattle()
        {
            
            // Resetting to zero first means a repeat trigger sweeps from the origin, not from
            // where the last tween stopped at X = 10.
            detecter.transform.localPosition = Vector3.zero;
            detecter.enabled = true;

            detecter.transform.DOLocalMoveX(10, 0.3f);
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();

            // Deactive detecter
            this.detecter.enabled = false;
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            this.detecter.enabled = false;
        }

        protected override void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) return;

            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);

            this.durationLeft = 0;
            this.detecter.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            // Only hits that resolve to an impactable with character components spawn a clone;
            // other colliders are ignored.
            IImpactableObject impactableObject = DefinedImpactableObject.GetImpactableObject(col);

            if (impactableObject != null && impactableObject.CharacterComponents != null)
            {
                GetClone().ShadowAttack(impactableObject.Body.BodyPivot);
            }

        }


      

        /// <summary>
        /// The lookup is a linear search for the first clone not active in the hierarchy. For
        /// example, if both of two pooled clones are active, a third is created, added and
        /// returned.
        /// </summary>
        TheShadowController GetClone()
        {
            int index;
            for (index = 0; index < clonePool.Count; index++)
            {
                if (!clonePool[index].IsActive())
                {
                    return clonePool[index];
                }
            }
            TheShadowController clone = Instantiate(shadowClone).GetComponent<TheShadowController>();
            clonePool.Add(clone);
            return clone;
        }
    }
}

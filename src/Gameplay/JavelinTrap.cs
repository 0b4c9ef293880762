/*
 * A moving trap that slides left at moveSpeed; when broken it stops, plays its break animation and
 * grants bonuses. Enabling it resets it to a live state: soft-body collider and damage impacter
 * on, velocity set, and idle animation playing. The base Trap routes TrapStat's onBroke here, and
 * the base OnBroke plays sound and vibration first. After that the collider and impacter are
 * switched off, so the trap no longer hits or gets hit. It hides itself once it passes the
 * camera's left edge.
 */
#region

using UnityEngine;

#endregion

namespace Gameplay {
    public class JavelinTrap : Trap {
        private Transform              trans;
        private Rigidbody2D            rigid2D;
        private BonusStuffGameplay     bonusStuffGameplay;
        public  float                  moveSpeed = 0;
        private Animator               brokeAnim;
        private const            string        broke       = "Broke";
        private const            string        idle        = "Idle";

        protected override void Awake() {
            base.Awake();
            trans             = transform;
            rigid2D           = GetComponent<Rigidbody2D>();
            brokeAnim         = GetComponentInChildren<Animator>();
            bonusStuffGameplay = GetComponent<BonusStuffGameplay>();
        }

        private void OnEnable() {
            trapBody.EnableSoftBody(true);
            impacter.SetActive(true);
            rigid2D.velocity = Vector2.left * moveSpeed;
            brokeAnim.Play(idle);
        }

        private void Update() {
            DeactiveOnPassScreen();
        }

        private void DeactiveOnPassScreen() {
            if (trans.position.x < ComponentCacher.CameraTrans.position.x - ComponentCacher.outScreenOffset) {
                gameObject.SetActive(false);
            }
        }

        protected override void OnBroke() {
            base.OnBroke();
            brokeAnim.Play(broke);
            trapBody.EnableSoftBody(false);
            impacter.SetActive(false);
            bonusStuffGameplay.PlusAllBonus();
            rigid2D.velocity = Vector2.zero;
        }
    }
}

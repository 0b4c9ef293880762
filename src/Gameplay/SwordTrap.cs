/*
 * A static trap that, when broken, plays a particle effect, hides its visual and grants bonuses.
 * Enabling it shows the visual and turns the soft-body collider and damage impacter back on, so a
 * reused instance starts in a live state. Breaks arrive through the base Trap's subscription to
 * TrapStat.onBroke. The trap deactivates once it falls behind the camera's left edge.
 */
#region

using UnityEngine;

#endregion

namespace Gameplay {
    public class SwordTrap : Trap {
        private Transform          trans;
        [SerializeField] private GameObject       visual;
        [SerializeField] private ParticleSystem   fxBroke;
        private BonusStuffGameplay bonusStuffGameplay;

        protected override void Awake() {
            base.Awake();
            trans             = transform;
            bonusStuffGameplay = GetComponent<BonusStuffGameplay>();
        }

        private void OnEnable() {
            visual.SetActive(true);
            trapBody.EnableSoftBody(true);
            impacter.SetActive(true);
        }

        private void Update() {
            DeactiveOnPassScreen();
        }

        private void DeactiveOnPassScreen() {
            var pos = trans.position;
            if (pos.x < ComponentCacher.CameraTrans.position.x - ComponentCacher.outScreenOffset) {
                gameObject.SetActive(false);
            }
        }
        
        protected override void OnBroke() {
            base.OnBroke();
            fxBroke.Play();
            visual.SetActive(false);
            trapBody.EnableSoftBody(false);
            impacter.SetActive(false);
            bonusStuffGameplay.PlusAllBonus();
        }
    }
}

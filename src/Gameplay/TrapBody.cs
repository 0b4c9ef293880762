/*
 * Exposes a trap's pivot, center and soft-body collider as an IBodyComponent. Enabling or
 * disabling the soft body toggles the collider's whole GameObject, not just the collider
 * component, so everything else on that object follows. The character lifecycle hooks are empty,
 * and a trap gets no character-specific setup through them.
 */
#region

using Gameplay.Character;
using UnityEngine;
using IComponent = Gameplay.Character.IComponent;

#endregion

namespace Gameplay {
    public class TrapBody : MonoBehaviour, IBodyComponent {
        [SerializeField] private Transform        bodyCenter;
        [SerializeField] private Transform        bodyPivot;
        [SerializeField] private BoxCollider2D    softBody;

        public virtual Transform BodyPivot {
            get { return bodyPivot; }
        }

        public virtual Transform BodyCenter {
            get { return bodyCenter; }
        }

        public virtual BoxCollider2D SoftBody {
            get { return softBody; }
        }

        public void EnableSoftBody(bool isEnable) {
            softBody.gameObject.SetActive(isEnable);
        }

        public void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }

        public void InitComponent(ICharacter character) {
        }

        public void OnAwakeComponent() {
        }

        public void OnEnableComponent() {
        }

        public void OnStartComponent() {
        }

        public void OnGameStateChanged(GameState gameState) {
        }
    }
}

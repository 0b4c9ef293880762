/*
 * A pooled shadow clone. ShadowAttack turns it on, places it 3 units left of the target at the
 * target's height with z set to 0, and fires one of two attack triggers at random. The clone
 * counts as busy while its GameObject is active in the hierarchy, which is what
 * ShadowSkill.GetClone checks.
 */
namespace Gameplay
{
    using UnityEngine;
    public class TheShadowController : MonoBehaviour
    {
        Animator anim;

        Transform trans;

        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }

        public void SetActive(bool isEnable)
        {
            gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// Awake runs no later than the SetActive(true) call in ShadowAttack, so anim and trans are
        /// set before they are used.
        /// </summary>
        private void Awake()
        {
            anim = GetComponent<Animator>();
            trans = transform;
        }

        public void DeactiveClone()
        {
            this.gameObject.SetActive(false);
        }

        public void ShadowAttack(Transform enemyTrans)
        {
            this.SetActive(true);
            trans.position = new Vector3(enemyTrans.position.x - 3, enemyTrans.position.y, 0);
            CorountineShadowAttack();
        }

        public void CorountineShadowAttack()
        {
            // The integer range excludes its upper bound, so this is 1 or 2. It is written to a
            // static that WindBladeSkill.FireBlade also reads.
            StickmanController.BladeNumber = Random.Range(1, 3);
            switch (StickmanController.BladeNumber)
            {
                case 1:
                    {
                        anim.SetTrigger(HashAnim.atk1HashAnim);
                    }
                    break;
                case 2:
                    {
                        anim.SetTrigger(HashAnim.atk2HashAnim);
                    }
                    break;
            }
        }
    }
}

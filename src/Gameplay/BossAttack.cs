/*
 * Base component for boss attacks. Awake caches an animator trigger hash, the transform and the
 * parent BossController. Subclasses override the MakeAttack coroutine, which here only waits one
 * frame.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class BossAttack : MonoBehaviour
    {
        public int atkNumber;
        /// <summary>
        /// x and y are the lower and upper bounds, in seconds, of the random pause an attack waits
        /// before clearing the boss's attacking flag.
        /// </summary>
        public Vector2 delayToTheNextAttack = new Vector2(1.5f, 3f);

        protected BossController bossController;
        protected Transform trans;
        protected int atkClip;
        protected Vector3 localPlayerPos;

        protected float currentSpeed;

        protected virtual void Awake()
        {
            // For example, atkNumber 2 hashes the trigger name "Atk2".
            atkClip = Animator.StringToHash("Atk" + atkNumber);

            trans = transform;
            bossController = GetComponentInParent<BossController>();
        }

        public virtual IEnumerator MakeAttack()
        {
            yield return null;
        }
    }
}

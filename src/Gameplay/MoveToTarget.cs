/*
 * Moves this object each frame toward the target's current position at speed units per second
 * until the positions match exactly. Because the target is read again each frame, the object
 * follows a moving target.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class MoveToTarget : MonoBehaviour
    {
        public Transform target;
        public float speed;

        private Transform trans;

        private void Awake()
        {
            trans = transform;
        }
        public void DoMove()
        {
            StartCoroutine(MoveCoroutine());
        }
        IEnumerator MoveCoroutine()
        {
            while (trans.position != target.position)
            {
                trans.position = Vector3.MoveTowards(trans.position, target.position, speed * Time.deltaTime);
                yield return null;
            }
        }
    }
}

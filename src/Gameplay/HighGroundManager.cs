/*
 * Fills three platform pools from three prefabs on Awake: 10 copies of highGround1, 8 of
 * highGround2 and 5 of highGround3. It destroys every pooled copy when the manager itself is
 * destroyed. The lists are only appended to here, so anything already in them on Awake is kept,
 * and it is destroyed along with the new copies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
    public class HighGroundManager : MonoBehaviour
    {
        public GameObject highGround1;
        public GameObject highGround2;
        public GameObject highGround3;

        /// <summary>
        /// Each list holds the transforms of the copies made from the matching prefab. The lists
        /// must already exist before Awake, because Add is called on them directly.
        /// </summary>
        public List<Transform> poolHighGround1;
        public List<Transform> poolHighGround2;
        public List<Transform> poolHighGround3;

        private void Awake()
        {
            GenerateHighGround();
        }

        /// <summary>
        /// The platforms keep themselves across scenes, so they go with the manager that made them.
        /// </summary>
        private void OnDestroy()
        {
            poolHighGround1.ForEach(p => Destroy(p.gameObject));
            poolHighGround2.ForEach(p => Destroy(p.gameObject));
            poolHighGround3.ForEach(p => Destroy(p.gameObject));
        }

        private void GenerateHighGround()
        {
            // The pool sizes are fixed counts. Changing one changes how many copies of that
            // platform type can exist at once.
            for (int i = 0; i < 10; i++)
            {
                var g = Instantiate(highGround1);
                poolHighGround1.Add(g.transform);
            }

            for (int i = 0; i < 8; i++)
            {
                var g = Instantiate(highGround2);
                poolHighGround2.Add(g.transform);
            }

            for (int i = 0; i < 5; i++)
            {
                var g = Instantiate(highGround3);
                poolHighGround3.Add(g.transform);
            }
        }
    }
}

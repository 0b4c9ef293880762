using System.Collections;
using Common.Pooling;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Sends the javelins that the stage's schedule calls for: each one is announced by a warning
    /// at the right edge of the screen, at the hero's height, then flies in from ahead of the
    /// camera at that height.
    /// </summary>
    public class JavelinTrigger : MonoBehaviour
    {
        [SerializeField] private ObjectPoolItem javelinItem;
        [SerializeField] private GameObject warning;
        [SerializeField] private float warningOffsetX = 8f;
        [SerializeField] private float warningTime = 1f;
        [SerializeField] private float delayEachJavelin = 0.5f;

        /// <summary>
        /// The warning rides with the camera, so it stays at the screen's edge.
        /// </summary>
        private void Start()
        {
            warning.transform.parent = ComponentCacher.CameraTrans;
        }

        /// <summary>
        /// numberOfJavelin is the schedule's toValue: the javelins come one after another.
        /// </summary>
        public IEnumerator TriggerJavelin(int numberOfJavelin)
        {
            for (int i = 0; i < numberOfJavelin; i++)
            {
                float height = ComponentCacher.PlayerTrans.position.y;
                warning.transform.localPosition = new Vector3(warningOffsetX, height - ComponentCacher.CameraTrans.position.y, 10);
                warning.SetActive(true);
                yield return new WaitForSeconds(warningTime);
                warning.SetActive(false);

                GameObject javelin = ObjectPooler.Instance.GetPooledObject(javelinItem);
                javelin.transform.position = new Vector3(ComponentCacher.CameraTrans.position.x + ComponentCacher.outScreenOffset, height, 0);
                javelin.SetActive(true);

                yield return new WaitForSeconds(delayEachJavelin);
            }
        }
    }
}

/*
 * Every time this component is enabled, it activates each object in listGold in list order, one
 * per physics step.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Gameplay {
    public class GroupGold : MonoBehaviour {
        public List<GameObject> listGold;

        private void OnEnable() {
            StartCoroutine(SetActiveUnit());
        }

        private IEnumerator SetActiveUnit() {
            for (int i = 0; i < listGold.Count; i++) {
                listGold[i].SetActive(true);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}

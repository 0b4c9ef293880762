/*
 * Places pooled gold pickups in a pattern picked at random from one of two pattern lists, offset
 * from a root position. Each public coroutine picks one GroupOfGold. For every stored offset it
 * takes an instance from the shared ObjectPooler, moves it to root plus offset, activates it, and
 * waits one physics step before the next. If the pool returns null, GetGoldItem throws and the
 * pattern is left partly placed.
 */
#region

using System;
using Common.Pooling;
using Common.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Gameplay {
    public class GoldGenerator : MonoBehaviour {
        public ObjectPoolItem       goldItem;
        public List<GroupOfGold>    listGameplayGoldData;
        public List<GroupOfGold>    listSwitchingStateGoldData;
        

        public IEnumerator GenerateGoldSwitchingScene(Vector3 rootPosition) {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count-1 can be picked; an empty list makes the indexer throw.
            GroupOfGold groupOfGold = listSwitchingStateGoldData[UnityEngine.Random.Range(0, listSwitchingStateGoldData.Count)];
            GameObject gold         = null;
            int        goldIndex    = 0;
            while (goldIndex < groupOfGold.ListGoldPosition.Count) {
                gold = GetGoldItem();
                // Only x and y come from the offset and z is forced to 0 whatever rootPosition.z
                // is: root (10, 2) with offset (1.5, -0.5) puts the coin at (11.5, 1.5, 0).
                gold.transform.position = new Vector3(rootPosition.x + groupOfGold.ListGoldPosition[goldIndex].x, rootPosition.y + groupOfGold.ListGoldPosition[goldIndex].y, 0);
                gold.SetActive(true);
                goldIndex++;
                // One coin per fixed update, so a pattern of n coins takes n physics steps to fill
                // in.
                yield return new WaitForFixedUpdate();
            }
        }

        public IEnumerator GenerateGoldGameplayItem(Vector3 rootPosition) {
            GroupOfGold groupOfGold = listGameplayGoldData[UnityEngine.Random.Range(0, listGameplayGoldData.Count)];
            GameObject gold         = null;
            int        goldIndex    = 0;
            while (goldIndex < groupOfGold.ListGoldPosition.Count) {
                gold = GetGoldItem();
                gold.transform.position = new Vector3(rootPosition.x + groupOfGold.ListGoldPosition[goldIndex].x, rootPosition.y + groupOfGold.ListGoldPosition[goldIndex].y, 0);
                gold.SetActive(true);
                goldIndex++;
                yield return new WaitForFixedUpdate();
            }
        }

        private GameObject GetGoldItem() {
            // Turning a null pool result into an exception ends the calling coroutine, and the
            // remaining coins in the pattern are not placed.
            GameObject item = ObjectPooler.Instance.GetPooledObject(goldItem);
            if (item == null) {
                throw new NullReferenceException();
            }

            return item;
        }
    }
}

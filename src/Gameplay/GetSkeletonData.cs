/*
 * Keeps itself alive across scene loads and preloads Spine skeleton data from each assigned asset,
 * one asset per frame, so the work is spread over frames.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class GetSkeletonData : MonoBehaviour
    {
        public SkeletonDataAsset[] skeletonDataAsset;


        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(LoadSkeletonData());
        }

        IEnumerator LoadSkeletonData()
        {
            for (int i = 0; i < skeletonDataAsset.Length; i++)
            {
                if(skeletonDataAsset[i] != null){
                    skeletonDataAsset[i].GetSkeletonData(true);

                }
                // Yields for null slots too, so each slot costs one frame.
                yield return null;
            }
        }
    }
}

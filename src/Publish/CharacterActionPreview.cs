/*
 * While enabled, loops a Spine UI skeleton through a preview: "Run" on loop for 5 seconds, then
 * "Atk1" and "Atk2" for half a second each. Tracks are cleared before each step, so only one
 * animation plays at a time. The loop starts again every time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using UnityEngine;

namespace Publish {
    public class CharacterActionPreview : MonoBehaviour {

        SkeletonGraphic graphicData;

        void Awake() {
            graphicData = GetComponent<SkeletonGraphic>();
        }

        void OnEnable() {
            StartCoroutine(DoPreviewAction());
        }

        IEnumerator DoPreviewAction() {
            while(true) {
                graphicData.AnimationState.ClearTracks();
                graphicData.AnimationState.AddAnimation(0, "Run", true, 0);
                yield return new WaitForSeconds(5.0f);

                graphicData.AnimationState.ClearTracks();
                graphicData.AnimationState.AddAnimation(0, "Atk1", false, 0);
                yield return new WaitForSeconds(.5f);

                graphicData.AnimationState.ClearTracks();
                graphicData.AnimationState.AddAnimation(0, "Atk2", false, 0);
                yield return new WaitForSeconds(.5f);
            }
        }
    }
}

/*
 * Every frame, scales this icon up as it gets closer to modelTrans along x. At maxDistance or
 * beyond, the scale is 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Publish {
    public class IconCharacterButton : MonoBehaviour {
        
        public Transform modelTrans;
        Transform trans;

        float deltaXPos;
        float tempScale;

        public AnimationCurve animationCurve;
        public float maxDistance;
        public float factor;

        void Awake() {
            trans = transform;
        }

        void Update() {
            deltaXPos = Mathf.Abs(trans.position.x - modelTrans.position.x);
            if(deltaXPos >= maxDistance) {
                trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }else {
                // With maxDistance 100 and a gap of 25, the curve is read at 0.75 and multiplied
                // by factor. The result is clamped to the range 1 to 1.5 on x and y.
                tempScale = animationCurve.Evaluate((maxDistance - deltaXPos) / maxDistance) * factor;
                trans.localScale = new Vector3(Mathf.Clamp(tempScale, 1.0f, 1.5f), Mathf.Clamp(tempScale, 1.0f, 1.5f), 1.0f);
            }
        }
    }
}

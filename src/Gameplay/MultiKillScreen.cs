/*
 * Plays a flash on a UI image: it shows the image and fades it in over 0.2 s and out over 1 s,
 * while scaling it to normal size in 0.1 s.
 */
using UnityEngine;
using DG.Tweening;

namespace Gameplay
{
    public class MultiKillScreen : MonoBehaviour
    {
        private UnityEngine.UI.Image image;
        private RectTransform rectTrans;

        public string audioName;

        // Use this for initialization
        void Awake()
        {
            image = GetComponent<UnityEngine.UI.Image>();
            rectTrans = GetComponent<RectTransform>();
        }

        public void MakeEffect()
        {
            image.enabled = true;
            // After the fade-out the image is reset to scale 1.2 and hidden, so the next play
            // starts enlarged and shrinks to 1.
            image.DOFade(1, 0.2f).OnComplete(() => { image.DOFade(0, 1).OnComplete(() => { rectTrans.localScale = Vector3.one * 1.2f; image.enabled = false; }); });
            rectTrans.DOScale(1, 0.1f);
        }
    }
}

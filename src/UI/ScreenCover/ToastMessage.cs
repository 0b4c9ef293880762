/*
 * Shows one short toast at a time. A new message kills any running tween and restarts the
 * sequence: a 0.2 second fade in, a hold of showTime, then a 0.5 second fade out, about 2.2
 * seconds in total with the defaults. When the sequence ends, the object deactivates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ScreenCover
{
    public class ToastMessage : MonoBehaviour
    {
        [SerializeField]
        public Text textMessage;

        [SerializeField]
        private CanvasGroup groupMessage;

        private Tweener tween;

        public float showTime = 1.5f;

        public void ShowToast(string message)
        {
            if (tween != null)
            {
                tween.Kill();
            }

            gameObject.SetActive(true);

            textMessage.text = message;
            groupMessage.alpha = 0;

            // The fade-out tween is stored back into tween when fade-in completes, so a later
            // ShowToast can kill whichever phase is running.
            tween = groupMessage.DOFade(1, 0.2f)
                .OnComplete(() => { tween = groupMessage.DOFade(0, 0.5f).SetDelay(showTime).OnComplete(OnToastCompleted); });
        }

        private void OnToastCompleted()
        {
            tween = null;
            gameObject.SetActive(false);
        }
    }
}

/*
 * Busy overlay that blocks the Android back action while it is shown and animates "Please wait a
 * second" with a cycling count of dots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ScreenCover
{
    public class ProcessCover : MonoBehaviour
    {
        [SerializeField]
        private Text messageText;

        private const string DEFAULT_MESSAGE = "Please wait a second";
        private const string Dynamic_Message = "DynamicMessage";

        private int dotCount;

        /// <summary>
        /// The dot animation is driven by the method name string, so renaming DynamicMessage breaks
        /// it without a compile error. The first update comes after one second, and then one
        /// arrives every second.
        /// </summary>
        public void EnableProcessCover(bool isEnable)
        {
            gameObject.SetActive(isEnable);

            if (isEnable)
            {
                dotCount = 0;
                InvokeRepeating(Dynamic_Message, 1, 1);
            }
            else
            {
                CancelInvoke(Dynamic_Message);
            }

            ApplicationHandler.IsAllowBack = !isEnable;
        }

        /// <summary>
        /// The count runs 0, 1, 2, 3 and then wraps, so the text gets zero to three dots, each step
        /// lasting one second.
        /// </summary>
        private void DynamicMessage()
        {
            string content = string.Empty;
            switch (dotCount)
            {
                case 0:
                    break;

                case 1:
                    content = ".";
                    break;

                case 2:
                    content = "..";
                    break;

                case 3:
                    content = "...";
                    break;
            }

            messageText.text = DEFAULT_MESSAGE + content;
            dotCount = (dotCount + 1) % 4;
        }
    }
}

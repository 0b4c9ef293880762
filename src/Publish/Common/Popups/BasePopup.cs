/*
 * Base popup with title and content texts, two buttons and two callbacks that callers assign
 * before showing it. Clicking either button asks ScreenCover to hide the popup and then runs the
 * bound callback; btnClose is wired to the confirm path and btnConfirm to the cancel path. Each
 * time the popup is enabled, btnConfirm is hidden and shown again three seconds later. Subclasses
 * add setup by overriding Init, which Awake calls after wiring the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace Publish.Common.Popups
{
    public class BasePopup : MonoBehaviour
    {
        [SerializeField]
        protected Text textTitle;
        [SerializeField]
        protected Text textContent;
        [SerializeField]
        protected Button btnClose;
        [SerializeField]
        protected Button btnConfirm;

        /// <summary>
        /// Callbacks stay assigned after a click; they change only when reassigned or when
        /// ClearAction runs.
        /// </summary>
        public UnityEngine.Events.UnityAction OnConfirmAction;
        public UnityEngine.Events.UnityAction OnCancelAction;

        public Button BtnClose
        {
            get { return btnClose; }
        }


        public Button BtnConfirm
        {
            get { return btnConfirm; }
        }

        #region Base

        /// <summary>
        /// Awake runs once per instance, so the label text, the halved font size and the click
        /// listeners are applied only once, and a pooled popup runs each action once per click.
        /// </summary>
        protected virtual void Awake()
        {
            if (btnClose != null)
            {
                btnClose.GetComponentInChildren<Text>().text = "确定";
                btnClose.onClick.AddListener(OnConfirmClicked);
            }
            if (btnConfirm != null)
            {
                // Uses integer division, so an odd size rounds down; for example, 35 becomes 17.
                btnConfirm.gameObject.GetComponentInChildren<Text>().fontSize = btnConfirm.gameObject.GetComponentInChildren<Text>().fontSize / 2;
                btnConfirm.GetComponentInChildren<Text>().text = "取消";
                btnConfirm.onClick.AddListener(OnCloseClick);
            }
            Init();
        }


        protected virtual void Init()
        {
        }

        void OnDisable()
        {
        }
        
        /// <summary>
        /// The hide request goes out before the callback runs, and a null callback only hides the
        /// popup.
        /// </summary>
        protected virtual void OnCloseClick()
        {
            ScreenCover.ShowUiElement(new UiElementShowUp(this.transform.rectTransform(), false, true, 230f));
            if (OnCancelAction != null) OnCancelAction();
        }

        protected virtual void OnConfirmClicked()
        {
            ScreenCover.ShowUiElement(new UiElementShowUp(this.transform.rectTransform(), false, true, 230f));
            if (OnConfirmAction != null) OnConfirmAction();
        }
        #endregion

        /// <summary>
        /// Does nothing when no title text is assigned; SetContent follows the same rule for the
        /// content text.
        /// </summary>
        public void SetTitle(string title)
        {
            if (textTitle != null)
            {
                textTitle.text = title;
            }
        }

		public void SetContent ( string content )
		{
			if ( textContent != null )
			{
				textContent.text = content;
			}
		}

		public void ClearAction()
		{
 OnCancelAction = null;
  OnConfirmAction = null;
		}

        /// <summary>
        /// Waits three seconds of scaled time before showing btnConfirm again. Unity stops the
        /// coroutine if the popup is disabled first, and the next OnEnable starts a new wait.
        /// </summary>
        public IEnumerator CloseButtonControl()
        { 
            yield return new WaitForSeconds(3);
            btnConfirm.gameObject.SetActive(true);
        }
        /// <summary>
        /// Runs after Awake on the first enable, and again on every re-enable of a reused popup.
        /// </summary>
        void OnEnable()
        {
            if(btnConfirm != null)
            {
                if (btnConfirm.gameObject.activeSelf)
                {
                    btnConfirm.gameObject.SetActive(false);
                }
                StartCoroutine(CloseButtonControl());
            }
        }

    }
    
}

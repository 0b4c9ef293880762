/*
 * Message structs published through the MessageBroker to request popups. Each carries the text,
 * reward list or callbacks that the matching PopupManager handler copies into its popup.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UI.Common.Popups
{
	public struct ShowMessagePopupEvent
	{
		public string message;
		public UnityAction confirmAction;

		/// <summary>
		/// Without a confirmAction, the popup only hides when its button is clicked.
		/// </summary>
		public ShowMessagePopupEvent ( string message, UnityAction confirmAction = null )
		{
			this.message = message;
			this.confirmAction = confirmAction;
		}
	}

	public struct ShowConfirmPopupEvent
	{
		public string message;
		public UnityAction confirmAction;
		public UnityAction cancelAction;

		/// <summary>
		/// The title argument is stored as message and ends up as the popup's content text.
		/// </summary>
		public ShowConfirmPopupEvent ( string title, UnityAction okCallBack, UnityAction cancelAction = null )
		{
			this.message = title;
			this.confirmAction = okCallBack;
			this.cancelAction = cancelAction;
		}
	}



    public struct ShowRewardPopupEvent
    {
        public string message;
        /// <summary>
        /// Copying the struct copies only the list reference, so the popup shows the list as it is
        /// when its deferred refresh runs.
        /// </summary>
        public List<Inventory.Item> rewardList;
        public UnityAction confirmAction;
        public ShowRewardPopupEvent(string message, List<Inventory.Item> rewardList, UnityAction confirmAction)
        {
            this.message = message;
            this.rewardList = rewardList;
            this.confirmAction = confirmAction;
        }
    }

    public struct ShowRankRewardPopupEvent
    {
        public string message;
        public List<Inventory.Item> rewardList;
        /// <summary>
        /// Carries no callback, so the popup's button only hides it.
        /// </summary>
        public ShowRankRewardPopupEvent(string message, List<Inventory.Item> rewardList)
        {
            this.message = message;
            this.rewardList = rewardList;
        }
    }

    /// <summary>
    /// Opens the Tower Fortune entry popup.
    /// </summary>
    public struct ShowTowerFortuneFirstPopup
    {
    }
}

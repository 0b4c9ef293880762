/*
 * On click, publishes ShowTowerFortuneFirstPopup and leaves showing the popup to its subscriber.
 */
using UI.Common.Popups;
using UniRx;
using UnityEngine;

namespace TowerFortune.Ui
{
	public class TFButtonOpenFirstPopup : MonoBehaviour
	{
		public void OnClicked()
		{
			MessageBroker.Default.Publish(new ShowTowerFortuneFirstPopup());
		}
	}
}

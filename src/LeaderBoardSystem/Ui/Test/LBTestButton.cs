/*
 * Test buttons that publish leaderboard messages on UniRx's default MessageBroker for any
 * subscribers.
 */
using Common;
using GameEvents;
using UniRx;
using UnityEngine;

namespace LeaderBoardSystem.Ui.Test
{
    public class LBTestButton : MonoBehaviour
    {
        public void PushScore()
        {
            // UnityEngine.Random's int range excludes the max, so scores run from 100000 to
            // 999999.
            MessageBroker.Default.Publish(new LBEventPushUserScore(Random.Range(100000, 1000000)));
        }
        
        public void ShowLb()
        {
            MessageBroker.Default.Publish(new LBShowLeaaderBoard());
        }
    }
}

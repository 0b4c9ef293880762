/*
 * Methods called by name from animation events. They publish the messages that make TFCanvas deal
 * cards and later turn input back on. Inside this namespace these declarations take precedence
 * over the global structs of the same name.
 */
using UniRx;
using UnityEngine;

namespace TowerFortune.Ui
{
    public struct TFChiaBai : IMessage
    {
    }
    
    public struct TFKetThucChiaBai : IMessage
    {
    }
    public class TFAnimationEventHandler : MonoBehaviour
    {
        public void AnimationGatCanFinish()
        {
            Debug.Log("Chi bai di em");
            MessageBroker.Default.Publish(new TFChiaBai());
        }
        
        public void HandlerFinishShowCard()
        {
            Debug.Log("Chi bai xong roi");
            MessageBroker.Default.Publish(new TFKetThucChiaBai());
        }
    }
}

/*
 * Holds UnityEvent lists for animation events to fire by name. An event can fire the whole general
 * list or one entry, the whole damage list or one entry, or one sound entry, which is gated by the
 * global sound switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Gameplay.Character;

namespace Gameplay
{
    public class AnimationEventTrigger : MonoBehaviour
    {

        public UnityEvent[] listEvents;                 //Array of functions to be triggered in animation
        public List<UnityEvent> makeDamageEvents;
        public List<UnityEvent> makeSoundEvents;        //List of all sound effects that will be playing also during animation

        void InvokeAllEvents()
        {
            for (int i = 0; i < listEvents.Length; i++)
            {
                listEvents[i].Invoke();
            }
        }

        /// <summary>
        /// index must lie within listEvents or the array access throws. The same holds for eventID
        /// in the two single-entry methods below.
        /// </summary>
        void InvokeSpecificEvent(int index)
        {
            listEvents[index].Invoke();
        }

        void InvokeDamageEvent()
        {
            for (int i = 0; i < makeDamageEvents.Count; i++)
            {
                makeDamageEvents[i].Invoke();
            }
        }

        void InvokeSpecificDamageEvent(int eventID)
        {
            makeDamageEvents[eventID].Invoke();
        }

        void InvokeSpecificSoundEvent(int eventID)
        {
            // Sound events are skipped while SoundManager.soundOn is false.
            if(SoundManager.soundOn)
            {
                makeSoundEvents[eventID].Invoke();
            }
        }

    }
}

// Stand-in for EasyTouch (global EasyTouch and Gesture, namespace HedgehogTeam.EasyTouch): swipes come from StandInSwipe, no touch is read.
using UnityEngine;
using UnityEngine.StandIn;

public static class EasyTouch
{
    public delegate void SwipeHandler(Gesture gesture);
    public enum SwipeDirection { Up, Down }

    public static event SwipeHandler On_SwipeStart, On_Swipe, On_SwipeEnd;

    static EasyTouch()
    {
        Engine.Resetting += () => { On_SwipeStart = null; On_Swipe = null; On_SwipeEnd = null; };
    }

    // Stand-in only: a host or test swipes; start, swipe and end are raised with one gesture.
    public static void StandInSwipe(SwipeDirection direction, Vector3 worldPoint)
    {
        var gesture = new Gesture { swipe = direction, worldPoint = worldPoint };
        On_SwipeStart?.Invoke(gesture);
        On_Swipe?.Invoke(gesture);
        On_SwipeEnd?.Invoke(gesture);
    }
}

public class Gesture
{
    public EasyTouch.SwipeDirection swipe;
    internal Vector3 worldPoint;
    public Vector3 GetTouchToWorldPoint(float z) => worldPoint;
}

namespace HedgehogTeam.EasyTouch
{
    public static class StandInEasyTouchNamespace { }
}

/*
 * Leaderboard menu canvas that shows itself when it is the requested canvas and hides otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Services;

namespace Publish
{
    public class CanvasLeaderBoard : MenuCanvas
    {

        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
                    // Setting the flag first lets only one delayed show be scheduled.
                    isShowing = true;
                    Invoke(HashAnim.showCanvas, delayShow);
                }
            }
            else
            {
                if (isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }
    }
}

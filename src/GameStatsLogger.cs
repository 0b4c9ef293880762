/*
 * Shows the current, minimum and average frame rates on three UI texts, refreshed once a second,
 * while isTesting is set. When isTesting is not set, the object destroys itself on Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStatsLogger : MonoBehaviour
{

    public UnityEngine.UI.Text fPS;
    public UnityEngine.UI.Text minFPS;
    public UnityEngine.UI.Text avgFPS;
    public bool isTesting;

    IEnumerator Start()
    {
        if (!isTesting){
            Destroy(this.gameObject);
            yield break;
        }
        int frameCount = 0;
        int sumCout = 0;
        int sampleCount = 0;
        // The minimum starts at 100, so minFPS keeps its old text until a sample drops below 100.
        int minFrameCount = 100;
        while (true)
        {
            // The current rate comes from one frame's duration and is truncated to an int: a
            // deltaTime of 0.02 gives 50.
            frameCount = (int)(1f / (Time.deltaTime));
            fPS.text = frameCount.ToString();
            if (frameCount < minFrameCount){
                minFrameCount = frameCount;
                minFPS.text = minFrameCount.ToString();
            }
            
            sumCout += frameCount;
            sampleCount++;
            // The average uses integer division of the running sum: samples 50 and 55 give 52.
            frameCount = sumCout / sampleCount;
            avgFPS.text = frameCount.ToString();
            yield return new WaitForSeconds(1f);
        }
    }
}

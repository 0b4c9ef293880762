/*
 * Tracks whether the player has settled the rate prompt. Each time this component starts, a short
 * delay lets the SoundManager settings load, and while the game is unrated the shared gameplay
 * counter goes up by one. MakeChoice records the player's answer in those same settings.
 */
using System.Collections;
using UnityEngine;

public class RateAsker : MonoBehaviour
{
    public GameObject ratePanel;
    private string url = "market://details?id=com.pelvetro.StickmanRevenge";

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        if (!SoundManager.Instance.gameSettingData
            .gameRated)
            {
                ScriptableObjectData.GameplayConstructor.GameCounter++;
            }

    }

    /// <summary>
    /// "Rate" and "Decline" both mark the game as rated, so Start stops counting. "Later" clears
    /// the flag so counting resumes, and any other string does nothing.
    /// </summary>
    public void MakeChoice(string choice)
    {
        switch (choice)
        {
            case "Rate":
                SoundManager.Instance.gameSettingData
                        .gameRated = true;
                break;

            case "Decline":
                SoundManager.Instance.gameSettingData
                        .gameRated = true;
                break;

            case "Later":
                SoundManager.Instance.gameSettingData
                        .gameRated = false;
                break;
        }
    }

    public void RateGame()
    {
    }
}

/*
 * Scene-navigation handlers for the spin screen, each loading another scene by build index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Publish;

public class SpinController : MonoBehaviour
{
    [Header("UI Total Coin")]
    public Text textTotalCoin;

    [Header("UI Total Gem")]
    public Text textTotalGem;
    
    [Header("UI Sword Frame")]
    public Text textSword;

	// Use this for initialization
	private void Awake()
    {
        ShowInfo();
    }  

    public void GetSystemTime()
    {

    }

    public void ShowInfo()
    {
       
    }

    private void OnDestroy()
    {

    }

    public void ToSelectMap()
    {
        Application.LoadLevel(1);
    }
      
    public void ToConvertor()
    {
        // Stores the current scene index under "LastScene" before leaving, so it can be read after
        // the scene change.
        PlayerPrefs.SetInt("LastScene", Application.loadedLevel);
        Application.LoadLevel(7);
    }

    public void PressYesOption()
    {
        ToConvertor();
    }

    public void PressNoOption()
    {

    }

    public void ToHelp()
    {
        // Forces a garbage collection before the scene load.
        GC.Collect();
        Application.LoadLevel(8);
    }

    /// <summary>
    /// Does the same as ToConvertor, plus a forced collection first.
    /// </summary>
    public void ToShop(bool lackCoin)
    {
        GC.Collect();
        PlayerPrefs.SetInt("LastScene", Application.loadedLevel);
        Application.LoadLevel(7);
    }
}

/*
 * Serializable player settings: sound, music, vibration and English default to on, the language
 * code defaults to "ENG", and the rated flag defaults to false.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettingData
{

    public bool soundOn;

    public bool musicOn;

    public bool vibrateOn;

    public bool engOn;

    public string currentLanguage;

    public bool gameRated;


    public GameSettingData()
    {
        soundOn = true;
        musicOn = true;
        vibrateOn = true;
        engOn = true;
        currentLanguage = "ENG";
        gameRated = false;
    }
}

using System;
using System.Collections.Generic;
using Common.Utilities;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Keeps the player's settings (sound, music, vibration, language, rated) in "/GameSetting.dat",
/// gives the strings of the current language and plays the game's music and sound effects.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Gameplay names for entries of the UI sound list.
    /// </summary>
    public enum ESfxUi
    {
        REFUSAL_CLICK = 0,
        BUTTON_CLICK = 1,
        HIGH_SCORE = 4,
        COIN_ADDING = 5
    }

    /// <summary>
    /// Named entries of the player sound list.
    /// </summary>
    public enum PlayerSFX
    {
        ThetOn = 5
    }

    [Serializable]
    public class SoundList
    {
        public AudioSource[] sounds;
    }

    private const string SETTING_PATH = "/GameSetting.dat";
    private const string LANGUAGE_PATH = "Language/";

    public static event Action languageChanged;
    public static string currentLanguage = "ENG";
    public static bool musicOn = true;
    public static bool soundOn = true;
    public static bool vibrateOn = true;

    public GameSettingData gameSettingData;

    [SerializeField] private AudioSource menuMusic;
    [SerializeField] private AudioSource gameplayMusic;
    [SerializeField] private AudioSource[] sfxUI;
    [SerializeField] private AudioSource[] sfxPlayer;
    [SerializeField] private AudioSource[] sfxEnemy;
    [SerializeField] private AudioSource[] sfxGold;
    [SerializeField] private AudioSource[] sfxMultiKill;
    [SerializeField] private AudioSource sfxItem;
    /// <summary>
    /// The sounds of each boss, by boss id.
    /// </summary>
    [SerializeField] private List<SoundList> sfxBoss = new List<SoundList>();

    private LanguageData languageData;
    private string loadedLanguage;

    private void Awake()
    {
        gameSettingData = SaveLoadDataFileHeler.LoadPlayerResourceFromFile<GameSettingData>(SETTING_PATH) ?? new GameSettingData();
        soundOn = gameSettingData.soundOn;
        musicOn = gameSettingData.musicOn;
        vibrateOn = gameSettingData.vibrateOn;
        currentLanguage = gameSettingData.currentLanguage;
        SetMusicMute();
    }

    /// <summary>
    /// The text of key in the current language; the key itself when the table lacks it.
    /// </summary>
    public string GetString(string key)
    {
        if (loadedLanguage != currentLanguage)
        {
            languageData = Resources.Load<LanguageData>(LANGUAGE_PATH + currentLanguage);
            loadedLanguage = currentLanguage;
        }

        string text = languageData != null ? languageData.GetString(key) : null;
        return text ?? key;
    }

    public void ToggleMuteMusic(bool isOn)
    {
        musicOn = isOn;
        gameSettingData.musicOn = isOn;
        SetMusicMute();
        SaveSetting();
    }

    public void ToggleMuteSound(bool isOn)
    {
        soundOn = isOn;
        gameSettingData.soundOn = isOn;
        SaveSetting();
    }

    public void ToggleVibrate(bool isOn)
    {
        vibrateOn = isOn;
        gameSettingData.vibrateOn = isOn;
        SaveSetting();
    }

    /// <summary>
    /// Fades the menu music to volume over duration seconds, after delay seconds.
    /// </summary>
    public void DoFadeCurrentMenuMusic(float volume, float duration, float delay)
    {
        DoFadeMusic(menuMusic, volume, duration, delay);
    }

    public void DoFadeCurrentGameplayMusic(float volume, float duration, float delay)
    {
        DoFadeMusic(gameplayMusic, volume, duration, delay);
    }

    public void MakeSFXUISound(int id)
    {
        PlayFrom(sfxUI, id);
    }

    public void MakeSFXUISound(ESFXUI sound)
    {
        PlayFrom(sfxUI, (int)sound);
    }

    public void MakeSFXUISound(ESfxUi sound)
    {
        PlayFrom(sfxUI, (int)sound);
    }

    public void MakeSFXPlayerSound(int id)
    {
        PlayFrom(sfxPlayer, id);
    }

    public void MakeSFXEnemySound(int id)
    {
        PlayFrom(sfxEnemy, id);
    }

    public void MakeSFXGoldSound(int id)
    {
        PlayFrom(sfxGold, id);
    }

    /// <summary>
    /// id 0 is a double kill.
    /// </summary>
    public void MakeSFXMultiKillSound(int id)
    {
        PlayFrom(sfxMultiKill, id);
    }

    public void MakeSFXItemSound()
    {
        PlaySound(sfxItem);
    }

    public void MakeSFXBossSound(int bossID, int sound)
    {
        if (bossID >= 0 && bossID < sfxBoss.Count)
        {
            PlayFrom(sfxBoss[bossID].sounds, sound);
        }
    }

    /// <summary>
    /// Plays the source from the start while sound is on.
    /// </summary>
    public static void PlaySound(AudioSource source)
    {
        if (soundOn && source != null)
        {
            source.Play();
        }
    }

    public static void StopSound(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
        }
    }

    public static void Vibrate()
    {
        if (vibrateOn)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Plays entry id of sources, if it has one, while sound is on.
    /// </summary>
    public static void PlayFrom(AudioSource[] sources, int id)
    {
        if (sources != null && id >= 0 && id < sources.Length)
        {
            PlaySound(sources[id]);
        }
    }

    private static void DoFadeMusic(AudioSource music, float volume, float duration, float delay)
    {
        if (music != null)
        {
            DOTween.To(() => music.volume, value => music.volume = value, volume, duration).SetDelay(delay);
        }
    }

    private void SetMusicMute()
    {
        if (menuMusic != null)
        {
            menuMusic.mute = !musicOn;
        }

        if (gameplayMusic != null)
        {
            gameplayMusic.mute = !musicOn;
        }
    }

    private void SaveSetting()
    {
        SaveLoadDataFileHeler.SaveDataToFile(gameSettingData, SETTING_PATH);
    }

    /// <summary>
    /// Settings changed without a save (the rate choice) are kept when the app pauses or quits.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveSetting();
        }
    }

    private void OnApplicationQuit()
    {
        SaveSetting();
    }
}

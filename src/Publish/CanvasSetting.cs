/*
 * Settings menu that forwards the music, sound and vibration toggles to SoundManager and reads
 * their state back each time the canvas is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasSetting : MenuCanvas
    {
        public Toggle toggleMusic;
        public Toggle toggleSound;
        public Toggle toggleVibrate;
        public Toggle toggleLanguage;
        public Text textVersion;
        public InputField playerIDInputField;
        /// <summary>
        /// Static, so a value set once is shared by every instance and outlives this canvas being
        /// recreated; Start shows it only when it is non-empty.
        /// </summary>
        public static string playerID = string.Empty;

        void Start()
        {
            if (!playerID.Equals(string.Empty))
            {
                playerIDInputField.text = "Player ID: " + playerID;
            }
        }

        void IsAvailable(string ID,string pushToken)
        {
            playerID = ID;
            playerIDInputField.text = "Player ID: " + playerID;
        }

        public void OpenStoreLink()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }

        /// <summary>
        /// Same show and hide pattern as CanvasQuest: show after delayShow when selected, hide once
        /// otherwise.
        /// </summary>
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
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

        public void ToggleMusic()
        {
            SoundManager.Instance.ToggleMuteMusic(toggleMusic.isOn);
        }

        public void ToggleSound()
        {
            SoundManager.Instance.ToggleMuteSound(toggleSound.isOn);
        }

        public void ToggleVibrate()
        {
            SoundManager.Instance.ToggleVibrate(toggleVibrate.isOn);
        }

        public void ToggleLanguage()
        {
        }

        /// <summary>
        /// Toggles are synced from SoundManager's static state after the base show; the language
        /// toggle is on only when the current language is "ENG".
        /// </summary>
        public override void ShowCanvas()
        {
            base.ShowCanvas();
            
            toggleMusic.isOn = SoundManager.musicOn;
            toggleSound.isOn = SoundManager.soundOn;
            toggleVibrate.isOn = SoundManager.vibrateOn;
            toggleLanguage.isOn = SoundManager.currentLanguage == "ENG";
        }
    }
}

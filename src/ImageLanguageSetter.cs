/*
 * Swaps an Image between its Vietnamese and English sprites to match SoundManager.currentLanguage.
 * It sets the sprite on Start and again each time the static languageChanged event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLanguageSetter : MonoBehaviour
{
    public Image image;
    public Sprite vieSprite;
    public Sprite engSprite;

    private void Start()
    {
        ShowImage();
        SoundManager.languageChanged += LanguageChangedCallback;
    }

    private void LanguageChangedCallback()
    {
        ShowImage();
    }

    void ShowImage()
    {
        // Any language code other than "ENG" or "VIE" keeps the previous sprite, but it still gets
        // resized.
        switch (SoundManager.currentLanguage)
        {
            case "ENG":
                {
                    image.sprite = engSprite;
                    break;
                }
            case "VIE":
                {
                    image.sprite = vieSprite;
                    break;
                }
        }
        image.SetNativeSize();
    }
    private void OnDestroy()
    {
        // The event is static and outlives this object, so the handler must be removed here or it
        // would touch a destroyed Image.
        SoundManager.languageChanged -= LanguageChangedCallback;
    }
}

/*
 * Shows the localised string for keyLanguage in a Text. It refreshes whenever SoundManager raises
 * its static languageChanged event, and it unsubscribes on destroy so the event never calls back
 * into a destroyed component.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLanguageSetter : MonoBehaviour
{
    public Text text;
    public string keyLanguage;

    private void Start()
    {
        ShowText();
        SoundManager.languageChanged += LanguageChangedCallback;
    }

    private void LanguageChangedCallback()
    {
        ShowText();
    }

    private void OnDestroy()
    {
        SoundManager.languageChanged -= LanguageChangedCallback;
    }

    private void ShowText()
    {
        text.text = SoundManager.Instance.GetString(keyLanguage);
    }
}

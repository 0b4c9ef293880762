/*
 * Handles a quit-confirmation popup and a button that opens a configured URL. Pressing Escape
 * opens the popup after a short delay while isShowing is false.
 */
using UnityEngine;

public class GiftBox : MonoBehaviour 
{
    public string url;
    private bool isShowing = false;
    public GameObject popupQuitGame;

	public void QuitGame()
    {
        Application.Quit();  
    }
    public void ClosePopupQuitGame()
    {
        isShowing = false;
        popupQuitGame.gameObject.SetActive(false);
    }
    public void OpenUrlOfGameAdvertised()
    {
        Application.OpenURL(url);    
    }
    public void OpenPopupQuitGame()
    {
        popupQuitGame.gameObject.SetActive(true);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)&&!isShowing)
        { 
            // Invoke finds the method by its string name, so renaming OpenPopupQuitGame makes this
            // silently do nothing.
            Invoke("OpenPopupQuitGame", 0.1f);
        }  
    }
}

using UnityEngine;

/// <summary>
/// Sits on an object that stays active, so FindObjectOfType finds it, and shows or hides the pause
/// panel.
/// </summary>
public class PausePanel : MonoBehaviour
{
    public GameObject panel;

    public void Show()
    {
        panel.SetActive(true);
        Time.timeScale = 0;
    }

    // Called by the panel's resume button.
    public void Hide()
    {
        panel.SetActive(false);
        Time.timeScale = 1;
    }
}

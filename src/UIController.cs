/*
 * Gives the HUD's icon, buttons and win window through a static Instance found in the scene on
 * first read; start turns true CountdownTime seconds after Start, and YouWin shows the win window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game HUD. The round starts once the countdown has run, as SoundManager's three ticks.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController _instance;
    public static UIController Instance
    {
        get
        {
            // A destroyed instance equals null, so the next read searches again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIController>();
            }

            return _instance;
        }
    }

    public Image Icon;
    public Button TakeButton;
    public Button ThrowButton;
    public GameObject WinWindow;

    public float CountdownTime = 3;

    [HideInInspector]
    public bool start;

    void Start()
    {
        StartCoroutine(Countdown());
    }

    IEnumerator Countdown()
    {
        yield return new WaitForSeconds(CountdownTime);
        start = true;
    }

    public void YouWin()
    {
        WinWindow.SetActive(true);
    }
}

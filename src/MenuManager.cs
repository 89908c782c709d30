/*
 * Keeps the menu's money in the PlayerPrefs key Money, which reads 0 when unset, tells which skins
 * are owned from the Scin_ keys, and writes SkinsNumber to PlayerPrefs on Awake.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    private static MenuManager _instance;
    /// <summary>
    /// Found once by a scene search, then cached.
    /// </summary>
    public static MenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuManager>();
            }

            return _instance;
        }
    }

    public GameObject NoMoneyWindow;
    public int SkinsNumber = 5;

    public int Money
    {
        get { return PlayerPrefs.GetInt("Money", 0); }
        set { PlayerPrefs.SetInt("Money", value); }
    }

    void Awake()
    {
        // SpawnPlayers draws the enemies' skins from this number.
        PlayerPrefs.SetInt("SkinsNumber", SkinsNumber);
    }

    public bool isBought(int scin)
    {
        // Skin 0 is everyone's.
        return scin == 0 || PlayerPrefs.GetInt("Scin_" + scin, 0) == 1;
    }
}

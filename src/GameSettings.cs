using UnityEngine;

public class GameSettings : MonoBehaviour
{
    private static GameSettings _instance;
    public static GameSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameSettings>();
            }

            return _instance;
        }
    }

    // The price of each stat level; the last index is the top level.
    public int[] UpdatePrices;
}

using UnityEngine;

/// <summary>
/// The hand of a skin, with its two carry sockets.
/// </summary>
public class Hand : MonoBehaviour
{
    public GameObject LightPosition;
    public GameObject HeavyPosition;

    public GameObject ObjectInHand()
    {
        if (LightPosition.transform.childCount > 0)
            return LightPosition.transform.GetChild(0).gameObject;
        if (HeavyPosition.transform.childCount > 0)
            return HeavyPosition.transform.GetChild(0).gameObject;
        return null;
    }

    public bool isHave()
    {
        return ObjectInHand() != null;
    }
}

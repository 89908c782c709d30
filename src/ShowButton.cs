/*
 * Checks every frame and hides its own object once MenuManager reports skin Scin as bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowButton : MonoBehaviour {

    public int Scin;
	
	void Update () {
        if (MenuManager.Instance.isBought(Scin))
            gameObject.SetActive(false);
        else
            gameObject.SetActive(true);
    }
}

/*
 * Forwards calls to the player or enemy controller on this object or a parent, checking the player
 * first, or to the shared player and UI instances.
 */
using UnityEngine;

public class PlayerEvents : MonoBehaviour {
	public void OnThrow(){
		PlayerController c = GetComponentInParent<PlayerController>();
		EnemyController h = GetComponentInParent<EnemyController>();

		// When a player controller is found, only the object it holds is thrown; with nothing
		// held, nothing happens and the enemy is not tried.
		if (c != null)
		{
			if (c.takeObject != null)
				c.takeObject.OnThrow();
		}
		else  if (h != null)
		 h.OnThrow();
	}

	public void EndStop()
	{
		PlayerController.Instance.Stop(false);
	}

	public void OnMyHeavyAtack()
	{
		PlayerController c = GetComponentInParent<PlayerController>();
		EnemyController h = GetComponentInParent<EnemyController>();

		// true requests the heavy attack; OnMyLightAtack passes false.
		if (c != null)
			c.OnMyAtack(true);
		else  if (h != null)
			h.OnMyAtack(true);
	}

	public void OnMyLightAtack()
	{
		PlayerController c = GetComponentInParent<PlayerController>();
		EnemyController h = GetComponentInParent<EnemyController>();

		if (c != null)
			c.OnMyAtack(false);
		else  if (h != null)
			h.OnMyAtack(false);
	}

    public void Win()
    {
        UIController.Instance.YouWin();
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// On everything that can be carried: each spawned object, and the main body of each character's
/// ragdoll, which is disabled until that character is knocked out and whose MainObject is the
/// character's root, so the whole character is carried.
/// </summary>
public class Trash : MonoBehaviour 
{
	public enum Weight { Light, Heavy }

	public Weight weight;
	public GameObject MainObject;

	[HideInInspector]
	public GameObject Master;
	[HideInInspector]
	public float DespawnTime;

	private List<GameObject> hitList = new List<GameObject>();
	private bool wasUse;

	/// <summary>
	/// On the other colliders of the same object; a hit on one of them counts as a hit on its parent.
	/// </summary>
	public class Child : MonoBehaviour
	{
		public Trash parent;
	}

	// In use while it sits in a socket of a Hand.
	public bool isUse
	{
		get
		{
			var socket = (MainObject != null ? MainObject : gameObject).transform.parent;
			return socket != null && socket.GetComponentInParent<Hand>() != null;
		}
	}

	void Update () 
	{
		// Only spawned objects have a DespawnTime; their countdown starts when they leave the hand.
		if(wasUse && !isUse && DespawnTime > 0)
			StartCoroutine(Despawn());
		wasUse = isUse;
	}

	private IEnumerator Despawn()
	{
		yield return new WaitForSeconds(DespawnTime);

		if(!isUse)
		{
			SpawnObject.Instance.DespawnObject(gameObject);
			Destroy(gameObject);
		}
	}

	public void ClearColl()
	{
		hitList.Clear();
	}

	void OnCollisionEnter(Collision collision)
	{
		// While it moves, it hits each character it touches once, its Master and its own body aside.
		var body = GetComponent<Rigidbody>();
		if(body.isKinematic || body.velocity.magnitude == 0)
			return;

		var player = collision.collider.GetComponentInParent<PlayerController>();
		var enemy = collision.collider.GetComponentInParent<EnemyController>();
		GameObject character = player != null ? player.gameObject : enemy != null ? enemy.gameObject : null;
		if(character == null || character == Master || character == MainObject || hitList.Contains(character))
			return;

		hitList.Add(character);
		if(player != null)
			player.SlowDown(weight == Weight.Heavy, Master);
		else
			enemy.Hit(Master, weight == Weight.Heavy);
	}
}

/*
 * Lets the player pick up and throw nearby items. Trigger enter and exit keep trashList, the Trash
 * items in reach, resolving Trash.Child colliders to their parent; the take button is enabled only
 * while that list is non-empty and the hand is free. Take attaches the first usable item to a hand
 * socket with its physics and its collisions with the player switched off. Throw only starts the
 * animation, and OnThrow does the release, endurance cost, impulse and collision restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[RequireComponent (typeof(Collider))]
public class TakeObject : MonoBehaviour 
{
	private Button TakeButton;
	private Button ThrowButton;

	[HideInInspector]
	public GameObject ObjectInHand;

	public GameObject ForceDirection;

	public float Force;

	[HideInInspector]
	public Hand hand;

	/// <summary>
	/// Candidates in reach; Take always uses the first entry.
	/// </summary>
	private List<Trash> trashList = new List<Trash>();
	
	void Start () 
	{
		TakeButton = UIController.Instance.TakeButton;
		ThrowButton = UIController.Instance.ThrowButton;

		hand = PlayerController.Instance.CurentScin.GetComponentInChildren<Hand>();
		TakeButton.interactable = false;
	}

	void Update () 
	{
		if(ObjectInHand != null)
		{
			ThrowButton.gameObject.SetActive(true);
		}
		else
		{
			ThrowButton.gameObject.SetActive(false);
		}

		// A held enemy that is no longer knocked out is thrown at once; this expects ObjectInHand
		// to be set whenever the hand reports something held.
		if (hand.isHave())
		{
			var enemy = ObjectInHand.GetComponent<EnemyController>();

			if (enemy != null && enemy.isKnockout == false)
			{
				Throw();
			}
		}

		for(int i = 0; i < trashList.Count; i++)
		{
			if(trashList[i].isUse)
			{
				trashList.Remove(trashList[i]);
			}
		}
		
		if(trashList.Count > 0 && ObjectInHand == null)
		{
			TakeButton.interactable = true;
		}
		else
		{
			TakeButton.interactable = false;
		}
	}


	void OnTriggerEnter(Collider other)
	{
		var trash = other.gameObject.GetComponent<Trash>();
		var trashc = other.gameObject.GetComponent<Trash.Child>();
		if(trashc != null)
		{
			trash = trashc.parent;
		}

		// Items already in use, disabled, or whose MainObject is the player itself are never
		// offered.
		if(trash != null &&  !(trash.isUse) && trash.enabled == true && trash.MainObject != PlayerController.Instance.gameObject)
		{
			if(!trashList.Contains(trash))
			{
				trashList.Add(trash);
				
				if(trashList.Count > 0 && ObjectInHand == null)
				{
					TakeButton.interactable = true;
				}
				else
				{
					TakeButton.interactable = false;
				}
			}
		}
	}

	public bool isHeavy()
	{
		bool heavy = false;
		if (hand.isHave ()) 
		{
			if (ObjectInHand != null) 
			{
				var trash = ObjectInHand.GetComponent<Trash> ();

				// Mass-based: with MaxWeight 10 a mass of 5 or more counts as heavy, apart from
				// the Trash weight category used by Take and Throw.
				if (trash != null && ObjectInHand.GetComponent<Rigidbody> ().mass >= SpawnObject.Instance.MaxWeight / 2) 
				{
					heavy = true;
				}
			}
		}

		return heavy;
	}

	void OnTriggerExit(Collider other)
	{
		var trash = other.gameObject.GetComponent<Trash>();
		var trashc = other.gameObject.GetComponent<Trash.Child>();
		if(trashc != null)
		{
			trash = trashc.parent;
		}
		if(trash != null && !(trash.isUse))
		{
			trashList.Remove(trash);

			if(trashList.Count > 0 && ObjectInHand == null)
			{
				TakeButton.interactable = true;
			}
			else
			{
				TakeButton.interactable = false;
			}
		}
	}

	private IEnumerator nextFrame(GameObject other)
	{
		// Waits one physics step, then restores collisions between every player collider, inactive
		// ones included, and the thrown object.
		yield return new WaitForFixedUpdate ();

		foreach(var col in PlayerController.Instance.gameObject.GetComponentsInChildren<Collider>(true))
		{
			foreach(var col2 in other.GetComponentsInChildren<Collider>())
			{
				Physics.IgnoreCollision(col, col2, false);
			}
		}
	}

	public void RemoveTrashList(Trash trash)
	{
		trashList.Remove(trash);
		
		if(trashList.Count > 0 && ObjectInHand == null)
		{
			TakeButton.interactable = true;
		}
		else
		{
			TakeButton.interactable = false;
		}
	}

	public bool isHas()
	{

		if (hand == null) 
		{
			hand = PlayerController.Instance.CurentScin.GetComponentInChildren<Hand>();
		}

		return hand.isHave();
	}

	public void Take()
	{
		PlayerController.Instance.Stop(true);
		
		// Prunes used entries first; Take then needs at least one entry left, which the take
		// button's gating provides.
		foreach(var trash in trashList.ToArray())
		{
			if(trash.isUse)
			{
				trashList.Remove(trash);
			}
		}
		
		var obj = trashList[0].gameObject;

		// A part with a MainObject makes that whole object the one carried.
		if(trashList[0].MainObject != null) obj = trashList[0].MainObject;

		trashList [0].ClearColl ();

		trashList[0].Master = PlayerController.Instance.gameObject;

		// A light object goes to the light socket. A heavy one goes to the heavy socket and sets
		// "take", which stays true until the throw.
		if(trashList[0].weight == Trash.Weight.Light)
		{
			obj.transform.SetParent(hand.LightPosition.transform);
			PlayerController.Instance.CurentScin.GetComponent<Animator>().Play("PickUpLight");

		} 
		else
		{
			obj.transform.SetParent(hand.HeavyPosition.transform);
			PlayerController.Instance.CurentScin.GetComponent<Animator>().Play("PickUpHeavy");
			PlayerController.Instance.CurentScin.GetComponent<Animator>().SetBool("take", true);

		}

		// Player colliders stop colliding with the carried object; OnThrow or nextFrame turns this
		// back on.
		foreach(var col in PlayerController.Instance.gameObject.GetComponentsInChildren<Collider>(true))
		{
			foreach(var col2 in obj.GetComponentsInChildren<Collider>())
			{
				Physics.IgnoreCollision(col, col2, true);
			}
		}

		// Bodies become kinematic without gravity and their colliders go off, so the object just
		// follows the socket.
		foreach(var rigid in obj.GetComponentsInChildren<Rigidbody>())
		{
			rigid.isKinematic = true;
			rigid.useGravity = false;
			rigid.GetComponent<Collider>().enabled = false;
		}
		obj.GetComponent<Rigidbody>().isKinematic = true;
		obj.GetComponent<Rigidbody>().useGravity = false;

		obj.transform.localPosition = Vector3.zero;
		// eulerAngles is world space, so the object gets world-aligned rotation, not the socket's.
		obj.transform.eulerAngles = Vector3.zero;

		ObjectInHand = obj;

		SoundManager.Instance.Take();

		// Also refreshes the take button, which turns off now that the hand is full.
		RemoveTrashList(trashList[0]);
	}

	public void Throw()
	{
		if (hand.isHave ()) 
		{
			PlayerController.Instance.Stop (true);
			// Only the animation starts here; the object stays in hand until OnThrow runs.
			if (ObjectInHand.GetComponentInChildren<Trash> ().weight == Trash.Weight.Light) 
			{
				PlayerController.Instance.CurentScin.GetComponent<Animator> ().Play ("Throw");
			} 
			else 
			{
				PlayerController.Instance.CurentScin.GetComponent<Animator> ().Play ("ThrowHeavy");
			}
		} 
		else 
		{
			// With nothing in the hand, the stale reference is cleared.
			ObjectInHand = null;
		}
	}

	public void OnThrow()
	{
		if (hand.isHave ()) 
		{
			// Same mass test as isHeavy, deciding the endurance cost and sound; the weight
			// category below still decides how collisions return.
			bool heavy = false;
			if (hand.isHave ()) 
			{
				if (ObjectInHand != null) 
				{
					var trash = ObjectInHand.GetComponent<Trash> ();

					if (trash != null && ObjectInHand.GetComponent<Rigidbody> ().mass >= SpawnObject.Instance.MaxWeight / 2) 
					{
						heavy = true;
					}
				}
			}

			Debug.Log ("Throw");
			if (heavy) 
			{
				PlayerController.Instance.Endurance -= SpawnPlayers.Instance.EnduranceThrowHeavy;
				SoundManager.Instance.ThrowHeavy ();
			} 
			else 
			{
				PlayerController.Instance.Endurance -= SpawnPlayers.Instance.EnduranceThrowLight;
				SoundManager.Instance.ThrowLight ();
			}
			// Reparenting to the player's own parent stops the object from following the hand.
			ObjectInHand.transform.SetParent (PlayerController.Instance.transform.parent);


			foreach (var rigid in ObjectInHand.GetComponentsInChildren<Rigidbody> ()) {
				rigid.isKinematic = false;
				rigid.useGravity = true;
				rigid.GetComponent<Collider> ().enabled = true;
			}

			var pl = ObjectInHand.GetComponent<PlayerController>();
			var en = ObjectInHand.GetComponent<EnemyController>();

			float force = 1f;

			Debug.Log (ObjectInHand.name);

			GameObject go = ObjectInHand;

			// A carried character keeps its root body kinematic and is pushed through its
			// MainJoint with five times the force, e.g. Force 10 gives an impulse of 50 instead of
			// 10.
			if (pl != null || en != null) 
			{
				ObjectInHand.GetComponent<Rigidbody> ().isKinematic = true;
				ObjectInHand.GetComponent<Rigidbody> ().useGravity = false;

				if (pl != null) 
				{
					go = pl.MainJoint;
				} 
				else 
				{
					go = en.MainJoint;
				}
				force = 5f;
			}

			go.GetComponent<Rigidbody> ().AddForce (ForceDirection.transform.forward * Force * force, ForceMode.Impulse);

			// Light items collide with the player again at once; heavy ones only after the next
			// physics step via nextFrame.
			if(ObjectInHand.GetComponentInChildren<Trash>().weight == Trash.Weight.Light)
			{
				foreach(var col in PlayerController.Instance.gameObject.GetComponentsInChildren<Collider>(true))
				{
					foreach(var col2 in ObjectInHand.GetComponentsInChildren<Collider>())
					{
						Physics.IgnoreCollision(col, col2, false);
					}
				}
			}
			else
			{
				StartCoroutine(nextFrame(ObjectInHand));
			}

			// Clears the carry flag that Take sets for heavy pickups.
			PlayerController.Instance.CurentScin.GetComponent<Animator> ().SetBool ("take", false);

			ObjectInHand = null;

		} 
		else 
		{
			PlayerController.Instance.CurentScin.GetComponent<Animator>().SetBool ("take", false);
			ObjectInHand = null;
		}
	}

	void OnDestroy()
	{
		// Stops any pending nextFrame when this component is destroyed.
		StopAllCoroutines();
	}
}

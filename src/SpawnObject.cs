/*
 * Keeps up to MaxObjects spawned items on a rectangular area and refills it on a randomized timer.
 * Update counts the timer down once the UI reports the round started, then launches
 * SpawnCoroutine, which samples points until a ray up or down meets a collider tagged "Location"
 * and then calls Spawn. Spawn rearms the timer, and DespawnObject frees the slot again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class SpawnObject : MonoBehaviour {
	private static SpawnObject _instance;

	public static SpawnObject Instance {
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<SpawnObject>();
			}
			
			return _instance;
		}
	}

	public int MaxObjects = 5;
	public Vector2 SpawnTimeMaxMin;
	private List<GameObject> ObjectsInPlatform = new List<GameObject>();
	public float SpawnStartTime = 3f;

	public GameObject[] SpawnObjects;
	
	/// <summary>
	/// Cleared while SpawnCoroutine runs, so Update cannot start a second search before the first
	/// ends.
	/// </summary>
	private bool isSpawn = true;
	public float MaxWeight = 10f;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		if(Center != null)
		{
			Gizmos.DrawWireCube(Center.position, new Vector3(Size.x, 0.1f, Size.y));
		}
	}

	public Transform Center;
	public Vector2 Size;

	private Vector2 dx;
	private Vector2 dy;
	private float h;

	public float DespawnTime = 10f;

	void Start () 
	{
		// Min and max x of the area, e.g. Center.x 10 and Size.x 4 give (8, 12); dy does the same
		// on z with Size.y.
		dx = new Vector2(Center.position.x - Size.x / 2, Center.position.x + Size.x / 2);
		dy = new Vector2(Center.position.z - Size.y / 2, Center.position.z + Size.y / 2);
		h = Center.position.y;

		time= SpawnStartTime;
	}

	private float time;

	void Update () 
	{
		if(!UIController.Instance.start)
			return;
		
		time -= Time.deltaTime;
		if(time <= 0 && ObjectsInPlatform.Count < MaxObjects && isSpawn)
		{
			StartCoroutine(SpawnCoroutine());
		}
	}

	public Vector3 PointInLocation()
	{
		var vec =  Vector3.zero;

		bool ok = false;
		while(!ok)
		{
			// Unlike SpawnCoroutine, this loops within a single frame and returns the ray's hit
			// point on the surface, not the sampled point at height h.
			vec = new Vector3(UnityEngine.Random.Range(dx.x, dx.y), h, UnityEngine.Random.Range(dy.x, dy.y));
			RaycastHit hit;
			if (Physics.Raycast(vec, Vector3.down, out hit))
			{ 
				if(hit.collider.tag == "Location")
				{
					ok = true;
					vec = hit.point;
				}
			}
		}

		return vec;
	}

	private IEnumerator SpawnCoroutine()
	{
		isSpawn = false;
		var SpawnPosition= Vector3.zero;
		while(!isSpawn)
		{
			SpawnPosition = new Vector3(UnityEngine.Random.Range(dx.x, dx.y), h,UnityEngine.Random.Range(dy.x, dy.y));
			// One sample per frame; the position finally used is the sampled one at height h, not
			// a hit point.
			yield return null;
			RaycastHit hit;
			if (Physics.Raycast(SpawnPosition, Vector3.down, out hit))
			{ 
				if(hit.collider.tag == "Location")
				{
					isSpawn = true;
				}
				else if (Physics.Raycast(SpawnPosition, Vector3.up, out hit))
				{ 
					if(hit.collider.tag == "Location")
					{
						isSpawn = true;
					}
				}
			}
			else if (Physics.Raycast(SpawnPosition, Vector3.up, out hit))
			{ 
				if(hit.collider.tag == "Location")
				{
					isSpawn = true;
				}
			}
		}

		Spawn(SpawnPosition);
	}

	public void Spawn(Vector3 position)
	{
		var go = SpawnObjects[UnityEngine.Random.Range(0, SpawnObjects.Length)];
		var sp = Instantiate(go, position, go.transform.rotation);

		sp.GetComponent<Trash>().DespawnTime = DespawnTime;
		ObjectsInPlatform.Add(sp);
		// Until this runs, time stays at or below zero and only isSpawn holds Update back.
		time = UnityEngine.Random.Range(SpawnTimeMaxMin.x, SpawnTimeMaxMin.y);
	}

	public void DespawnObject(GameObject obj)
	{
		ObjectsInPlatform.Remove(obj);

		// Each TakeObject drops the item from its candidates and refreshes its take button.
		foreach(var takeObject in FindObjectsOfType<TakeObject>())
		{
			takeObject.RemoveTrashList(obj.GetComponent<Trash>());
		}
	}
}

/*
 * Builds the round's line-up from this object's children: one player plus one enemy for each
 * remaining child, each placed on a distinct child transform in random order. Awake derives
 * per-level increments from inspector values, scaling each enemy damage and the recovery rate by
 * its characteristic's Inc over Base. Start picks distinct enemy skins from saved preferences,
 * instantiates everyone and shuffles them onto the spawn points. Revival swaps the player object
 * for a fresh one at a random spawn point and keeps AllPlayers current.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SpawnPlayers : MonoBehaviour 
{
	private static SpawnPlayers _instance;
	
	public static SpawnPlayers Instance {
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<SpawnPlayers>();
			}
			
			return _instance;
		}
	}

	public GameObject PlayerPrefab;
	public GameObject EnemyPrefab;

	[Header("Characteristics")]
	public Strength strength;
	public Power power;
	public Stamina stamina;
	public Recovery recovery;

	[HideInInspector]
	public List<GameObject> AllPlayers;

	[HideInInspector]
	public float EnduranceRecoveryRateInc;
	[HideInInspector]
	public float EnemyLightAttackInc;
	[HideInInspector]
	public float EnemyHeavyAttackInc;

	[HideInInspector]
	public float EnemyThrowLightInc;
	[HideInInspector]
	public float EnemyThrowHeavyInc;

	private void Awake()
	{
		// Increment relative to the base, e.g. EnemyLightAttack 5, LightAttackBase 10 and
		// LightAttackInc 2 give 5 / 10 * 2 = 1.
		EnemyLightAttackInc = EnemyLightAttack / strength.LightAttackBase * strength.LightAttackInc;
		EnemyHeavyAttackInc = EnemyHeavyAttack / strength.HeavyAttackBase * strength.HeavyAttackInc;

		EnemyThrowLightInc= EnemyThrowLight/ power.LightDamageBase * power.LightDamageInc;
		EnemyThrowHeavyInc= EnemyThrowHeavy/ power.HeavyDamageBase * power.HeavyDamageInc;

		EnduranceRecoveryRateInc = EnduranceRecoveryRate / recovery.RecoveryBase * recovery.RecoveryInc;
	}

	[Header("Endurance")]
	public float EnduranceRecoveryRate = 5f;
	public float RateEnduranceSpendOnCarryingLight = 5f;
	public float RateEnduranceSpendOnCarryingHeavy = 10f;
	public float RateEnduranceToRun = 5f;
	public float EnduranceToJump = 5f;
	public float EnduranceLightAttack = 5f;
	public float EnduranceHeavyAttack = 10f;

	public float EnemyLightAttack = 5f;
	public float EnemyHeavyAttack = 10f;

	public float EnduranceThrowLight = 5f;
	public float EnduranceThrowHeavy = 10f;

	public float EnemyThrowLight = 5f;
	public float EnemyThrowHeavy = 10f;

	[HideInInspector]
	public List<GameObject> EnemyPlayers = new List<GameObject>();

	void Start () 
	{
		//create list scins
		var scins = new List<int>();
		var exscin = PlayerPrefs.GetInt("CurentScin", 0);

		//scins numb 
		var numb = PlayerPrefs.GetInt("SkinsNumber", 0);

		// Draws distinct indexes in [0, SkinsNumber) other than the current skin; the loop ends
		// only once childCount such values exist, so SkinsNumber must offer that many.
		while(scins.Count < transform.childCount)
		{
			var randomValue = UnityEngine.Random.Range(0, numb);
			if(randomValue != exscin && !scins.Contains(randomValue))
				scins.Add(randomValue);
		}


		var allPlayers = new List<GameObject>();
		var player = Instantiate(PlayerPrefab);
		allPlayers.Add(player);
		AllPlayers.Add(player);

		// The player fills the first slot, so childCount children yield childCount - 1 enemies,
		// which take scins[1] onward; scins[0] is not used.
		for(int i = 1; i < transform.childCount; i++)
		{
			var plr = Instantiate(EnemyPrefab);
			EnemyPlayers.Add(plr);

			plr.GetComponent<EnemyController>().SetScin(scins[i]);

			allPlayers.Add(plr);
			AllPlayers.Add(plr);
		}

		// Picking a random remaining object and removing it shuffles the line-up, e.g. with 4
		// children the player can land on any of the 4 points.
		for(int i = 0; i < transform.childCount; i++)
		{
			var obj = allPlayers[UnityEngine.Random.Range(0, allPlayers.Count)];
			obj.transform.position = transform.GetChild(i).position;
			obj.transform.rotation = transform.GetChild(i).rotation;
			allPlayers.Remove(obj);
		}
	}

	public void Revival()
	{
		// AllPlayers drops the old object before it is destroyed, so the list keeps no destroyed
		// entry.
		AllPlayers.Remove(PlayerController.Instance.gameObject);
		Destroy(PlayerController.Instance.gameObject);

		var player = Instantiate(PlayerPrefab);
		// The int overload excludes the upper bound, so any child index from 0 to childCount - 1
		// can be chosen.
		var rand = UnityEngine.Random.Range(0, transform.childCount);
		player.transform.position = transform.GetChild(rand).position;
		player.transform.rotation = transform.GetChild(rand).rotation;

		AllPlayers.Add(player);
	}
}

/// <summary>
/// Serializable groups edited in the inspector; Awake reads the Base and Inc pairs of Strength,
/// Power and Recovery.
/// </summary>
[Serializable]
public class Strength
{
	public float LightAttackBase;
	public float LightAttackInc;

	public float HeavyAttackBase;
	public float HeavyAttackInc;
}

[Serializable]
public class Power
{
	public float LightDamageBase;
	public float LightDamageInc;
	public float LightDistanceBase;
	public float LightDistanceInc;
	public float HeavyDamageBase;
	public float HeavyDamageInc;
	public float HeavyDistanceBase;
	public float HeavyDistanceInc;
}

[Serializable]
public class Stamina
{
	public float StaminaBase;
	public float StaminaInc;
}

[Serializable]
public class Recovery
{
	public float RecoveryBase;
	public float RecoveryInc;
}

using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy: it goes after the nearest character on its feet and punches it, or carries what lies
/// nearer than its target and throws it there. It is knocked out and wakes as the player is.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class EnemyController : MonoBehaviour
{
    public GameObject Scins;
    [HideInInspector]
    public GameObject CurentScin;
    [HideInInspector]
    public GameObject MainJoint;
    [HideInInspector]
    public GameObject TargetEnemy;
    [HideInInspector]
    public bool isKnockout;

    public int Power;
    public float MaxEndurance = 100;
    [HideInInspector]
    public float Endurance = 100;
    public float MaxSpeed = 5;

    [Header("Atack")]
    public float AtackRange = 2;
    public float AtackDelay = 1;
    public float LightAtackForce = 5;
    public float HeavyAtackForce = 10;
    public float ThrowForce = 20;
    public float ThrowRange = 8;
    public GameObject HitParticles;

    private Rigidbody Body;
    private NavMeshAgent agent;
    private Hand hand;
    private float atackTime;
    private Vector3 wanderPoint;

    public void SetScin(int scin)
    {
        for (int i = 0; i < Scins.transform.childCount; i++)
            Scins.transform.GetChild(i).gameObject.SetActive(i == scin);

        CurentScin = Scins.transform.GetChild(scin).gameObject;
        MainJoint = CurentScin.GetComponentInChildren<CharacterJoint>().connectedBody.gameObject;
        hand = CurentScin.GetComponentInChildren<Hand>();
    }

    void Start()
    {
        Body = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        wanderPoint = transform.position;
        OnOffRagDoll(false);
    }

    void Update()
    {
        if (!UIController.Instance.start)
            return;

        Endurance += SpawnPlayers.Instance.EnduranceRecoveryRate * Time.deltaTime;
        if (Endurance > MaxEndurance)
            Endurance = MaxEndurance;

        if (Endurance <= 0)
        {
            Endurance = 0;
            Knockout();
        }

        if (isKnockout)
        {
            // The root follows the ragdoll's main body and wakes where it lies, above half of the
            // maximum; it is on its feet again once it lands (OnCollisionEnter).
            Vector3 pos = MainJoint.transform.position;
            transform.position = pos;
            MainJoint.transform.position = pos;

            if (Endurance > MaxEndurance * 0.5f)
            {
                isKnockout = false;
                OnOffRagDoll(false);
                MainJoint.GetComponent<Trash>().enabled = false;
            }
            return;
        }

        // A body thrown while awake is switched back to animated parts, as the player's.
        if (!MainJoint.GetComponent<Rigidbody>().isKinematic)
            OnOffRagDoll(false);

        // Pushed or airborne: it waits to be on its feet again.
        if (!agent.enabled)
            return;

        FindTarget();
        atackTime -= Time.deltaTime;

        GameObject held = hand.ObjectInHand();
        Trash free = held == null ? FreeObject() : null;
        if (held != null)
        {
            // It carries it to its target and throws; the clip's OnThrow event releases it (PlayerEvents).
            if (TargetEnemy != null && Vector3.Distance(transform.position, TargetEnemy.transform.position) > ThrowRange)
                MoveTo(TargetEnemy.transform.position);
            else if (TargetEnemy != null && atackTime <= 0)
            {
                Turn(TargetEnemy.transform.position);
                Play(held.GetComponentInChildren<Trash>().weight == Trash.Weight.Light ? "Throw" : "ThrowHeavy");
            }
        }
        else if (free != null)
        {
            if (Vector3.Distance(transform.position, free.transform.position) > AtackRange)
                MoveTo(free.transform.position);
            else
                Take(free);
        }
        else if (TargetEnemy != null)
        {
            if (Vector3.Distance(transform.position, TargetEnemy.transform.position) > AtackRange)
                MoveTo(TargetEnemy.transform.position);
            else if (atackTime <= 0)
            {
                Turn(TargetEnemy.transform.position);
                Play(UnityEngine.Random.Range(0, 2) == 0 ? "Attack-Light" : "AttackHeavy");
            }
        }
        else
        {
            // No one to fight: it wanders over the floor.
            if (Vector3.Distance(transform.position, wanderPoint) < 1)
                wanderPoint = SpawnObject.Instance.PointInLocation();
            MoveTo(wanderPoint);
        }
    }

    static bool Down(GameObject character)
    {
        var player = character.GetComponent<PlayerController>();
        return player != null ? player.isKnockout : character.GetComponent<EnemyController>().isKnockout;
    }

    void FindTarget()
    {
        // The nearest other character on its feet. The player keeps a list of who attacks it.
        TargetEnemy = null;
        float range = float.MaxValue;
        foreach (var character in SpawnPlayers.Instance.AllPlayers)
        {
            if (character == null || character == gameObject || Down(character))
                continue;
            float d = Vector3.Distance(transform.position, character.transform.position);
            if (d < range)
            {
                range = d;
                TargetEnemy = character;
            }
        }

        var player = TargetEnemy != null ? TargetEnemy.GetComponent<PlayerController>() : null;
        if (player != null && !player.AtackingEnemy.Contains(gameObject))
            player.AtackingEnemy.Add(gameObject);
    }

    Trash FreeObject()
    {
        // The nearest object that no one holds, that is not flying and not its own body, when nearer than
        // the target.
        Trash free = null;
        float range = TargetEnemy != null ? Vector3.Distance(transform.position, TargetEnemy.transform.position) : float.MaxValue;
        foreach (var trash in FindObjectsOfType<Trash>())
        {
            float d = Vector3.Distance(transform.position, trash.transform.position);
            if (trash.enabled && !trash.isUse && trash.GetComponent<Rigidbody>().velocity.magnitude == 0 && trash.MainObject != gameObject && d < range)
            {
                range = d;
                free = trash;
            }
        }
        return free;
    }

    void Turn(Vector3 point)
    {
        point.y = transform.position.y;
        transform.LookAt(point);
    }

    void MoveTo(Vector3 point)
    {
        Turn(point);
        transform.position += transform.forward * MaxSpeed * Time.deltaTime;
    }

    void Play(string clip)
    {
        atackTime = AtackDelay;
        CurentScin.GetComponent<Animator>().Play(clip);
    }

    void IgnoreCollision(GameObject obj, bool ignore)
    {
        foreach (var col in GetComponentsInChildren<Collider>(true))
            foreach (var col2 in obj.GetComponentsInChildren<Collider>())
                Physics.IgnoreCollision(col, col2, ignore);
    }

    void Take(Trash trash)
    {
        // As TakeObject.Take: the whole MainObject goes to the socket of its weight, with its physics
        // and colliders off.
        var obj = trash.MainObject != null ? trash.MainObject : trash.gameObject;
        trash.ClearColl();
        trash.Master = gameObject;

        bool light = trash.weight == Trash.Weight.Light;
        obj.transform.SetParent(light ? hand.LightPosition.transform : hand.HeavyPosition.transform);
        Play(light ? "PickUpLight" : "PickUpHeavy");
        IgnoreCollision(obj, true);

        foreach (var rigid in obj.GetComponentsInChildren<Rigidbody>())
        {
            rigid.isKinematic = true;
            rigid.useGravity = false;
            rigid.GetComponent<Collider>().enabled = false;
        }

        obj.transform.localPosition = Vector3.zero;
        obj.transform.eulerAngles = Vector3.zero;
    }

    public void OnThrow()
    {
        GameObject obj = hand.ObjectInHand();
        if (obj == null)
            return;

        obj.transform.SetParent(transform.parent);
        foreach (var rigid in obj.GetComponentsInChildren<Rigidbody>())
        {
            rigid.isKinematic = false;
            rigid.useGravity = true;
            rigid.GetComponent<Collider>().enabled = true;
        }

        // As TakeObject.OnThrow: a character is thrown by its main body with five times the push.
        GameObject go = obj;
        float force = ThrowForce;
        var pl = obj.GetComponent<PlayerController>();
        var en = obj.GetComponent<EnemyController>();
        if (pl != null || en != null)
        {
            obj.GetComponent<Rigidbody>().isKinematic = true;
            obj.GetComponent<Rigidbody>().useGravity = false;
            go = pl != null ? pl.MainJoint : en.MainJoint;
            force *= 5;
        }

        go.GetComponent<Rigidbody>().AddForce(transform.forward * force, ForceMode.Impulse);
        IgnoreCollision(obj, false);
    }

    public void OnMyAtack(bool heavy)
    {
        // The target is hit only if it is still in range and on its feet when the clip's event comes.
        if (TargetEnemy == null || Down(TargetEnemy) || Vector3.Distance(transform.position, TargetEnemy.transform.position) > AtackRange)
            return;

        var body = TargetEnemy.GetComponent<Rigidbody>();
        TargetEnemy.GetComponent<NavMeshAgent>().enabled = false;
        body.isKinematic = false;
        body.useGravity = true;
        body.AddForce((TargetEnemy.transform.position - transform.position).normalized * (heavy ? HeavyAtackForce : LightAtackForce), ForceMode.Impulse);

        var player = TargetEnemy.GetComponent<PlayerController>();
        if (player != null)
            player.Hit(heavy, gameObject);
        else
            TargetEnemy.GetComponent<EnemyController>().Hit(gameObject, heavy);
    }

    public void Hit(GameObject attacker, bool heavy)
    {
        // The attacker's level is an enemy's Power or the player's Strength; an object that fell has none.
        var enemy = attacker != null ? attacker.GetComponent<EnemyController>() : null;
        var player = attacker != null ? attacker.GetComponent<PlayerController>() : null;
        int level = enemy != null ? enemy.Power : player != null ? player.Strength : 0;

        if (heavy)
            Endurance -= SpawnPlayers.Instance.EnemyHeavyAttack + level * SpawnPlayers.Instance.EnemyHeavyAttackInc;
        else
            Endurance -= SpawnPlayers.Instance.EnemyLightAttack + level * SpawnPlayers.Instance.EnemyLightAttackInc;

        if (Endurance <= 0)
        {
            if (enemy != null)
                enemy.KnockoutParticles(heavy);
            if (player != null)
                player.KnockoutParticles(heavy);
        }

        StartCoroutine(OnHit());
    }

    IEnumerator OnHit()
    {
        // As the player's: back to its agent once a push has moved the body and it has stopped.
        while (Body.velocity.magnitude == 0)
            yield return null;

        while (Body.velocity.magnitude > 0)
            yield return null;

        Body.isKinematic = true;
        agent.enabled = true;
    }

    void Knockout()
    {
        if (isKnockout)
            return;

        isKnockout = true;
        OnThrow();
        agent.enabled = false;
        OnOffRagDoll(true);
        MainJoint.GetComponent<Trash>().enabled = true;
    }

    void OnOffRagDoll(bool on)
    {
        CurentScin.GetComponent<Animator>().enabled = !on;

        foreach (var collider in GetComponents<Collider>())
            collider.enabled = !on;
        foreach (var rg in CurentScin.GetComponentsInChildren<Rigidbody>())
        {
            rg.isKinematic = !on;
            rg.useGravity = on;
        }
        Body.isKinematic = on;
        Body.useGravity = !on;
        foreach (var collider in CurentScin.GetComponentsInChildren<Collider>())
            collider.enabled = on;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Landing on the floor puts it on its feet again.
        if (collision.gameObject.tag == "Location" && !isKnockout)
        {
            agent.enabled = true;
            Body.isKinematic = true;
        }
    }

    public void KnockoutParticles(bool heavy)
    {
        Vector3 pos = heavy ? hand.HeavyPosition.transform.position : hand.LightPosition.transform.position;
        GameObject cur = Instantiate(HitParticles, pos, HitParticles.transform.rotation);
        Destroy(cur, HitParticles.GetComponent<ParticleSystem>().main.duration);
    }
}

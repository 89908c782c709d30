/*
 * Drives one player character: it reads saved stats and skin, moves by joystick input with
 * acceleration, running and slowdown caps, and keeps an Endurance pool. Running, carrying,
 * jumping, attacking and being hit drain that pool, and free time refills it. When Endurance
 * reaches zero, Update calls Knockout, which turns the chosen skin into a physics ragdoll.
 * FixedUpdate then keeps the root on the ragdoll's MainJoint until Endurance passes half its
 * maximum, and then gives control back. Attacks go through AtackLight or AtackHeavy, which stop
 * the player, pick the nearest enemy in the trigger list and play the animation; OnMyAtack then
 * pushes that enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Looked up lazily with FindObjectOfType and cached; with several players in the scene this
    /// returns whichever one Unity finds first.
    /// </summary>
    private static PlayerController _instance;
    public static PlayerController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerController>();
            }

            return _instance;
        }
    }

    [HideInInspector]
    public int CurentPlayerScinNumber;
    [HideInInspector]
    public GameObject CurentScin;
    [HideInInspector]
    public bool canRun;
    public GameObject Scins;
    public Sprite[] Icons;

    private Rigidbody Body;
    private NavMeshAgent agent;

    [HideInInspector]
    public float MaxEndurance = 100;
    [HideInInspector]
    public float Endurance = 100;

    public float MaxSpeed = 10;
    /// <summary>
    /// Overwritten in Awake with twice MaxSpeed, so this initial value is never used for movement.
    /// </summary>
    private float RunSpeed = 20;

    /// <summary>
    /// World-space velocity built up in FixedUpdate; in Update its magnitude decides whether the
    /// run and carrying costs apply.
    /// </summary>
    Vector3 curentSpeed =  Vector3.zero;
    public float speedRotation = 1;

    /// <summary>
    /// While set by Stop(true), FixedUpdate zeroes curentSpeed every step, so input cannot move the
    /// player.
    /// </summary>
    private bool isStop;

    [HideInInspector]
    public TakeObject takeObject;

    /// <summary>
    /// Enemies currently inside this object's trigger, kept by OnTriggerEnter and OnTriggerExit and
    /// searched by EnemyDetect.
    /// </summary>
    [HideInInspector]
    public List<GameObject> EnemyObjects = new List<GameObject>();
    /// <summary>
    /// Update drops entries that are destroyed or whose EnemyController no longer targets this
    /// player.
    /// </summary>
    [HideInInspector]
    public List<GameObject> AtackingEnemy = new List<GameObject>();

    [Header("Atack")]
    public GameObject AtackPoint;
    public float LightAtackForce;
    public float HeavyAtackForce;
    /// <summary>
    /// Target chosen by EnemyDetect and used by OnMyAtack; it keeps its value until the next
    /// detection.
    /// </summary>
    GameObject AtackEnemy;

    [Header("Jump")]
    public float JumpForce;
    /// <summary>
    /// Extra jump impulse: JumpEnergy sets it, Update grows it up to half of JumpForce, and Jump
    /// clears it.
    /// </summary>
    float jumpEnegry;

    /// <summary>
    /// Seconds of slowdown left, counted down in FixedUpdate; while above zero running is off and
    /// speed is held near MaxSpeed*SpeedK.
    /// </summary>
    float timeSlowDown;
    [Header("SlowDown")]
    [Range(0,1)]
    public float SlowDownHard = 0.5f;
    [Range(0, 1)]
    public float SlowDownLight = 0.3f;
    public float SlowDownTime = 1;
    /// <summary>
    /// Speed cap multiplier, reset to 1 when the slowdown runs out.
    /// </summary>
    float SpeedK = 1;
    public GameObject[] SlowDownEfects;

    public GameObject HitParticles;
    public GameObject[] knockoutParticles;

    [HideInInspector]
    public bool isKnockout;

    /// <summary>
    /// Fraction of movement lost while the hand holds something; 0.4 leaves 60% of each step's
    /// displacement.
    /// </summary>
    [Header("Other")]
    [Range(0, 1)]
    public float BaggageEfect = 0.4f;

    public GameObject[] Circles;

    [HideInInspector]
    public int Strength;
    [HideInInspector]
    public int Power;
    [HideInInspector]
    public int Stamina;
    [HideInInspector]
    public int Recovery;

    /// <summary>
    /// Rigidbody that the skin's CharacterJoint connects to; during knockout the root follows its
    /// position.
    /// </summary>
    [HideInInspector]
    public GameObject MainJoint;

    /// <summary>
    /// Saved stats default to 0 and saved endurance to 100 when nothing was stored.
    /// </summary>
    private void Awake()
    {
        Strength = PlayerPrefs.GetInt("Stat_0", 0);
        Power = PlayerPrefs.GetInt("Stat_1", 0);
        Stamina = PlayerPrefs.GetInt("Stat_2", 0);
        Recovery = PlayerPrefs.GetInt("Stat_3", 0);

        // With MaxSpeed 10 the run cap becomes 20.
        RunSpeed = 2 * MaxSpeed;

        CurentPlayerScinNumber = PlayerPrefs.GetInt("CurentScin", 0);

        MaxEndurance = Endurance = PlayerPrefs.GetFloat("Endurance", 100);

        // Only the child at the saved skin index stays active and becomes CurentScin. If no child
        // has that index, CurentScin stays null and the MainJoint line below throws.
        for (int i = 0; i < Scins.transform.childCount; i++)
        {
            if (i == CurentPlayerScinNumber)
            {
                Scins.transform.GetChild(i).gameObject.SetActive(true);
                CurentScin = Scins.transform.GetChild(i).gameObject;
            }
            else
                Scins.transform.GetChild(i).gameObject.SetActive(false);
        }

        MainJoint = CurentScin.GetComponentInChildren<CharacterJoint>().connectedBody.gameObject;

        // Icons needs an entry for every skin index used here.
        UIController.Instance.Icon.sprite = Icons[CurentPlayerScinNumber];
    }
    /// <summary>
    /// Scales each value by its stat as new = old + (old / base) * inc * stat, which is old * (1 +
    /// inc * stat / base). With LightAtackForce 10, LightAttackBase 10, inc 2 and Strength 3 the
    /// result is 10 + 1 * 2 * 3 = 16. It adds to the current values, so each call compounds; Start
    /// calls it once.
    /// </summary>
    void Characteristics()
    {
        float K = LightAtackForce / SpawnPlayers.Instance.strength.LightAttackBase;
        LightAtackForce += K * SpawnPlayers.Instance.strength.LightAttackInc * Strength;
        K = HeavyAtackForce / SpawnPlayers.Instance.strength.HeavyAttackBase;
        HeavyAtackForce += K * SpawnPlayers.Instance.strength.HeavyAttackInc * Strength;

        K = takeObject.Force / SpawnPlayers.Instance.power.LightDistanceBase;
        takeObject.Force += K * SpawnPlayers.Instance.power.LightDistanceInc * Power;

        K = MaxEndurance / SpawnPlayers.Instance.stamina.StaminaBase;
        MaxEndurance += K * SpawnPlayers.Instance.stamina.StaminaInc * Stamina;
        // The match starts at full, possibly raised, endurance.
        Endurance = MaxEndurance;
    }

    void Start()
    {
        OffCollision();

        Body = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();

        // Must be found before Characteristics, which scales takeObject.Force.
        takeObject = GetComponentInChildren<TakeObject>();

        foreach (var effect in SlowDownEfects)
        {
            effect.SetActive(false);
        }

        foreach (var circle in Circles)
        {
            circle.SetActive(true);
        }

        source = GetComponent<AudioSource>();

        Characteristics();
        // Starts in the animated state: limb rigidbodies kinematic and root colliders on.
        OnOffRagDoll(false);
    }

    /// <summary>
    /// Turns off contacts between the root's colliders and every child collider, inactive ones
    /// included, and does the same for the AtackPoint's colliders, so limb and attack colliders do
    /// not push the body they belong to.
    /// </summary>
    void OffCollision()
    {
        foreach (Collider col in gameObject.GetComponents<Collider>())
            foreach (Collider col2 in gameObject.GetComponentsInChildren<Collider>(true))
                Physics.IgnoreCollision(col, col2, true);

        foreach (Collider col in AtackPoint.GetComponents<Collider>())
            foreach (Collider col2 in gameObject.GetComponentsInChildren<Collider>(true))
                Physics.IgnoreCollision(col, col2, true);
    }

    void Update()
    {
        // Grows by its own value times deltaTime, roughly exponentially. From JumpEnergy's 10% of
        // JumpForce it reaches the 50% cap in about ln 5 ≈ 1.6 s, and at 0 it stays 0. This runs
        // before the start check below.
        jumpEnegry += jumpEnegry * Time.deltaTime;
        if (jumpEnegry > JumpForce / 2)
            jumpEnegry = JumpForce / 2;

        // Nothing below runs until the UI reports the match has started.
        if (!UIController.Instance.start)
            return;

        // Any CharacterJoint on the root is removed while the player is upright.
        if (GetComponent<CharacterJoint>() != null && !isKnockout)
            Destroy(GetComponent<CharacterJoint>());

        // Keeps only attackers that still exist and still target this player.
        for(int i = 0; i<AtackingEnemy.Count; i++)
        {
            if (AtackingEnemy[i] != null)
            {
                if (AtackingEnemy[i].GetComponent<EnemyController>().TargetEnemy != gameObject)
                    AtackingEnemy.Remove(AtackingEnemy[i]);
            }
            else
                AtackingEnemy.Remove(AtackingEnemy[i]);
                    
        }


        // Stays true only if the player neither runs nor carries something while moving this
        // frame; it gates recovery below.
        bool Free = true;

        // A knocked-out player drops whatever the hand holds.
        if(isKnockout && takeObject.hand.isHave())
            takeObject.OnThrow();

        // Speed above MaxSpeed counts as running: it drains endurance at the run rate and keeps
        // the run sound looping.
        if (curentSpeed.magnitude > MaxSpeed)
        {
            SoundManager.Instance.StartRun();
            Endurance -= SpawnPlayers.Instance.RateEnduranceToRun * Time.deltaTime;
            Free = false;
        }
        else
            SoundManager.Instance.StopRun();

        // Carrying costs endurance only while moving faster than 5% of MaxSpeed (0.5 for MaxSpeed
        // 10), at separate heavy and light rates.
        if(takeObject.isHas() && curentSpeed.magnitude > 0.05f * MaxSpeed)
        {
            if (takeObject.isHeavy())
                Endurance -= SpawnPlayers.Instance.RateEnduranceSpendOnCarryingHeavy * Time.deltaTime;
            else
                Endurance -= SpawnPlayers.Instance.RateEnduranceSpendOnCarryingLight * Time.deltaTime;
            Free = false;
        }

        // Endurance recovers only while neither running nor carrying on the move. For example,
        // rate 5, increment 1 and Recovery 2 give 5 + 1*2 = 7 per second. During knockout curentSpeed is zero,
        // so this is what reaches the wake-up threshold.
        if(Free)
            Endurance += (SpawnPlayers.Instance.EnduranceRecoveryRate + SpawnPlayers.Instance.EnduranceRecoveryRateInc * Recovery) * Time.deltaTime;

        if (Endurance > MaxEndurance)
            Endurance = MaxEndurance;

        // Endurance is floored at 0, and Knockout is requested on every frame at 0; Knockout
        // ignores the repeats.
        if (Endurance <= 0)
        {
            Endurance = 0;
            Knockout();
        }
    }

    /// <summary>
    /// The isKnockout guard makes this run once per knockout. It stops movement, drops the held
    /// object, hands the body to the ragdoll and enables the Trash component; recovery happens in
    /// FixedUpdate.
    /// </summary>
    void Knockout()
    {
        if (!isKnockout)
        {

            foreach (var particle in knockoutParticles)
            {
                particle.SetActive(true);
            }

            SoundManager.Instance.StartKnockout();

            curentSpeed = Vector3.zero;
            takeObject.OnThrow();
            isKnockout = true;
            agent.enabled = false;
            Body.isKinematic = true;
            Body.useGravity = false;
            OnOffRagDoll(true);
            GetComponentInChildren<Trash>().enabled = true;

            foreach (var circle in Circles)
            {
                circle.SetActive(false);
            }
        }
    }

    void FixedUpdate()
    {
        if (!UIController.Instance.start)
            return;

        if (isKnockout)
        {
            // Each step the root is moved to the ragdoll's MainJoint, so that after recovery the
            // character stands where the ragdoll lay; MainJoint is then written back to that same
            // point.
            Vector3 pos = MainJoint.transform.position;

            transform.position = pos;
            MainJoint.transform.position = pos;

            // Root colliders are switched off on every knocked-out step.
            foreach (var colide in GetComponents<Collider>())
            {
                colide.enabled = false;
            }

            // Wakes above half of MaxEndurance: with 100 that means above 50, about 7 s from 0 at
            // 7 per second.
            if (Endurance > MaxEndurance * 0.5f)
            {
                isKnockout = false;

                foreach (var particle in knockoutParticles)
                {
                    particle.SetActive(false);
                }

                SoundManager.Instance.StopKnockout();

                agent.enabled = true;
                Body.isKinematic = true;
                Body.useGravity = true;
                OnOffRagDoll(false);
                GetComponentInChildren<Trash>().enabled = false;

                foreach (var colide in GetComponents<Collider>())
                {
                    colide.enabled = true;
                }

                foreach (var circle in Circles)
                {
                    circle.SetActive(true);
                }
            }
            
            // Runs on every knocked-out step, recovered or not: the agent is on only when awake,
            // gravity is on and the animator speed is 0.
            agent.enabled = !isKnockout;
            Body.useGravity = true;
            CurentScin.GetComponent<Animator>().SetFloat("speed", 0);
        }
        else
        {
            // If the limbs are still physical while awake, switch back to animated.
            if (!MainJoint.GetComponent<Rigidbody>().isKinematic)
                OnOffRagDoll(false);

            float Hor = CrossPlatformInputManager.GetAxis("Horizontal");
            float Ver = CrossPlatformInputManager.GetAxis("Vertical");

            // Once the slowdown has run out, full speed returns and the slowdown effects are
            // hidden.
            if (timeSlowDown <= 0)
            {
                SpeedK = 1;

                foreach (var effect in SlowDownEfects)
                {
                    effect.SetActive(false);
                }
            }
            else
                timeSlowDown -= Time.fixedDeltaTime;

            float Baggage = 1;
            if (CurentScin.GetComponentInChildren<Hand>().isHave())
                Baggage = 1 - BaggageEfect;

            // Each step adds input times 20% of MaxSpeed: full stick with MaxSpeed 10 adds 2 to
            // the speed per step.
            Vector3 newM = new Vector3(Hor, 0, Ver);
            curentSpeed += newM * (MaxSpeed * 0.2f);

            // When running and not slowed, speed is clamped to RunSpeed. Otherwise, above
            // MaxSpeed*SpeedK, speed loses 1.5*dt of itself and this step's input boost is taken
            // back, so it eases down toward the cap rather than snapping to it. With SlowDownHard
            // 0.5 and MaxSpeed 10 the cap is 5.
            if (canRun && timeSlowDown <= 0)
            {
                if (curentSpeed.magnitude >= RunSpeed)
                    curentSpeed = curentSpeed.normalized * RunSpeed;
            }
            else if (curentSpeed.magnitude >= MaxSpeed * SpeedK)
            {
                curentSpeed = curentSpeed - curentSpeed * 1.5f * Time.fixedDeltaTime - newM * (MaxSpeed * 0.2f);
            }

            if (curentSpeed.magnitude <= 0)
                curentSpeed = Vector3.zero;

            if (isStop)
                curentSpeed = Vector3.zero;
            // Without input (stick under 0.1) speed decays by 5*dt per step, about 10% at a 0.02 s
            // step.
            if (newM.magnitude <= 0.1f)
                curentSpeed -= curentSpeed * 5 * Time.fixedDeltaTime;

            // Animator speed is current speed as a fraction of RunSpeed: 10 of 20 gives 0.5.
            CurentScin.GetComponent<Animator>().SetFloat("speed", Mathf.Abs(curentSpeed.magnitude / RunSpeed));
            // Translate works in local space by default, so the world displacement
            // curentSpeed*dt*Baggage is converted to local coordinates first.
            transform.Translate(transform.InverseTransformPoint(transform.position + curentSpeed * Time.fixedDeltaTime * Baggage));
            
            // Turns the player to face the direction of motion.
            transform.LookAt(transform.position + curentSpeed);

        }
        
    }

    /// <summary>
    /// Switches between animated and ragdoll bodies. With on, the Animator stops driving the bones,
    /// root colliders go off, limb rigidbodies become dynamic with gravity, limb colliders come on
    /// and the root Rigidbody turns kinematic without gravity; off reverses each of these.
    /// </summary>
    public void OnOffRagDoll(bool on)
    {
        CurentScin.GetComponent<Animator>().enabled = !on;

        foreach (var collider in GetComponents<Collider>())
            collider.enabled = !on;// BodyCollider
        foreach(var rg in CurentScin.GetComponentsInChildren<Rigidbody>())
        {
            rg.isKinematic = !on;
            rg.useGravity = on;
        }
        GetComponent<Rigidbody>().isKinematic = on;
        GetComponent<Rigidbody>().useGravity = !on;
        foreach (var collider in CurentScin.GetComponentsInChildren<Collider>())
            collider.enabled = on;
    }

    /// <summary>
    /// Applies a hit from a thrown object. With an Enemy, hits from the object in this player's own
    /// hand are ignored, only objects with an EnemyController count, and endurance drops by base +
    /// Power*inc. With a null Enemy only the sound and slowdown apply. Heavy sets SpeedK to 1 -
    /// SlowDownHard (0.5 by default) and light to 1 - SlowDownLight (0.7) for SlowDownTime seconds.
    /// </summary>
    public void SlowDown(bool heavy, GameObject Enemy)
    {
        if (Enemy != null)
        {
            if (Enemy != takeObject.hand.ObjectInHand())
            {
                EnemyController enemy = Enemy.GetComponent<EnemyController>();
                if (enemy != null)
                {
                    Debug.Log("SlowDown");
                    if (heavy)
                    {
                        SoundManager.Instance.HitThrowHeavy();
                        Endurance -= SpawnPlayers.Instance.EnemyThrowHeavy + enemy.Power * SpawnPlayers.Instance.EnemyThrowHeavyInc;
                    }
                    else
                    {
                        SoundManager.Instance.HitThrowLight();
                        Endurance -= SpawnPlayers.Instance.EnemyThrowLight + enemy.Power * SpawnPlayers.Instance.EnemyThrowLightInc;
                    }

                    foreach (var effect in SlowDownEfects)
                    {
                        effect.SetActive(true);
                    }

                    SpeedK = 1 - SlowDownLight;
                    if (heavy)
                        SpeedK = 1 - SlowDownHard;

                    timeSlowDown = SlowDownTime;
                }
            }
        }
        else
        {
            if (heavy)
            {
                SoundManager.Instance.HitThrowHeavy();
            }
            else
            {
                SoundManager.Instance.HitThrowLight();
            }

            foreach (var effect in SlowDownEfects)
            {
                effect.SetActive(true);
            }

            SpeedK = 1 - SlowDownLight;
            if (heavy)
                SpeedK = 1 - SlowDownHard;

            timeSlowDown = SlowDownTime;
        }
    }

    /// <summary>
    /// Stop(true) freezes movement until Stop(false) is called.
    /// </summary>
    public void Stop(bool stop)
    {
        isStop = stop;
        if (stop)
            curentSpeed = Vector3.zero;
    }

    void EnemyDetect()
    {
        // If the first entry is destroyed it is removed and AtackEnemy keeps its previous value;
        // destroyed entries further on are skipped.
        if (EnemyObjects.Count > 0)
        {
            if (EnemyObjects[0] != null)
            {
                // The enemy nearest to the AtackPoint wins; on a tie the earlier entry is kept.
                float range = Vector3.Distance(AtackPoint.transform.position, EnemyObjects[0].transform.position);
                AtackEnemy = EnemyObjects[0];
                foreach (GameObject Enemy in EnemyObjects)
                {
                    if (Enemy == null)
                        continue;
                    float range2 = Vector3.Distance(AtackPoint.transform.position, Enemy.transform.position);
                    if (range > range2)
                    {
                        range = range2;
                        AtackEnemy = Enemy;
                    }
                }
            }
            else
                EnemyObjects.Remove(EnemyObjects[0]);
        }
        else
            AtackEnemy = null;

        if (AtackEnemy != null)
        {
            // y is zeroed so the player turns only around the vertical axis.
            Vector3 direction = AtackEnemy.transform.position - transform.position;
            direction.y = 0;
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    /// <summary>
    /// Stops the player, turns it to the nearest enemy and plays the animation; OnMyAtack later
    /// applies the hit to the AtackEnemy chosen here.
    /// </summary>
    public void AtackLight()
    {
        Stop(true);
        EnemyDetect();
        CurentScin.GetComponent<Animator>().Play("Attack-Light");
    }

    public void AtackHeavy()
    {
        Stop(true);
        EnemyDetect();
        CurentScin.GetComponent<Animator>().Play("AttackHeavy");
    }

    /// <summary>
    /// Charges endurance for the attack even when there is no target. The target's NavMeshAgent is
    /// turned off and its Rigidbody made dynamic so that the impulse, aimed from this player toward
    /// the enemy, can move it; then the enemy is told it was hit.
    /// </summary>
    public void OnMyAtack(bool heavy)
    {
        float Force = LightAtackForce;

        Debug.Log("MyAttack");

        if (heavy)
        {
            Endurance -= SpawnPlayers.Instance.EnduranceHeavyAttack;
            Force = HeavyAtackForce;
            SoundManager.Instance.HeavyAttack();
        }else
        {
            Endurance -= SpawnPlayers.Instance.EnduranceLightAttack;
            SoundManager.Instance.Attack();
        }

        if (AtackEnemy != null)
        {
            AtackEnemy.GetComponent<NavMeshAgent>().enabled = false;
            AtackEnemy.GetComponent<Rigidbody>().isKinematic = false;
            AtackEnemy.GetComponent<Rigidbody>().useGravity = true;
            AtackEnemy.GetComponent<Rigidbody>().AddForce((AtackEnemy.transform.position - transform.position).normalized * Force, ForceMode.Impulse);
            AtackEnemy.GetComponent<EnemyController>().Hit(gameObject,heavy);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Landing on the floor ends the jump, so the next one is not cancelled as airborne.
        if (collision.gameObject.tag == "Location" && !isKnockout)
        {
            agent.enabled = true;
            Body.isKinematic = true;
        }
    }

    /// <summary>
    /// Each exit removes one matching entry, as each enter added one.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy")
        {
            EnemyObjects.Remove(other.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            EnemyObjects.Add(other.gameObject);
        }
    }

    /// <summary>
    /// Sets the jump charge to 10% of JumpForce; Update then grows it toward 50%.
    /// </summary>
    public void JumpEnergy()
    {
        jumpEnegry = JumpForce * 0.1f;
    }

    /// <summary>
    /// Refused while carrying a heavy object or while the agent is off (airborne or knocked out),
    /// and the charge is cleared in every case. Otherwise physics takes over from the agent with an
    /// impulse of JumpForce plus charge: JumpForce 10 with a full charge of 5 gives 15.
    /// </summary>
    public void Jump()
    {
        if (takeObject.isHeavy())
        {
            jumpEnegry = 0;
            return;
        }
        if (!agent.enabled)
        {
            jumpEnegry = 0;
            return;
        }

        SoundManager.Instance.Jump();
        CurentScin.GetComponent<Animator>().Play("Jump");
        agent.enabled = false;
        Body.isKinematic = false;
        Body.useGravity = true;
        Debug.Log("Jump");
        Endurance -= SpawnPlayers.Instance.EnduranceToJump;
        Body.AddForce(transform.up * (JumpForce + jumpEnegry), ForceMode.Impulse);
        jumpEnegry = 0;
    }

    /// <summary>
    /// Subtracts base + Power*inc for an enemy melee hit. If that empties endurance, the enemy
    /// spawns its knockout particles; the knockout itself happens in the next Update.
    /// </summary>
    public void Hit(bool heavy, GameObject Enemy)
    {
        var controller = Enemy.GetComponent<EnemyController>();
        Debug.Log("Hit - " + Enemy.name);
        if (heavy)
        {
            Endurance -= SpawnPlayers.Instance.EnemyHeavyAttack + controller.Power * SpawnPlayers.Instance.EnemyHeavyAttackInc;
        }
        else
        {
            Endurance -= SpawnPlayers.Instance.EnemyLightAttack + controller.Power * SpawnPlayers.Instance.EnemyLightAttackInc;
        }

        if (Endurance <= 0)
        {
            controller.KnockoutParticles(heavy);
        }

        StartCoroutine(OnHit());
    }

    /// <summary>
    /// Waits for the body to start moving and then to stop, then hands control back to the
    /// NavMeshAgent with a kinematic root.
    /// </summary>
    IEnumerator OnHit()
    {

        while (Body.velocity.magnitude == 0)
            yield return null;

        while (Body.velocity.magnitude > 0)
            yield return null;

        Body.isKinematic = true;
        agent.enabled = true;
    }

    /// <summary>
    /// Drops the held object, plays the death sound and takes this player out of
    /// SpawnPlayers.AllPlayers.
    /// </summary>
    public void Death()
    {
        takeObject.OnThrow();
        SoundManager.Instance.Death();

        SpawnPlayers.Instance.AllPlayers.Remove(gameObject);
    }

    public void WinAnimation()
    {
        curentSpeed = Vector3.zero;
        CurentScin.GetComponent<Animator>().Play("Win");
    }

    private AudioSource source;

    /// <summary>
    /// Plays on this player's own AudioSource, so a laugh does not cut off the shared effects
    /// source.
    /// </summary>
    public void PlayLaugh()
    {
        SoundManager.Instance.Laugh(source);
    }

    /// <summary>
    /// Spawns HitParticles at the hand's light or heavy holding point and destroys the copy after
    /// the prefab's ParticleSystem main duration.
    /// </summary>
    public void KnockoutParticles(bool heavy)
    {
        Vector3 pos = takeObject.hand.LightPosition.transform.position;

        if (heavy)
            pos = takeObject.hand.HeavyPosition.transform.position;

        GameObject cur = Instantiate(HitParticles, pos, HitParticles.transform.rotation);

        Destroy(cur, HitParticles.GetComponent<ParticleSystem>().main.duration);
    }

    /// <summary>
    /// Stops any running OnHit waits along with the object.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}

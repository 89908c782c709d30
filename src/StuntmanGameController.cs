/*
 * Holds a ragdoll skin together. Start gathers every CharacterJoint under the current skin of the
 * sibling EnemyController or PlayerController, recording each jointed part's connected body and
 * resting local position. Update snaps a part back whenever it strays from its connected body. One
 * controller, with its skin set, must be present before Start, and each joint needs a connected
 * body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StuntmanGameController : MonoBehaviour
{
    private List<Rigidbody> allRigidbodies;
    private Dictionary<Transform, Transform> allBodyDist;
    private Dictionary<Transform, Vector3> defaultLocalPositions;

    private Rigidbody head;
    [HideInInspector]
    public float maxVelocity;

    private float oneSecJetPack; 
    void Start()
    {
        var enemy = GetComponent<EnemyController>();
        var player = GetComponent<PlayerController>();

        GameObject plrChild = null;
        if (enemy != null)
        {
            plrChild = enemy.CurentScin;
        }
        else if (player != null)
        {
            plrChild = player.CurentScin;
        }

        allRigidbodies = plrChild.GetComponentsInChildren<Rigidbody>().ToList();

        var allJoints = new List<CharacterJoint>();
        allRigidbodies.ForEach(rb =>
            {
                var joint = rb.GetComponent<CharacterJoint>();
                if (joint != null) allJoints.Add(joint);
            }
        );

        allBodyDist = new Dictionary<Transform, Transform>();
        defaultLocalPositions = new Dictionary<Transform, Vector3>();
        allJoints.ForEach(j =>
            {
                allBodyDist.Add(j.transform, j.connectedBody.transform);
                defaultLocalPositions.Add(j.transform, j.transform.localPosition);
            }
        );
    }

    void Update()
    {
        foreach (Transform key in allBodyDist.Keys)
        {
            // The threshold is one world unit between the part and the body it is jointed to.
            if (Vector3.Distance(key.position, allBodyDist[key].position) > 1f)
            {
                key.localPosition = defaultLocalPositions[key];
            }
        }
    }
}

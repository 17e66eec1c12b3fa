/*
 * Walks an agent's first child between waypoints. Start collects the children of a child named
 * "Path" as targets. Each unpaused Update moves the agent toward the current target, optionally
 * turning it, and then picks the next target once the agent has waited idleTime seconds within
 * stoppingDistance. Targets are visited in order and wrap back to the first, or are chosen at
 * random.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicPathfinding : MonoBehaviour
{
    #region Speed

    [Tooltip("This is the amount of time that the agent will go idle for at each stop."), Range(0, 4)]
    public float idleTime;
    float tempIdleTime;

    [Header("Speed"), Range(0, 3)]
    [Tooltip("This is the speed at which the enemy will go.")]
    public float speed = 1;

    #endregion

    #region Targeting

    [Header("Stopping Distance"), Range(0.05f, 0.5f)]
    [Tooltip("How close the agent will get to its target before moving on to the next one.")]
    public float stoppingDistance = 0.15f;

    [Tooltip("This is what the agent is currently targeting.")]
    [SerializeField]
    int target;
    [Header("Targeting")]
    [Tooltip("This will randomise targets making the agent go to a random target each time.")]
    [SerializeField]
    bool randomTargeting;
    [Tooltip("Enable if you what the agent to face its next target.")]
    [SerializeField]
    bool faceTarget;
    [Tooltip("This shows all targets with this agents path.")]
    List<Transform> targets = new List<Transform>();

    #endregion

    // Use this for initialization
    void Start()
    {
        #region Target Initialisation

        if (transform.Find("Path").childCount == 0)
        {
            Debug.LogError("No paths found on " + name + " game object. " + GetType() + ".cs requires paths.");
        }
        else if (transform.Find("Path").childCount == 1)
        {
            // With a single waypoint there is nothing to patrol, so the component removes itself;
            // Destroy takes effect later in the frame, so the rest of Start still runs.
            Destroy(this);
        }

        target = 0;

        for (int i = 0; i < transform.Find("Path").childCount; i++)
        {
            targets.Add(transform.Find("Path").GetChild(i));
        }

        #endregion

        tempIdleTime = idleTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (DataManager.GamePaused)
        {
            return;
        }

        // After target++ passes the last waypoint, target equals Count; it is wrapped back to 0
        // here, before Move indexes the list.
        if (target == targets.Count)
        {
            target = 0;
        }

        Move();
        Targeting();
    }

    void Move()
    {
        // Only child 0 moves, so the Path waypoints, which are also children of this transform,
        // stay in place while the agent walks among them.
        transform.GetChild(0).position = Vector3.MoveTowards(transform.GetChild(0).position, targets[target].position, speed * Time.deltaTime);

        if (faceTarget)
        {
            FaceTarget(targets[target].position);
        }
    }

    public void FaceTarget(Vector3 _target)
    {
        // Future variable that grabs the direction of the target from the agent.
        Vector3 direction = (_target - transform.GetChild(0).position).normalized;
        // The direction flattened onto the horizontal plane.
        Vector3 horizontalDirection = new Vector3(direction.x, 0, direction.z);
        // Only rotate when there is a horizontal direction to look along
        if (horizontalDirection != Vector3.zero)
        {
            Quaternion _lookRotation = Quaternion.LookRotation(horizontalDirection);
            // A factor of deltaTime × 0.5 covers only a small share of the remaining angle each
            // frame (about 0.8% at 60 fps), so the turn eases in slowly.
            transform.GetChild(0).rotation = Quaternion.Slerp(transform.GetChild(0).rotation, _lookRotation, Time.deltaTime * 0.5f);
        }
    }

    void Targeting()
    {
        // If we are within range of a certain target, go to the next one.
        if (Vector3.Distance(targets[target].position, transform.GetChild(0).position) <= stoppingDistance)
        {
            // The countdown runs only while the agent is within stoppingDistance; with idleTime 2,
            // the agent waits about 2 seconds at each stop.
            tempIdleTime -= Time.deltaTime;
            if (tempIdleTime < 0)
            {
                if (randomTargeting)
                {
                    // The integer upper bound is exclusive, so any index can come up, including
                    // the current one, which keeps the agent at the same stop for another idle
                    // period.
                    target = Random.Range(0, targets.Count);
                }
                else
                {
                    target++;
                }
                tempIdleTime = idleTime;
            }
        }
    }
}

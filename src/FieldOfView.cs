/*
 * Detects targets inside a view cone and drives the enemy's shooting, while building a mesh of the
 * visible area clipped by obstacles. A coroutine refreshes visibleTargets every 0.2 seconds. Each
 * frame, Update reads that list and calls ShootAR on whichever shooting component Start cached, or
 * switches the firing animation off. LateUpdate rebuilds the view mesh by sweeping rays across the
 * angle. Where neighbouring rays disagree, FindEdge bisects between them so obstacle corners come
 * out sharp. ViewCast and DirFromAngle supply the ray results and directions that both drawing
 * steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldOfView : MonoBehaviour {
    [Header("Angles:")]
    [Tooltip("This is how wide the agents view angle is.")]
    [Range(0, 360)]
    public float viewAngle;

    [Tooltip("This is how far this agent can see.")]
    [Range(5, 70)]
    public float viewRadius;

    [Header("Masks:")]
    [Tooltip("These are the layer masks to so that agent can differentiate what is a player and what  is an obstacle.")]
    public LayerMask targetMask;
    public LayerMask obstacleMask;

    [Header("Currently Visible:")]
    [Tooltip("This shows all targets that this agent can see.")]
    [HideInInspector] public List<Transform> visibleTargets = new List<Transform>();
    
    [Header("Cache:")]
    EnemyShooting Shooting;
    DarkEnemyShooting DarkShooting;
    MeshFilter viewMeshFilter;
    Mesh viewMesh;
    /// <summary>
    /// Rays per degree of view angle: with viewAngle 90 and a value of 1, DrawFieldOfView casts 91
    /// rays.
    /// </summary>
    float meshResolution = 1;
    /// <summary>
    /// Two neighbouring rays that both hit, but whose distances differ by more than this, are
    /// treated as lying on different surfaces and trigger edge refinement.
    /// </summary>
    float edgeDstThreshold = 0.5f;
    /// <summary>
    /// Bisection steps in FindEdge. Each step halves the angular gap, so 4 steps narrow a 1 degree
    /// gap to 1/16 degree.
    /// </summary>
    int edgeResolveIterations = 4;


    private void Start() {
        viewMeshFilter = transform.Find("ViewVisualisation").GetComponent<MeshFilter>();
        viewMesh = new Mesh();
        viewMesh.name = "View Mesh";
        viewMeshFilter.mesh = viewMesh;
        // The string overload passes 0.2 as the delay, so targets are rescanned every 0.2 seconds
        // rather than every frame.
        StartCoroutine("FindTargetsWithDelay", 0.2f);
        // When no EnemyShooting is present, the DarkEnemyShooting reference is cached instead.
        // Update calls one of the two every frame.
        if (GetComponent<EnemyShooting>()) {
            Shooting = GetComponent<EnemyShooting>();
        } else {
            DarkShooting = GetComponent<DarkEnemyShooting>();
        } 
    }

    private IEnumerator FindTargetsWithDelay(float delay) {
        while (true) {
            yield return new WaitForSeconds(delay);
            FindVisibleTargets();
        }
    }

    private void Update() {
        if (DataManager.GamePaused) {return;}
        // Shooting only happens when exactly one target is visible. Zero targets or several
        // targets both turn the firing animation off.
        if (visibleTargets.Count == 1) {
            if (Shooting) {
                Shooting.ShootAR(visibleTargets[0].transform);
            } else {
                DarkShooting.ShootAR(visibleTargets[0].transform);
            }
        } else {
            if (Shooting) {
                Shooting.PlayAnimation(false);
            } else {
                DarkShooting.PlayAnimation(false);
            }
        }
    }

    private void LateUpdate() {
        DrawFieldOfView();
    }

    void FindVisibleTargets() {
        visibleTargets.Clear();
        // The sphere overlap gives candidates within viewRadius. The angle test keeps those within
        // half the view angle either side of forward. The obstacle ray, limited to the target's
        // distance, drops any target behind cover.
        Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, viewRadius, targetMask);

        foreach (Collider target in targetsInViewRadius) {
            Transform _target = target.transform;
            Vector3 dirToTarget = (_target.position - transform.position).normalized;

            if (Vector3.Angle(transform.forward, dirToTarget) < (viewAngle / 2)) {
                float dstToTarget = Vector3.Distance(transform.position, _target.position);
                
                if (!Physics.Raycast(transform.position, dirToTarget, dstToTarget, obstacleMask)) {
                    visibleTargets.Add(_target);
                }
            }
        }
    }

    void DrawFieldOfView() {
        // Example: viewAngle 90 gives stepCount 90 and stepAngleSize 1, so rays run from yaw minus
        // 45 to yaw plus 45 inclusive.
        int stepCount = Mathf.RoundToInt(viewAngle * meshResolution);
        float stepAngleSize = viewAngle / stepCount;
        List<Vector3> viewPoints = new List<Vector3>();
        ViewCastInfo oldViewCast = new ViewCastInfo();

        for (int i = 0; i <= stepCount; i++) {
            float angle = transform.eulerAngles.y - viewAngle / 2 + stepAngleSize * i;
            ViewCastInfo newViewCast = ViewCast(angle);

            if (i > 0) {
                bool edgeDstThresholdExceeded = Mathf.Abs(oldViewCast.dst - newViewCast.dst) > edgeDstThreshold;
                // Refinement runs when one ray hits and its neighbour misses, or when both hit at
                // distances differing by more than edgeDstThreshold.
                if (oldViewCast.hit != newViewCast.hit || (oldViewCast.hit && newViewCast.hit && edgeDstThresholdExceeded)) {
                    EdgeInfo edge = FindEdge(oldViewCast, newViewCast);
                    // FindEdge leaves a side at Vector3.zero when no bisection ray landed on it,
                    // so zero is skipped as "no point".
                    if (edge.pointA != Vector3.zero) {
                        viewPoints.Add(edge.pointA);
                    }
                    if (edge.pointB != Vector3.zero) {
                        viewPoints.Add(edge.pointB);
                    }
                }

            }

            viewPoints.Add(newViewCast.point);
            oldViewCast = newViewCast;
        }

        // The extra vertex is the origin at index 0, and the triangles fan out from it. For
        // example, 4 view points give 5 vertices and the 3 triangles (0,1,2), (0,2,3) and (0,3,4).
        int vertexCount = viewPoints.Count + 1;
        var verticies = new Vector3[vertexCount];
        var triangles = new int[(vertexCount - 2) * 3];

        verticies[0] = Vector3.zero;
        for (int i = 0; i < vertexCount - 1; i++) {
            // Ray points are world positions, so they are converted into this object's local space
            // before use as mesh vertices.
            verticies[i + 1] = transform.InverseTransformPoint(viewPoints[i]);

            if (i < vertexCount - 2) {
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
        }

        viewMesh.Clear();
        viewMesh.vertices = verticies;
        viewMesh.triangles = triangles;
        viewMesh.RecalculateNormals();
    }

    EdgeInfo FindEdge(ViewCastInfo minViewCast, ViewCastInfo maxViewCast)
    {
        float minAngle = minViewCast.angle;
        float maxAngle = maxViewCast.angle;
        Vector3 minPoint = Vector3.zero;
        Vector3 maxPoint = Vector3.zero;

        for (int i = 0; i < edgeResolveIterations; i++) {
            // A midpoint ray that agrees with the min side moves minAngle up; otherwise maxAngle
            // moves down. minPoint and maxPoint therefore end as the last rays found on each side
            // of the edge.
            float angle = (minAngle + maxAngle) / 2;
            ViewCastInfo newViewCast = ViewCast(angle);

            bool edgeDstThresholdExceeded = Mathf.Abs(minViewCast.dst - newViewCast.dst) > edgeDstThreshold;
            if (newViewCast.hit == minViewCast.hit && !edgeDstThresholdExceeded) {
                minAngle = angle;
                minPoint = newViewCast.point;
            } else {
                maxAngle = angle;
                maxPoint = newViewCast.point;
            }
        }
        return new EdgeInfo(minPoint, maxPoint);

    }

    ViewCastInfo ViewCast(float globalAngle) {
        Vector3 dir = DirFromAngle(globalAngle, true);

        if (Physics.Raycast(transform.position, dir, out RaycastHit hit, viewRadius, obstacleMask)) {
            return new ViewCastInfo(true, hit.point, hit.distance, globalAngle);
        } else {
            // A miss returns the point at full viewRadius along the direction, with dst set to
            // viewRadius, so the mesh reaches the edge of the circle there.
            return new ViewCastInfo(false, transform.position + dir * viewRadius, viewRadius, globalAngle);
        }
    }

    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal) {
        // A local angle gets the object's yaw added first.
        if (!angleIsGlobal) {
            angleInDegrees += transform.eulerAngles.y;
        }
        // Angles are measured clockwise from +Z in the horizontal plane: 0 degrees gives (0,0,1)
        // and 90 degrees gives (1,0,0).
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }

    /// <summary>
    /// Result of one view ray: whether it hit an obstacle, where it ended, how far it went and at
    /// which global angle.
    /// </summary>
    public struct ViewCastInfo {
        public bool hit;
        public Vector3 point;
        public float dst;
        public float angle;

        public ViewCastInfo(bool _hit, Vector3 _point, float _dst, float _angle) {
            hit = _hit;
            point = _point;
            dst = _dst;
            angle = _angle;
        }
    }

    /// <summary>
    /// The points found closest to either side of an edge. Vector3.zero means no point was found on
    /// that side.
    /// </summary>
    public struct EdgeInfo 
    {
        public Vector3 pointA;
        public Vector3 pointB;

        public EdgeInfo (Vector3 _pointA, Vector3 _pointB)
        {
            pointA = _pointA;
            pointB = _pointB;
        }

    }

}

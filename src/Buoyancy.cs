using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Samples the collider's bounds as a grid of local-space points and, at each submerged point,
/// pushes the body with buoyancy plus velocity damping. Nothing runs until NewParent is received,
/// because body stays null until then.
/// </summary>
public class Buoyancy : MonoBehaviour {

    private const float DAMPFER = 0.1f;
    private const float WATER_DENSITY = 1000;

    public bool isConcave;
    public float density = 500f;
    public int slicesPerAxis = 2;
    public int voxelsLimit = 16;
    private float voxelHalfHeight;
    private Vector3 localArchimedesForce;
    private List<Vector3> voxels;
    //collider to use
    private bool isMeshCollider;
    //for debug
    private List<Vector3[]> forces;
    //body to apply force
    private Rigidbody body;
    Vector3 vel;
    Vector3 prev_pos;
    ParticleEmitter emiter;
    Transform water;

    void Awake()
    { 

    }
    //called from NewParent once the body is known
    void InitBounce()
    {
        //create list for debug force
        forces = new List<Vector3[]>();
        //save current tranform
        Quaternion stored_rotation = transform.rotation;
        Vector3 stored_position = transform.position;

        // Bounds are world axis-aligned, so measuring at identity rotation and origin makes them
        // fit the object itself. The grid points then come out in this object's local space.
        transform.rotation = Quaternion.identity;
        transform.position = Vector3.zero;

        //search for any collider, if no one, create new mesh collider
        if (GetComponent<Collider>() == null)
            gameObject.AddComponent<MeshCollider>();

        isMeshCollider = GetComponent<MeshCollider>() != null;

        Bounds bounds = GetComponent<Collider>().bounds;

        // voxelHalfHeight is the smallest bounds side divided by 2 * slicesPerAxis, half of one
        // slice. Example: bounds 2x1x4 with 2 slices gives 1 / 4 = 0.25.
        if (bounds.size.x < bounds.size.y)
            voxelHalfHeight = bounds.size.x; else
                voxelHalfHeight = bounds.size.y;

        if (bounds.size.z < voxelHalfHeight)
            voxelHalfHeight = bounds.size.z;

        voxelHalfHeight /= 2 * slicesPerAxis;

        //if no one, creare new one
        if (body == null)
            body = gameObject.AddComponent<Rigidbody>();

        // Inside-testing is used only when a MeshCollider exists and isConcave is set. Every other
        // case keeps the full grid.
        voxels = SliceIntoVoxels(isMeshCollider && isConcave);

        //restore it
        transform.rotation = stored_rotation;
        transform.position = stored_position;

        // The volume comes from mass and density rather than from the mesh. Example: mass 10 and
        // density 500 give 0.02.
        float volume = body.mass / density;

        // Welding must happen before the force is split, because it changes voxels.Count.
        WeldPoints(voxels, voxelsLimit);

        float archimedesForceMagnitude = WATER_DENSITY * Mathf.Abs(Physics.gravity.y) * volume;
        // Total lift is split evenly over the voxels. Example: 1000 * 9.81 * 0.02 = 196.2 N, so 8
        // voxels get 24.525 N each.
        localArchimedesForce = new Vector3(0, archimedesForceMagnitude, 0) / voxels.Count;
    }

    /// <summary>
    /// Message handler. It needs a child named "patrs" and an object tagged "water". The body is
    /// taken from the root, and InitBounce adds one to this object if the root has none.
    /// </summary>
    void NewParent()
    {
        body = transform.root.GetComponent<Rigidbody>();
        emiter = transform.Find("patrs").GetComponent<ParticleEmitter>();
        water = GameObject.FindGameObjectWithTag("water").transform;
        InitBounce();
    }

    /// <summary>
    /// Points sit at the centres of an n x n x n grid of cells. Example: n = 2 on an axis from -2
    /// to 2 gives -1 and 1.
    /// </summary>
    List<Vector3> SliceIntoVoxels(bool concave)
    {
        var points = new List<Vector3>(slicesPerAxis * slicesPerAxis * slicesPerAxis);

        if (concave)
        {
            MeshCollider collider = GetComponent<MeshCollider>();

            //trick with convex check. Let it will be the same 
            bool storedConvexState = collider.convex;
            collider.convex = false;

            Bounds bounds = GetComponent<Collider>().bounds;

            //Method take this length and split to amount of pieces lenth, than start in center of point and add
            for (int x = 0; x < slicesPerAxis; x++)
            {
                for (int y = 0; y < slicesPerAxis; y++)
                {
                    for (int z = 0; z < slicesPerAxis; z++)
                    {
                        float _x = bounds.min.x + bounds.size.x / slicesPerAxis * (0.5f + x);
                        float _y = bounds.min.y + bounds.size.y / slicesPerAxis * (0.5f + y);
                        float _z = bounds.min.z + bounds.size.z / slicesPerAxis * (0.5f + z);

                        Vector3 point = transform.InverseTransformPoint(new Vector3(_x, _y, _z));

                        if (PointIsInsideMeshCollider(collider, new Vector3(_x, _y, _z)))
                        {
                            points.Add(point);
                        }
                    }
                }
            }

            // Falling back to the bounds centre keeps the list non-empty, so the later per-voxel
            // division has a divisor of at least 1.
            if (points.Count == 0)
                points.Add(transform.InverseTransformPoint(bounds.center));

            //return convexState
            collider.convex = storedConvexState;
        } else
        {
            Bounds bounds = GetComponent<Collider>().bounds;

            //Method take this length and split to amount of pieces lenth, than start in center of point and add
            for (int x = 0; x < slicesPerAxis; x++)
            {
                for (int y = 0; y < slicesPerAxis; y++)
                {
                    for (int z = 0; z < slicesPerAxis; z++)
                    {
                        float _x = bounds.min.x + bounds.size.x / slicesPerAxis * (0.5f + x);
                        float _y = bounds.min.y + bounds.size.y / slicesPerAxis * (0.5f + y);
                        float _z = bounds.min.z + bounds.size.z / slicesPerAxis * (0.5f + z);

                        Vector3 point = transform.InverseTransformPoint(new Vector3(_x, _y, _z));

                        points.Add(point);                        
                    }
                }
            }
        }

        return points;
    }

    //howto to detect inside. 
    static bool PointIsInsideMeshCollider(Collider c, Vector3 p)
    {
        var aroundDirections = new[]
        {
            Vector3.up,
            Vector3.down,
            Vector3.left,
            Vector3.right,
            Vector3.forward,
            Vector3.back,
        };

        foreach (var direction in aroundDirections)
        {
            RaycastHit hit;

            if (!c.Raycast(new Ray(p - direction * 1000, direction), out hit, 1000))
                return false;
        }

        return true;
    }

    //find closes point/points in a given list (by position)
    static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex)
    {
        float minDistance = float.MaxValue;
        float maxDistance = float.MinValue;

        firstIndex = 0;
        secondIndex = 1;

        for (int x = 0; x < list.Count - 1; x++)
        {
            for (int y = x + 1; y < list.Count; y++)
            {
                float currentDistance = Vector3.Distance(list[x], list[y]);

                if (currentDistance < minDistance)
                {
                    minDistance = currentDistance;
                    firstIndex = x;
                    secondIndex = y;
                }
                if (currentDistance > maxDistance)
                {
                    maxDistance = currentDistance;
                }
            }
        }
    }
    //with help of obove method, closes point swaps to one middle point (same position for both), so those pieces we dont need to calculate again
    static void WeldPoints(IList<Vector3> list, int targetCount)
    {
        if (list.Count <= 2 || targetCount < 2)
            return;

        while (list.Count > targetCount)
        {
            int p1, p2;
            FindClosestPoints(list, out p1, out p2);

            Vector3 middle = (list[p1] + list[p2]) * 0.5f;

            //removing larger index first to avoid shifting index
            list.RemoveAt(p2);
            // p1 is still valid here because p2 > p1.
            list.RemoveAt(p1);

            list.Add(middle);

        }
    }

    //i know it is not good methos for multiple water levels
    float GetWaterLevel(float x, float z)
    {
        // This is one flat level taken from the water transform. x and z are not used.
        return water.position.y;
    }

    void FixedUpdate()
    {
        if (body != null)
        {
            //clear previous frame data for debug output only
            forces.Clear();
            // This speed only drives the splash emitter, and on the first step it is measured
            // from the origin.
            vel = (transform.position - prev_pos) / Time.deltaTime;
            prev_pos = transform.position;
            //starting calculating
            foreach (var voxel in voxels)
            {
                Vector3 worldPos = transform.TransformPoint(voxel);

                float diff = GetWaterLevel(worldPos.x, worldPos.z);

                //check if under water
                if (worldPos.y - voxelHalfHeight < diff)
                {
                    //calculate how deep object
                    var k = (diff - worldPos.y) / (2f * voxelHalfHeight) + 0.5f;
                    if (k > 1f)
                        k = 1f;
                    if (k < 0f)
                        k = 0f;

                    //calculate velocity if it got him way lower/higher than previos pos
                    Vector3 velocity = body.GetPointVelocity(worldPos);

                    // Scaling by mass makes the damping a deceleration of 0.1 per unit of
                    // velocity, the same for any mass.
                    Vector3 dampingForce = -velocity * DAMPFER * body.mass;

                    //send force to rigidbody
                    Vector3 forceAdded = dampingForce + Mathf.Sqrt(k) * localArchimedesForce;

                    // Applying the force at the voxel rather than the centre of mass produces the
                    // righting torque.
                    body.AddForceAtPosition(forceAdded, worldPos);

                    //water splashes near the surface when moving fast
                    if (transform.position.y < (GetWaterLevel(worldPos.x, worldPos.z) + 1))
                    {
                        if (transform.position.y > (GetWaterLevel(worldPos.x, worldPos.z) - 1))
                        {
                            if (emiter != null)
                            {
                                // The emitter runs only while the object's pivot is within 1 unit
                                // of the surface and its speed exceeds 4.
                                if (vel.magnitude > 4)
                                    emiter.emit = true; else
                                    emiter.emit = false;
                            }
                        } else if (emiter != null)
                        {
                            emiter.emit = false;
                        }
                    } else if (emiter != null)
                    {
                        emiter.emit = false;
                    }

                    //add into list for debug.
                    forces.Add(new Vector3[] { worldPos, forceAdded });
                }
            }
        }
    }

    //simple debug
    void OnDrawGizmos() {
        // This guard covers the time before InitBounce.
        if (voxels == null || forces == null)
            return;

        Gizmos.color = Color.yellow;

        foreach (var voxel in voxels)
        {
            Gizmos.DrawCube(transform.TransformPoint(voxel), new Vector3(0.05f, 0.05f, 0.05f));
        }

        Gizmos.color = Color.cyan;

        foreach (var forceApplied in forces)
        {
            Gizmos.DrawCube(forceApplied[0], new Vector3(0.05f, 0.05f, 0.05f));
            // Dividing by mass draws the force as an acceleration, so the line length does not
            // depend on the body's mass.
            Gizmos.DrawLine(forceApplied[0], forceApplied[0] + forceApplied[1] / body.mass);
        }
    }
}

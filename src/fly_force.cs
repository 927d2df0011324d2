/*
 * Applies a lift-like force from a wing part to the root rigidbody. In normal mode, FixedUpdate
 * estimates the part's velocity from how far a centre point moved since the last physics step. It
 * takes the signed angle of that velocity around the forward axis and pushes along transform.up at
 * the mesh centre, in proportion to that angle, speed, y_lock and rul_force. In angular mode it
 * uses the root body's angular velocity, damped by perekos, instead. NewParent supplies root_body,
 * and the turn and go messages change rul_force, the tilt of "zak" and perekos.
 */
using UnityEngine;

public class fly_force : MonoBehaviour {

    public Rigidbody root_body;
    private Vector3 vel;
    private Vector3 prev;

    private Vector3 up;
    private Vector3 right;

    public float y_lock = 5.0f;

    private bool invert;

    private float angle_fire;

    private Transform center;
    private Vector3 real_center;

    private Vector3 up_forse;

    private float rul_force = 1.0f;

    public float rul_value;

    private bool rul_direct;

    private Transform zak;

    public bool angular;
    public float angular_force_value = 1.0f;

    /// <summary>
    /// Counts held tilt inputs: each press adds 1 and each release subtracts 1, so press/release
    /// pairs cancel out.
    /// </summary>
    private Vector3 perekos = Vector3.zero;
    public float perecos_value = 1.0f;

    private Vector3 per = new Vector3(1.0f,1.0f,1.0f);

	// Use this for initialization
	void Awake () {
	    zak = transform.Find("zak");

	    center = transform.Find("center");
        real_center = GetComponent<MeshFilter>().mesh.bounds.center;
                
	}

    void NewParent()
    {

        // Sets rul_direct by which world axis forward matches: left or back gives true, right or
        // forward gives false. Any other direction keeps the earlier value, which starts as false.
        if (transform.forward == Vector3.left)
        {
            rul_direct = true;
            print("left_up");
        }
        if (transform.forward == Vector3.right)
        {
            rul_direct = false;
            print("right_up");
        }
        if (transform.forward == Vector3.back)
        {
            rul_direct = true;
            print("left_up");
        }
        if (transform.forward == Vector3.forward)
        {
            rul_direct = false;
            print("right_up");
        }

        if (transform.up != Vector3.up)
        {
            invert = false;
        }
        else
        {
            invert = true;
        }

        // Force is applied only once this is set (see the root_body check in FixedUpdate).
        root_body = transform.root.GetComponent<Rigidbody>();
    }

    void go_left(bool b)
    {
        if (b)
        {
            perekos.x += 1;
        }
        else
        {
            perekos.x -= 1;
        }
    }

    void go_right(bool b)
    {
        if (b)
        {
            perekos.x -= 1;
        }
        else
        {
            perekos.x += 1;
        }
    }

    void go_fwd(bool b)
    {
        if (b)
        {
            perekos.z += 1;
        }
        else
        {
            perekos.z -= 1;
        }
    }

    void going_back(bool b)
    {
        if (b)
        {
            perekos.z -= 1;
        }
        else
        {
            perekos.z += 1;
        }
    }

    void turnleft(bool e)
    {
        if (e)
        {
            if (rul_direct)
            {
                // Each press also turns zak another 12 degrees on its local z axis, in the
                // opposite direction for the two rul_direct cases.
                rul_force = -rul_value;
                zak.localEulerAngles += new Vector3(0, 0, 12);
            }
            else
            {
                rul_force = rul_value;
                zak.localEulerAngles -= new Vector3(0, 0, 12);
            }
            
        }
        else
        {
            // Release restores the neutral multiplier of 1 and zeroes zak's rotation and the
            // sideways tilt count.
            rul_force = 1.0f;
            zak.localEulerAngles = Vector3.zero;
            perekos.x = 0;
        }
    }

    void turnright(bool e)
    {
        if (e)
        {
            if (rul_direct)
            {
                rul_force = rul_value;
                zak.localEulerAngles -= new Vector3(0,0,12);
            }
            else
            {
                rul_force = -rul_value;
                zak.localEulerAngles += new Vector3(0, 0, 12);                
            }
            
        }
        else
        {
            rul_force = 1.0f;
            zak.localEulerAngles = Vector3.zero;
        }
    }
	
	void FixedUpdate () {
	    
        if (!angular)
        {
            if (center==null)
            {
                // On the first step prev is still zero, so that estimate is the full world
                // position divided by the step time.
                vel = (transform.TransformPoint(real_center) - prev) / Time.deltaTime;
                prev = transform.TransformPoint(real_center);
            }
            else
            {
                vel = (center.position - prev) / Time.deltaTime;
                prev = center.position;
            }                     
            
        }
        else
        {
            if (root_body!=null)
            {
                vel = (root_body.angularVelocity);

                // Damps the angular speed only when the tilt sign matches the sign of forward's
                // component. For example, perekos.x > 0 with forward.x = 0.5 and perecos_value 1
                // halves vel.
                if (perekos.x>0)
                {
                    if (transform.forward.x>0)
                    {
                        vel = vel * (1-transform.forward.x * perecos_value);
                    }
                }
                if (perekos.x < 0)
                {
                    if (transform.forward.x < 0)
                    {
                        vel = vel * (1 + transform.forward.x*perecos_value);
                    }
                }
                if (perekos.z < 0)
                {
                    if (transform.forward.z < 0)
                    {
                        vel = vel * (1 + transform.forward.z*perecos_value);
                    }
                }
                if (perekos.z > 0)
                {
                    if (transform.forward.z > 0)
                    {
                        vel = vel * (1 - transform.forward.z * perecos_value);
                    }
                }
            }             
        }

        up = transform.up;

        right = transform.right;
        // Subtracting twice the vector flips it, so right ends up as the part's left axis.
        right -= right*2;

        // Measures the angle from the left axis to the velocity around forward. Velocity along
        // left gives 0, along up gives -90, and along down gives +90.
        angle_fire = Mathf.Atan2(Vector3.Dot(transform.forward, Vector3.Cross(right, vel.normalized)), Vector3.Dot(right, vel.normalized)) * Mathf.Rad2Deg;

        
        if (root_body != null)
        {
            if (!angular)
            {
                // Worked example: velocity straight down at 2 units/s, y_lock 5 and rul_force 1
                // give 90*5*2*1/2 = 450 along up; a negative rul_force reverses the push.
                up_forse = up*angle_fire*y_lock * vel.magnitude * rul_force/2.0f;                

                Debug.DrawRay(transform.TransformPoint(real_center),
                              up_forse, Color.green);
                
                root_body.AddForceAtPosition(up_forse, transform.TransformPoint(real_center), ForceMode.Force);
            }
            else
            {
                root_body.AddForceAtPosition(transform.up * vel.magnitude * angular_force_value, transform.position, ForceMode.Force);

                
                Debug.DrawRay(transform.TransformPoint(real_center),
                              transform.up * vel.magnitude*angular_force_value, Color.green);
            }
            
        }
	}
}

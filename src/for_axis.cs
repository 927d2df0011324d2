/*
 * Turns a two-axis hinge block into a chain of motorised joints when NewParent is received.
 * NewParent detaches the children "fx_body" and "fy_body" and gives each a light rigidbody. It
 * hinges fx to the root body and fy to fx, then starts both motors. The turn messages set fy's
 * motor speed, and go/go_back set fx's. Once game is set, losing either body or the original
 * parent destroys the block.
 */
using UnityEngine;

public class for_axis : MonoBehaviour {

    private Transform fx_shtok;
    private Transform fy_shtok;

    private Rigidbody fx_body;
    private Rigidbody fy_body;

    private HingeJoint fx_joint;
    private HingeJoint fy_joint;

    private JointMotor fx_mot;
    private JointMotor fy_mot;

    public Vector3 fy_body_axies;
    public Vector3 fx_body_axies;

    public bool use_limits;

    public float min_limit;
    public float max_limit;

    JointLimits limits;

    private Transform root_transform;

    private bool game;

    private Rigidbody root_body;

    private Transform tbody;

    private Transform real_parent;

	// Use this for initialization
	void Awake () {	    
        // The object tagged "Player" becomes this block's parent in NewParent.
        root_transform = GameObject.FindGameObjectWithTag("Player").transform;

        tbody = transform.Find("Cube");

        // Filled once from the inspector and copied to both joints later; the limits only act when
        // use_limits is set.
        limits.min = min_limit;
        limits.max = max_limit;
	}

    void Update()
    {
        if (game)
        {
            if (fx_body != null)
            {
                // JointMotor is a struct, so the edited copy must be written back every frame for
                // new target velocities to reach the joint.
                fx_joint.motor = fx_mot;                
            }
            else
            {
                Destroy(gameObject);
            }
            if (fy_body != null)
            {
                fy_joint.motor = fy_mot;                
            }
            else
            {
                Destroy(gameObject);
            }
            if (real_parent==null)
            {
                print("Detroy real parent");
                Destroy(fx_joint);
                Destroy(fy_joint);
                Destroy(gameObject);
            }
        }
    }

    void NewParent()
    {
        // Recorded before reparenting; Update tears down the joints and the block once this parent
        // is gone.
        real_parent = transform.parent;
        print(real_parent.name);

        root_body = transform.root.GetComponent<Rigidbody>();
        transform.SetParent(root_transform);

        fx_shtok = transform.Find("fx_body");
        fy_shtok = transform.Find("fy_body");

        // Moves the "Cube" child under the root body so the visible body travels with it.
        tbody.SetParent(root_body.transform);

        fx_shtok.transform.SetParent(null);
        fy_shtok.transform.SetParent(null);

        fx_shtok.transform.rotation = transform.rotation;
        fy_shtok.transform.rotation = transform.rotation;

        fx_body = fx_shtok.gameObject.AddComponent<Rigidbody>();
        fy_body = fy_shtok.gameObject.AddComponent<Rigidbody>();

        fx_body.interpolation = RigidbodyInterpolation.Interpolate;
        fy_body.interpolation = RigidbodyInterpolation.Interpolate;

        fx_body.mass = 0.1f;
        fy_body.mass = 0.1f;

        // Sent after fy_body has its rigidbody and no parent. Receivers that read transform.root's
        // Rigidbody, as fly_force and force do, therefore attach to fy_body.
        fy_body.BroadcastMessage("NewParent", SendMessageOptions.DontRequireReceiver);

        fx_joint = fx_shtok.gameObject.AddComponent<HingeJoint>();
        fy_joint = fy_shtok.gameObject.AddComponent<HingeJoint>();

        fx_joint.connectedBody = root_body;
        // Forms the chain root body, then fx (turning on fx_body_axies), then fy (turning on
        // fy_body_axies).
        fy_joint.connectedBody = fx_body;

        fx_joint.anchor = Vector3.zero;
        fy_joint.anchor = Vector3.zero;

        fx_joint.axis = fx_body_axies;
        fy_joint.axis = fy_body_axies;

        fx_joint.useLimits = use_limits;
        fy_joint.useLimits = use_limits;

        fx_joint.limits = limits;
        fy_joint.limits = limits;
        
        fx_joint.useMotor = true;
        fy_joint.useMotor = true;

        // The motors push with up to 20000, toward a targetVelocity in degrees per second that the
        // input messages set to 50, -50 or 0.
        fx_mot.force = 20000;
        fy_mot.force = 20000;

        fx_joint.motor = fx_mot;
        fy_joint.motor = fy_mot;

        fy_body.SendMessage("GetBody", SendMessageOptions.DontRequireReceiver);

        game = true;
    }

    void turnleft(bool l)
    {
        

        if (l)
        {
            
            // Holding the key drives the fy hinge at -50 degrees per second; release stops the
            // motor at 0.
            fy_mot.targetVelocity = -50;
        }
        else
        {
            fy_mot.targetVelocity = 0;
        }
    }

    void turnright(bool r)
    {
        if (r)
        {
            
            fy_mot.targetVelocity = 50;
        }
        else
        {
            fy_mot.targetVelocity = 0;
        }
    }

    void go(bool r)
    {
        print(r);
        if (r)
        {

            fx_mot.targetVelocity = 50;
        }
        else
        {
            fx_mot.targetVelocity = 0;
        }
    }

    void go_back(bool r)
    {
        print(r);
        if (r)
        {

            fx_mot.targetVelocity = -50;
        }
        else
        {
            fx_mot.targetVelocity = 0;
        }
    }

}

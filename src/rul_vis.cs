/*
 * Motor hinge like rul, but without facing detection or steering. NewParent frees the "owheel"
 * child onto a light Rigidbody hinged to the root body. go and go_back drive the motor directly.
 * Update writes the motor back each frame and destroys the part once the wheel body or the
 * original parent is gone.
 */
using UnityEngine;

public class rul_vis : MonoBehaviour
{

        Transform shtok;
        Rigidbody body;
        HingeJoint joint;
        JointMotor mot;
        public Vector3 axies;
        public bool use_limits;
        public float min_limit;
        public float max_limit;
        JointLimits limits;
        Transform root_transform;
        public float force = 20000f;
        public float speed = 50f;
        public float ang_speed = 7f;
        bool game;
        Rigidbody root_body;
		Transform tbody;
		Transform real_parent;

        void Awake ()
        {
                root_transform = GameObject.FindGameObjectWithTag ("Player").transform;
				tbody = transform.Find ("Cube");
                limits.min = min_limit;
                limits.max = max_limit;
        }

        void Update ()
        {
				if (game) {
		
						if (body != null) {
								joint.motor = mot;
						} else {
								Destroy (gameObject);
						}
						if (real_parent == null) {
								print ("Detroy real parent");
								Destroy (joint);
								Destroy (gameObject);
						}
				}

        }

	
	
        void NewParent ()
        {
			// Taken before the SetParent below changes the parent.
			real_parent = transform.parent;
			print (real_parent.name);
			root_body = transform.root.GetComponent<Rigidbody> ();
			transform.SetParent (root_transform);
			shtok = transform.Find ("owheel");
			tbody.SetParent(root_body.transform);
			shtok.transform.SetParent (null);
			shtok.transform.rotation = transform.rotation;
			body = shtok.gameObject.AddComponent<Rigidbody> ();
			body.interpolation = RigidbodyInterpolation.Interpolate;
			body.BroadcastMessage ("NewParent", SendMessageOptions.DontRequireReceiver);
			body.maxAngularVelocity = ang_speed;
			// The wheel weighs only 0.1, so it adds little mass to the assembly.
			body.mass = 0.1f;
			joint = shtok.gameObject.AddComponent<HingeJoint> ();	
			joint.connectedBody = root_body;
			joint.anchor = Vector3.zero;
			joint.axis = axies;
			joint.useLimits = use_limits;
			joint.limits = limits;
			joint.useMotor = true;
			mot.force = force;
			joint.motor = mot;
			body.SendMessage ("GetBody", SendMessageOptions.DontRequireReceiver);
			game = true;
        }
    
        /// <summary>
        /// go drives at -speed and go_back at +speed, e.g. -50 and 50. A false from either sets 0,
        /// so releasing one stops the motor even while the other is held.
        /// </summary>
        void go (bool l)
        {
                if (l) {
                        mot.targetVelocity = -speed;
                } else {
                        mot.targetVelocity = 0;
                }
        }

        void go_back (bool r)
        {
                if (r) {
                        mot.targetVelocity = speed;
                } else {
                        mot.targetVelocity = 0;
                }
        }
    

}

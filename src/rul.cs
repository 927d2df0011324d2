/*
 * Motorised hinge part of a built vehicle. NewParent records which world axis the part faces and
 * moves it under the Player. It then frees its "owheel" child onto a new Rigidbody hinged to the
 * root body, and moves the "Cube" child under that body. turnleft/turnright, or fun_up/fun_down
 * when is_fun is set, set the motor's target velocity. Update writes mot back to the joint each
 * frame, since JointMotor is a struct copy. go and go_back only pass messages on to the wheel.
 * Once play starts, losing the wheel body or the original parent destroys the part.
 */
using UnityEngine;

public class rul : MonoBehaviour
{

    
		Transform shtok;
		Rigidbody body;
		HingeJoint joint;
		JointMotor mot;
		public Vector3 axies;
		public bool use_limits;
		public float min_limit;
		public float max_limit;
		public bool is_fun;
		JointLimits limits;
		Transform root_transform;
		public float force = 20000f;
		public float speed = 50f;
		public float ang_speed = 7f;
		bool game;
		Rigidbody root_body;
		Transform tbody;
    	Transform real_parent;
		/// <summary>
		/// If forward matches none of the four axes, the earlier value, "left" at first, is kept.
		/// </summary>
		string invert = "left";
    
		void Awake ()
		{
				root_transform = GameObject.FindGameObjectWithTag ("Player").transform;
				tbody = transform.Find ("Cube");
				// Read once here, so later changes to min_limit or max_limit never reach the
				// joint.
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

				if (transform.forward == Vector3.left) {
						invert = "left";
				}
		
				if (transform.forward == Vector3.right) {
						invert = "right";
				}
				if (transform.forward == Vector3.forward) {
						invert = "fwd";
				}
				if (transform.forward == Vector3.back) {
						invert = "back";
				}
				print (invert);
				// Must be taken before the SetParent below changes the parent.
				real_parent = transform.parent;
				print (real_parent.name);
				root_body = transform.root.GetComponent<Rigidbody> ();

				transform.SetParent (root_transform);
				shtok = transform.Find ("owheel");
				tbody.SetParent (root_body.transform);
				// The wheel moves on its own Rigidbody, held only by the hinge, and keeps the
				// part's rotation.
				shtok.transform.SetParent (null);
				shtok.transform.rotation = transform.rotation;
				body = shtok.gameObject.AddComponent<Rigidbody> ();
				body.interpolation = RigidbodyInterpolation.Interpolate;
				body.BroadcastMessage ("NewParent", SendMessageOptions.DontRequireReceiver);
				body.maxAngularVelocity = ang_speed;
				joint = shtok.gameObject.AddComponent<HingeJoint> ();	
				joint.connectedBody = root_body;
				joint.anchor = Vector3.zero;
				joint.axis = axies;
				joint.useLimits = use_limits;
				joint.limits = limits;
				joint.useMotor = true;
				// targetVelocity starts at 0, so the wheel holds until a steering message arrives.
				mot.force = force;
				joint.motor = mot;
				// Lets a root_obj on the wheel pick up the Rigidbody added above.
				body.SendMessage ("GetBody", SendMessageOptions.DontRequireReceiver);
				game = true;
		}

		void go (bool b)
		{
				body.BroadcastMessage ("go_fwd", b, SendMessageOptions.DontRequireReceiver);
		}

		void go_back (bool b)
		{
				body.BroadcastMessage ("going_back", b, SendMessageOptions.DontRequireReceiver);
		}
		void turnleft (bool l)
		{
				body.BroadcastMessage ("go_left", l, SendMessageOptions.DontRequireReceiver);
				// Only a back-facing part turns the other way: with speed 50, "back" gets -50 and
				// the other facings 50. Release gives 0.
				if (is_fun == false) {
						if (l) {
								if (invert == "left") {
										mot.targetVelocity = speed;
								}
								if (invert == "right") {
										mot.targetVelocity = speed;
								}
								if (invert == "fwd") {
										mot.targetVelocity = speed;
								}
								if (invert == "back") {
										mot.targetVelocity = -speed;
								}
								
						} else {
								mot.targetVelocity = 0;
						}
			
				}
		}
    
		void turnright (bool r)
		{
				body.BroadcastMessage ("go_right", r, SendMessageOptions.DontRequireReceiver);

				// Signs mirror turnleft, so "back" gets +speed here.
				if (is_fun == false) {
						if (r) {
								if (invert == "left") {
										mot.targetVelocity = -speed;
								}
								if (invert == "right") {
										mot.targetVelocity = -speed;
								}
								if (invert == "fwd") {
										mot.targetVelocity = -speed;
								}
								if (invert == "back") {
										mot.targetVelocity = speed;
								}
			
			
						} else {
								mot.targetVelocity = 0;
						}
				}
		}

		void fun_up (bool l)
		{
				// Same sign rule as steering, but only for parts with is_fun set.
				if (is_fun) {
						if (l) {
						
								if (invert == "left") {
										mot.targetVelocity = speed;
								}
								if (invert == "right") {
										mot.targetVelocity = speed;
								}
								if (invert == "fwd") {
										mot.targetVelocity = speed;
								}
								if (invert == "back") {
										mot.targetVelocity = -speed;
								}
						} else {
								mot.targetVelocity = 0;
						}
				}
		}
    
		void fun_down (bool r)
		{
				if (is_fun) {
						if (r) {

								if (invert == "left") {
										mot.targetVelocity = -speed;
								}
								if (invert == "right") {
										mot.targetVelocity = -speed;
								}
								if (invert == "fwd") {
										mot.targetVelocity = -speed;
								}
								if (invert == "back") {
										mot.targetVelocity = speed;
								}
						} else {
								mot.targetVelocity = 0;
						}
				}
		}
    
}

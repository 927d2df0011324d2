/*
 * Buoyancy: each physics step pushes the root Rigidbody up at this object's position. The push
 * grows with depth, is damped by vertical speed and is split across objs_num objects.
 */
using UnityEngine;

public class water_object : MonoBehaviour
{
		public float water_level;
		public int objs_num;
		float force_factor;
		public float height = 0.5f;
		public float bounce_dump = 0.2f;
		Vector3 action_point;
		Vector3 up_lift;
		Rigidbody root_body;
		Vector3 tr_vel;
		Vector3 tr_prev_pos;
		Transform t;

		void Awake ()
		{
				water_level = GameObject.FindGameObjectWithTag ("water").transform.position.y;
				// Called again when reparented, to refetch the root body and reset the last
				// position.
				NewParent ();
		}

		void NewParent ()
		{
				t = transform;
				tr_prev_pos = t.position;
				root_body = transform.root.GetComponent<Rigidbody> ();		
		}

		void FixedUpdate ()
		{
				if (root_body != null) {

						// Velocity from position minus the last position.
						tr_vel = (t.position - tr_prev_pos) / Time.deltaTime;
						tr_prev_pos = t.position;
						action_point = t.position;
			                
						// 0 at height above the water, 1 at the surface, more below. Example:
						// height 0.5, 0.25 below, speed 0 and objs_num 3 give factor 1.5 and about
						// 4.9 upward with gravity 9.81.
						force_factor = 1f - (action_point.y - water_level) / height;

						if (force_factor > 0f) {
								up_lift = -Physics.gravity * (force_factor - tr_vel.y * bounce_dump) / objs_num;			
								root_body.AddForceAtPosition (up_lift, t.position);
						}
				}
		}

}

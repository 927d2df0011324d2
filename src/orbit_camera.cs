/*
 * Orbit camera rig that follows a target. The rig moves toward the target each frame; angle sets
 * its rotation and dist.z sets the local distance of its "camera" child. In the editor,
 * right-mouse drag turns the view and the wheel zooms; on a device, one finger turns and a
 * two-finger pinch zooms. Input is ignored while the constructor's click_tester reports down or
 * can_orbit has switched it off. Without a target, StartGame looks the Player up again.
 */
using UnityEngine;

public class orbit_camera : MonoBehaviour
{
		public float speed = 20f;
		bool can_down = true;
		public Transform target;
		Transform cam;
 
		public float min_dist = 3, max_dist = 20, max_angle = 80, min_angle = -40;
 
		float cursor_value;
		public Vector3 dist;
		public Vector3	angle;
		public float	speed_rot, zoom_speed = 1;
		float first_dist;
 
		GameObject constructor_gui;
		Vector3 move_dir;
		Vector3 cur_pos, prev_pos;
		int fingers_num;
		RaycastHit hit;
		bool can = true;

    void Awake ()
    {
        constructor_gui = GameObject.FindGameObjectWithTag ("constructor");
        target = GameObject.FindGameObjectWithTag ("Player").transform;
        cam = transform.Find ("camera"); 
    } 

		void NewTarget (Transform t)
		{
				target = t;
		}

		void StartGame ()
		{
				speed = 1;
				target = GameObject.FindGameObjectWithTag ("Player").transform;				
		}
		void Update ()
		{
		   
				if (target != null) {

						// speed is a Lerp fraction, not a rate: 1, as StartGame sets it, snaps
						// onto the target, and 0.5 halves the gap each frame.
						transform.position = Vector3.Lerp (transform.position, target.transform.position, speed);
			
						// Camera velocity from last frame's position; it gives the direction of
						// the raycast below.
						move_dir = (cam.position - prev_pos) / Time.deltaTime;
						prev_pos = cam.position;
						if (!constructor_gui.GetComponent<click_tester> ().down) {
			
								if (Application.isEditor) {

										if (can) {
												if (Input.GetMouseButton (1)) {
														cursor_value = Input.GetAxis ("Mouse Y") * speed_rot;
					
														if (can_down) {
																angle.x += cursor_value;
														}
					
														angle.y += Input.GetAxis ("Mouse X") * speed_rot;
						
												}
					
												dist.z -= Input.mouseScrollDelta.y;
										}
								} else {
										if (can) {
												if (Input.touchCount == 1) {
						
														angle.x += Input.GetTouch (0).deltaPosition.y * speed_rot / 2f;
														angle.y += Input.GetTouch (0).deltaPosition.x * speed_rot / 2f;
						
												}
					
												if (Input.touchCount == 2) {
														// Pinch compares the finger spread with last
														// frame's: closing fingers raise dist.z (zoom out),
														// spreading lowers it.
														if (first_dist > Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position)) {
																dist.z += Time.deltaTime * zoom_speed;
														}
														if (first_dist < Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position)) {
																dist.z -= Time.deltaTime * zoom_speed;
														}
						
														first_dist = Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position);
												}
										}
								}
			
								// If the camera is heading into an upward-facing surface (normal y
								// above 0.1) within 3 units, pitch drops one degree per frame and
								// mouse pitch is blocked.
								if (Physics.Raycast (cam.position, move_dir.normalized, out hit, 3f)) {
										if (hit.normal.y > 0.1f) {
												angle.x -= 1;
												can_down = false;
										} else { 
												can_down = true;
										}
								} else {
										can_down = true;
								}
					
					
					
								// Pitch stays within min_angle..max_angle, -40..80 by default.
								if (angle.x > max_angle) {
										angle.x = max_angle;
								}
								if (angle.x < min_angle) {
										angle.x = min_angle;
								}
					
								transform.eulerAngles = angle;
			
			
			
			
								// Distance stays within min_dist..max_dist, 3..20 by default.
								if (dist.z > max_dist) {
										dist.z = max_dist;
								}
								if (dist.z < min_dist) {
										dist.z = min_dist;
								}
								cam.localPosition = dist;
						}
				} else {
						StartGame ();
				}
		}

		/// <summary>
		/// Calls come in pairs: false counts down and blocks input, and true counts up. Input
		/// returns only when the count is back at 0, e.g. false gives -1, then true gives 0.
		/// </summary>
		public void can_orbit (bool c)
		{

				if (c) {
						fingers_num++;
				} else {

						fingers_num--;
				}


				if (c && fingers_num == 0) {
						can = true;
				}
				if (!c) {
						can = false;
				}

		}

}

/*
 * Clamps each velocity component of the Rigidbody to -100..100 every frame, so (150, -20, -130)
 * becomes (100, -20, -100).
 */
using UnityEngine;

public class root_body_fly : MonoBehaviour
{
		Rigidbody body;
		void Awake ()
		{
				body = GetComponent<Rigidbody> ();
		}
	
		Vector3 vec;

		void Update ()
		{
				vec = body.velocity;
			
				if (vec.x > 100f) {
						vec.x = 100f;
				}
	
				if (vec.y > 100) {
						vec.y = 100f;
				}
			
				if (vec.z > 100) {
						vec.z = 100f;
				}
			
				if (vec.x < -100f) {
						vec.x = -100;
				}
			
				if (vec.y < -100f) {
						vec.y = -100;
				}
				if (vec.z < -100f) {
						vec.z = -100;
				}
			
				body.velocity = vec;
		}

}

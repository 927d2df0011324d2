/*
 * Arrow aimed at the Player's position at spawn. It flies straight at speed units per second until
 * it first touches a trigger not named "strela". It then plays its sound and sends Damage 1, drops
 * its collider and Rigidbody, and sticks to what it hit. Three seconds later it is destroyed.
 */
using UnityEngine;
using System.Collections;

public class strela : MonoBehaviour
{
		public GameObject player;
		public float speed = 30f;
		Vector3 direct;
		Rigidbody body;
		Collider collid;
		AudioSource aud;
		bool col = true;
		void Awake ()
		{
				gameObject.name = "strela";
				collid = GetComponent<Collider> ();
				body = GetComponent<Rigidbody> ();
				player = GameObject.FindGameObjectWithTag ("Player");
				aud = GetComponent<AudioSource> ();
				// Fixed at spawn, so the arrow does not follow a moving player.
				direct = player.transform.position - transform.position;
				transform.rotation = Quaternion.LookRotation (direct.normalized);
		}
	
		void Update ()
		{
				if (col) {
						transform.position += direct.normalized * Time.deltaTime * speed;
				}
		}
	
		void OnTriggerEnter (Collider other)
		{
	
				// col allows one hit; the name test skips other arrows, which Awake all names
				// "strela".
				if (col && other.gameObject.name != "strela") {
						col = false;
						aud.Play ();
						print (other.name);
						if (other.gameObject.name == "joint") {	
								// A joint passes the hit on to the block it belongs to.
								other.transform.parent.SendMessage ("Damage", 1, SendMessageOptions.DontRequireReceiver);
						} else {
								other.SendMessage ("Damage", 1, SendMessageOptions.DontRequireReceiver);
						}
						Destroy (collid);
						Destroy (body);
						transform.SetParent (other.transform);
						StartCoroutine ("timedes");
				}
		}
	
		IEnumerator timedes ()
		{
				yield return new WaitForSeconds (3f);
				Destroy (gameObject);
		}
}

/*
 * After timer seconds, either removes the first collider found and destroys the object one second
 * later, or, with molnia set, spawns dust 1.5 units up and destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class time_destrucor : MonoBehaviour
{
		public float timer = 1f;
		Collider col;
		public bool molnia;
		public GameObject dust;
		void Awake ()
		{
				StartCoroutine ("waiting");
				if (!molnia) {
						col = GetComponentInChildren<Collider> ();
				}
		}
	
		IEnumerator waiting ()
		{
				yield return new WaitForSeconds (timer);

				if (!molnia) {
						Destroy (col);
						yield return new WaitForSeconds (1f);
				} else {
						Instantiate (dust, transform.position + Vector3.up * 1.5f, Quaternion.identity);
				}
				Destroy (gameObject);
		}

}

/*
 * Plays the AudioSource once on Awake and destroys the object after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class sound_destroyer : MonoBehaviour
{

		AudioSource aud;

		void Awake ()
		{
				aud = GetComponent<AudioSource> ();
				StartCoroutine ("saud");
		}
	
		IEnumerator saud ()
		{
				aud.Play ();
				yield return new WaitForSeconds (aud.clip.length);
				Destroy (gameObject);
		}


}

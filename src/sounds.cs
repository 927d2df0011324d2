/*
 * Plays one random clip from clips; the int Range excludes clips.Length. After two seconds it
 * removes the AudioSource and this component but keeps the object.
 */
using UnityEngine;
using System.Collections;

public class sounds : MonoBehaviour
{

		AudioSource aud;
		public AudioClip[] clips;

		void Awake ()
		{

				StartCoroutine ("play_s");
		}

		IEnumerator play_s ()
		{
				aud = GetComponent<AudioSource> ();
				aud.PlayOneShot (clips [Random.Range (0, clips.Length)]);
				yield return new WaitForSeconds (2f);
				Destroy (aud);
				Destroy (this);
		}
}

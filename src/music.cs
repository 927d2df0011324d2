/*
 * Fades the music in. startTrack raises the volume by 0.05 once per second, twenty times, adding
 * 1.0 over about 20 seconds to whatever volume the source starts at.
 */
using UnityEngine;
using System.Collections;

public class music : MonoBehaviour {

    private AudioSource aud;

	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
        StartCoroutine("startTrack");
	}

    IEnumerator startTrack()
    {
        int i = 0;

        while (i<20)
        {
            aud.volume += 0.05f;
            yield return new WaitForSeconds(1);
            i++;
        }
    }
}

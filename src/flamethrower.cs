/*
 * Burns goblins in front of the object. Each frame a sphere cast of radius 1, reaching 6 units
 * ahead, looks for a collider named "goblin". While one is hit, the particles emit, the sound
 * coroutine starts once, and a counter climbs toward timer; after that, mess is sent to the goblin
 * every frame. Losing the goblin resets the counters, stops emission and clears looping, which
 * ends the looped sound.
 */
using UnityEngine;
using System.Collections;

public class flamethrower : MonoBehaviour {
    
    public string mess;
    public float timer;    
    private float temp_timer;
    private float temp_int_time;
    private RaycastHit hit;

    private ParticleEmitter emiter;

    private bool looping;

    private AudioSource aud;
    public AudioClip[] sounds;

	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
        emiter = GetComponent<ParticleEmitter>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (Physics.SphereCast(transform.position,1.0f,transform.forward,out hit,6.0f))
	    {
	        if (hit.collider.name == "goblin")
	        {
                  if (!looping)
                  { 
                      looping = true;
                      StartCoroutine("PlaySound");	                   
	            }

                emiter.emit = true;
	            // The counter adds 0.1 for each 0.1 s of contact and stops once it reaches timer.
	            // With timer 0.5, mess starts after roughly five such ticks.
	            if (temp_int_time < timer)
	            {
	                temp_timer += Time.deltaTime;
	                if (temp_timer > 0.1f)
	                {
	                    temp_timer = 0;
	                    temp_int_time += 0.1f;
	                }
	            }
	            print(temp_int_time);
                if (temp_int_time>=timer)
                {
                    
                    hit.collider.SendMessage(mess, SendMessageOptions.DontRequireReceiver);
                    
                }
	        }
	        else
	        {
                looping = false;
	            temp_timer = 0;
                temp_int_time = 0;
                emiter.emit = false;
	        }
	    }
	    else
	    {
            looping = false;
	        temp_timer = 0;
            temp_int_time = 0;
            emiter.emit = false;
	    }
	}

    IEnumerator PlaySound()
    {
        // If the source is still playing, for example the ending clip of a previous burst, the
        // coroutine ends at once. Since looping stays true, it is not started again until the
        // goblin is lost.
        if (aud.isPlaying == false)
        {
            aud.clip = sounds[0];
            aud.Play();
            // Plays sounds[0] as a start, then loops sounds[1] while looping holds, then plays
            // sounds[2], so sounds needs at least three clips.
            yield return new WaitForSeconds(sounds[0].length);
            aud.clip = sounds[1];
            aud.loop = true;

            while (looping)
            {
                if (aud.isPlaying == false)
                {
                    aud.Play();
                }
                yield return new WaitForSeconds(.1f);
            }

            aud.clip = sounds[2];
            aud.loop = false;
            if (!aud.isPlaying)
            {
                aud.Play();
            }
        }
    }
}

/*
 * Fires at goblins. Each frame a 10-unit ray from the "gun" child, along the object's forward,
 * looks for a collider named "goblin". On a hit it plays shot_sound and spawns bullet at the
 * muzzle.
 */
using UnityEngine;
using System.Collections;

public class gun : MonoBehaviour {

    private RaycastHit hit;
    public GameObject bullet;

    private Transform gun_inst;

    private AudioSource aud;
    public AudioClip shot_sound;

    private bool can=true;

	// Use this for initialization
	void Awake () {
        gun_inst = transform.Find("gun");
        aud = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (Physics.Raycast(gun_inst.position,transform.forward,out hit,10))
	    {
	        if (hit.collider.name == "goblin" && can)
	        {
                // Clearing can blocks further shots until waiting sets it again 3 seconds later,
                // so the gun fires at most once every 3 seconds.
                can = false;
                StartCoroutine("waiting");
                aud.PlayOneShot(shot_sound);
	            Instantiate(bullet, gun_inst.position, gun_inst.rotation);
	        }
	    }
	}

    IEnumerator waiting()
    {
        yield return new WaitForSeconds(3);
        can = true;
    }
}

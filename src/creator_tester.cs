/*
 * Decides whether a placement preview may be created where it now sits. Any move or turn clears
 * the collision flag and restarts a 0.1 s timer. During that wait, OnTriggerStay sets the flag for
 * any overlapping collider not named "joint". When the timer ends, Update sends "CanCreate" true
 * or false to the main camera object and paints the renderer its starting colour or red.
 */
using UnityEngine;
using System.Collections;

public class creator_tester : MonoBehaviour {
    
    GameObject main_constructor;
    Color col;

    Renderer rend;

    private Vector3 old_pos;
    private Quaternion old_rot;

    private bool collided = true;
    private bool waiting;

	// Use this for initialization
	void Awake () {        
        main_constructor = GameObject.FindGameObjectWithTag("MainCamera");
        rend = gameObject.GetComponentInChildren<Renderer>();
        // Keeps the starting material colour so the preview can return to it after being tinted
        // red.
        col = rend.material.color;
	}
	
	// Update is called once per frame
	void Update () {
	    if (old_pos!=transform.position || old_rot!=transform.rotation)
	    {
	        old_pos = transform.position;
	        old_rot = transform.rotation;
	        print("newpos");
	        collided = false;
	        waiting = false;
	        // Stopping before starting restarts the 0.1 s window on every move, so a verdict comes
	        // only once the object has held still for that long.
	        StopCoroutine("Wait");
	        StartCoroutine("Wait");
	    }
	    if (waiting)
	    {
	        waiting = false;
	        if (collided==false)
	        {
	            main_constructor.SendMessage("CanCreate", true, SendMessageOptions.DontRequireReceiver);
	            rend.material.color = col;
	        }
	        else
	        {
                rend.material.color = Color.red;
                main_constructor.SendMessage("CanCreate", false, SendMessageOptions.DontRequireReceiver);
	        }
	    }
	}

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name != "joint")
        {
            collided = true;
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(.1f);
        waiting = true;
    }
}

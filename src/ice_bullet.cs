/*
 * Projectile that moves forward at speed units per second. On trigger contact with a collider
 * named "goblin", it sends "ClodDead" and destroys itself.
 */
using UnityEngine;

public class ice_bullet : MonoBehaviour {

    private bool col = true;

    public float speed = 2f;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        transform.position += transform.forward*Time.deltaTime*speed;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "goblin" && col)
        {
            print(other.gameObject.name);
            // Destroy only takes effect at the end of the frame, so col stops a second trigger in
            // that frame from sending another message.
            col = false;
            other.SendMessage("ClodDead", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}

/*
 * On every collision, sends "Dead" to the other collider's object once per contact point. A
 * collision with several contacts therefore sends it several times.
 */
using UnityEngine;

public class knife : MonoBehaviour {

    private Transform zombie;
    private Vector3 new_pos_z;

	// Use this for initialization
	void Awake () {
	    
	}

    void OnCollisionEnter(Collision c)
    {        
        print("123");
        foreach (ContactPoint contact in c.contacts)
        {
             contact.otherCollider.gameObject.SendMessage("Dead", SendMessageOptions.DontRequireReceiver);
             print(contact.thisCollider.name);
        }        
        
    }
}

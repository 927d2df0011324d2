/*
 * Decides how an object named "goblin" dies when it hits this assembly. Each contact point is
 * judged on its own, so one collision can send several messages. The block's obj_tupe type and the
 * speeds choose between DeadLite, DeadOnHalfs, DeadOnParts and DeadSpec. GetBody fetches the
 * Rigidbody when Awake found none, as when one is added later.
 */
using UnityEngine;

public class root_obj : MonoBehaviour
{

    	Rigidbody body;
    	void Awake ()
		{
				body = GetComponent<Rigidbody> ();
		}

    	void NewParent ()
    	{
       		print ("newpppparent");
    	}
	
    	void GetBody ()
    	{
        	print ("Get Body");
        	if (body == null) {
            		body = GetComponent<Rigidbody> ();
				}
		}

		void Update ()
		{
		}
 
		void OnCollisionEnter (Collision other)
		{
			
        		foreach (ContactPoint contact in other.contacts) {
            			if (contact.otherCollider.name == "goblin") {
                				if (contact.thisCollider.name != "joint") {
 
                    				// A plain block kills lightly only above a relative speed of
                    				// 3.
                    				if (contact.thisCollider.gameObject.GetComponent<obj_tupe> ().tupe == el_tupe.block) {
                        					if (other.relativeVelocity.magnitude > 3) {
                            						contact.otherCollider.gameObject.SendMessage ("DeadLite", SendMessageOptions.DontRequireReceiver);
												}
                    				}
                    				// Slow medweapon contacts are judged here, faster ones by the next
                    				// block, so one contact sends one message.
                    				if (contact.thisCollider.gameObject.GetComponent<obj_tupe> ().tupe == el_tupe.medweapon && other.relativeVelocity.magnitude < 2f) {
                        				// A slow hit with spin below 3 is light; spin of 3 or more
                        				// gives DeadOnParts.
                        				if (body.angularVelocity.magnitude < 3f) {
                            					if (other.relativeVelocity.magnitude < 2f) {
                                					contact.otherCollider.gameObject.SendMessage ("DeadLite", SendMessageOptions.DontRequireReceiver);
												}
                        				} else {
                            					contact.otherCollider.gameObject.SendMessage ("DeadOnParts", SendMessageOptions.DontRequireReceiver);
										}
                    				}
                    				else if (contact.thisCollider.gameObject.GetComponent<obj_tupe> ().tupe == el_tupe.medweapon) {
                        				// For relative speed of 2 or more: spin below 3 with body
                        				// speed below 2 gives DeadLite, spin below 3 with a faster
                        				// body gives DeadOnHalfs, and other cases give
                        				// DeadOnParts. Example: relative 5, spin 1, body 3 gives
                        				// DeadOnHalfs.
                        				if (body.angularVelocity.magnitude < 3f) {
                            					if (body.velocity.magnitude < 2f) {
                                					contact.otherCollider.gameObject.SendMessage ("DeadLite", SendMessageOptions.DontRequireReceiver);
                        					} else {
                                					contact.otherCollider.gameObject.SendMessage ("DeadOnHalfs", SendMessageOptions.DontRequireReceiver);
												}
                        				} else {
                            					contact.otherCollider.gameObject.SendMessage ("DeadOnParts", SendMessageOptions.DontRequireReceiver);
										}
                    				}
		
                    				// A special weapon passes its own GameObject along with
                    				// DeadSpec.
                    				if (contact.thisCollider.gameObject.GetComponent<obj_tupe> ().tupe == el_tupe.specweapon) {
                        					contact.otherCollider.gameObject.SendMessage ("DeadSpec", contact.thisCollider.gameObject, SendMessageOptions.DontRequireReceiver);
                    				}
								} else {
		
                    				// A contact through a "joint" collider kills only above a
                    				// relative speed of 4.
                    				if (other.relativeVelocity.magnitude > 4f && contact.otherCollider.name == "goblin") {
                        					contact.otherCollider.gameObject.SendMessage ("DeadLite", SendMessageOptions.DontRequireReceiver);
                    				}
                			}	
						}
        		}
		}
}

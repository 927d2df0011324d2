using UnityEngine;

public class unwat_bomb : MonoBehaviour
{
		public GameObject splash;
		public GameObject sound;
		public float force = 500f;
		public float radius = 5f;
		// Use this for initialization
		void Start ()
		{
	
		}
	
		/// <summary>
		/// Explodes on the first contact with a rigidbody, for 20 damage, once per event.
		/// </summary>
		void OnCollisionEnter (Collision other)
		{
				foreach (ContactPoint con in other.contacts) {
						if (con.otherCollider.attachedRigidbody != null) {
								Instantiate (splash, transform.position, Quaternion.identity);
								Instantiate (sound, transform.position, Quaternion.identity);
								con.otherCollider.SendMessage ("Damage", 20, SendMessageOptions.DontRequireReceiver);
								con.otherCollider.attachedRigidbody.AddExplosionForce (force, transform.position, radius);
								Destroy (gameObject);
								break;
						}
				}
		}
}

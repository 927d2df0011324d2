/*
 * A building block of a breakable assembly. Damage subtracts from energy and spawns dust; at zero
 * or below, CheckDamage detaches each non-"joint" child in turn. Each detached piece's colliders
 * become triggers and learn their old parent through YouOldParent. The piece gets a kinematic
 * Rigidbody that is released after 0.1 seconds, and this block is destroyed at the end. A freed
 * piece whose trigger touches a hierarchy rooted at "root" makes its "box" colliders solid again
 * and moves its whole root under the touched transform.
 */
using UnityEngine;
using System.Collections;

public class obj_tupe : MonoBehaviour
{
		public el_tupe tupe;
		/// <summary>
		/// Hits left before breaking apart; each Damage call subtracts d.
		/// </summary>
		public int energy = 1;
		private Rigidbody rb;
		public float newMass = 0.01f;
		private int demage;
		private Collider[] colliders;
		/// <summary>
		/// Transform a piece was detached from, set in CheckDamage or through YouOldParent;
		/// OnTriggerEnter ignores it so a piece does not rejoin where it came from.
		/// </summary>
		private Transform par;
		public GameObject dust;
		private bool unparented;
		private void Update ()
		{
				if (transform.parent == null) {
				}
		}
	
		void NewParentoff ()
		{
				print ("newparent");
				if (gameObject.name != "root" && gameObject.name != "joint") {
						Rigidbody root = transform.root.GetComponent<Rigidbody> ();
						// Offset from this block to the root, taken into local space, clamped to
						// the mesh bounds, then scaled by newMass and added to the root's centre
						// of mass.
						Vector3 centerOffset = root.transform.position - transform.position;
						Vector3 rotOffset = transform.InverseTransformDirection (centerOffset);
						Vector3 centerLocalOffset = 
								gameObject.GetComponent<MeshFilter> ().mesh.bounds.ClosestPoint (rotOffset);
						root.centerOfMass += transform.TransformVector (centerLocalOffset) * newMass;
						root.mass += newMass;
				}
		}
		public void Damage (int d)
		{
				// Objects named "root" take no damage.
				if (gameObject.name != "root") {
						energy -= d;
						Instantiate (dust, transform.position, Quaternion.identity);

						if (energy <= 0) {
								StartCoroutine ("CheckDamage");
						}
				}


		}
	
		IEnumerator CheckDamage ()
		{
				for (int a = 0; a<transform.childCount; a++) {
						if (transform.GetChild (a).gameObject.name != "joint") {
								GameObject ch = transform.GetChild (a).gameObject;
								par = ch.transform.parent;
								ch.transform.SetParent (null);
								// Unparenting shifts later children down one index, so a-- keeps
								// the next child from being skipped. Example: with [A, joint, B],
								// A goes at 0, index 0 is then joint, which is kept, and B goes at
								// 1.
								a--;

								colliders = ch.GetComponentsInChildren<Collider> ();
								foreach (Collider c in colliders) {
										if (c.transform.name != "joint") {
												// Triggers let the loose piece reach OnTriggerEnter,
												// and each collider is told the old parent.
												c.isTrigger = true;
												c.gameObject.SendMessage ("YouOldParent", par, SendMessageOptions.DontRequireReceiver);

										}

								}
								print ("End Colliders");
								Rigidbody rb = ch.AddComponent<Rigidbody> ();
								rb.isKinematic = true;
								ch.BroadcastMessage ("NewParent", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds (0.1f);

								// OnTriggerEnter may already have destroyed this Rigidbody during
								// the wait.
								if (rb != null) {
										rb.isKinematic = false;
										rb.WakeUp ();
								}
						

						
						} 
				}

				// Runs only after every child is freed, at least 0.1 seconds per detached child.
				Destroy (gameObject);
		}
	
		void YouOldParent (Transform p)
		{
				par = p;
		}

		void OnTriggerEnter (Collider other)
		{
				if (other.transform != par && other.transform.root.name == "root") {
						rb = GetComponent<Rigidbody> ();
			
						if (rb != null) {
								if (rb.name != "root") {
										Destroy (rb);
								}
				
								Collider[] col = GetComponentsInChildren<Collider> ();
				
								foreach (Collider c in col) {
										if (c.transform.name == "box") {
												c.isTrigger = false;
										}
								}
			
						}
			
			
						// The whole hierarchy of this piece moves, not just this object.
						transform.root.SetParent (other.transform);
				}
		}

}

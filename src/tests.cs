using UnityEngine;

/// <summary>
/// Space pushes the body along x from r, for manual force tests.
/// </summary>
public class tests : MonoBehaviour {
	public Transform r;
	public Rigidbody body;
	// Use this for initialization
	void Awake () {
		body = GetComponent<Rigidbody> ();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKey (KeyCode.Space)) {
			body.AddForceAtPosition (new Vector3(2,0,0), r.position);


		}
	
	}
	
	public void Down ()
	{
		print ("down");
	}
	
	public void Up ()
	{
		print ("up");
	}

}

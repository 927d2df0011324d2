using UnityEngine;

/// <summary>
/// Spins at speed degrees per second on each axis, independent of frame rate.
/// </summary>
public class rotator : MonoBehaviour {


	public Vector3 speed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate (speed*Time.deltaTime);
	}
}

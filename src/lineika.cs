using UnityEngine;

/// <summary>
/// Logs the distance between children "1" and "2" every frame, as a measuring aid.
/// </summary>
public class lineika : MonoBehaviour {

    private Transform first;
    private Transform second;

	// Use this for initialization
	void Awake () {
	    first = transform.Find("1");
        second = transform.Find("2");
	}
	
	// Update is called once per frame
	void Update () {
	    print(Vector3.Distance(first.position,second.position));
	}
}

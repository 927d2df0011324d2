/*
 * ToDestroy forwards a "destr" message to the main camera object found in Awake.
 */
using UnityEngine;

public class helper : MonoBehaviour {

    private GameObject cam;

	// Use this for initialization
	void Awake () {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
	}

    public void ToDestroy()
    {
        cam.SendMessage("destr", SendMessageOptions.DontRequireReceiver);
    }
}

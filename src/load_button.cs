/*
 * Button for a saved file. TakeTarget, received as a message, stores the file name. SendLoad asks
 * the main camera to "Loading" it, and SendRemove asks it to "Remove" it and then destroys the
 * button.
 */
using UnityEngine;

public class load_button : MonoBehaviour {

    public string target_file;
    private GameObject cam;

	// Use this for initialization
	void Awake () {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
	}

    private void TakeTarget(string s)
    {
        print(s);
        target_file = s;
    }

    public void SendRemove()
    {
        cam.SendMessage("Remove", target_file, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }

    public void SendLoad()
    {
        cam.SendMessage("Loading", target_file, SendMessageOptions.DontRequireReceiver);
    }
}

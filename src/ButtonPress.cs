/*
 * Sends a Changeobj message carrying the index stored by SetIndex to the MainCamera-tagged object
 * on each click; no receiver is required.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour {

    private int index;
    private GameObject cam;

    void Awake()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void SetIndex(int i)
    {
        index = i;
    }

    public void OnClick()
    {
        cam.SendMessage("Changeobj", index, SendMessageOptions.DontRequireReceiver);
    }
}

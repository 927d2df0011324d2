using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data holder for a menu entry: sprite, element name and text id.
/// </summary>
public class menu_image : MonoBehaviour {

    public Sprite img;

    public string el_name;

    public int my_id;

    private localise localize;

	// Use this for initialization
	void Awake () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}

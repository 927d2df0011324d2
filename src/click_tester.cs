/*
 * Holds a pressed flag that Down sets and Up clears.
 */
using UnityEngine;

public class click_tester : MonoBehaviour {

    public bool down;


	void Awake () {
	}
	
    public void Down()
    {
        down = true;
    }

    public void Up()
    {
        down = false;
    }
}

/*
 * After a 0.1 s delay, finds the object tagged "localize" and shows its language entry at my_id in
 * this Text. The wait lets localise's Start pick the language array first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class getmytext : MonoBehaviour {

    private Text text;

    public int my_id;

    private localise localize;
	// Use this for initialization
	void Awake () {
	    StartCoroutine("GetText");
	}

    IEnumerator GetText()
    {
        yield return new WaitForSeconds(.1f);
        localize = GameObject.FindGameObjectWithTag("localize").GetComponent<localise>();

        text = GetComponent<Text>();
        text.text = localize.language[my_id];
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}

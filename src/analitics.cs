/*
 * On awake, starts analytics tracking through a singleton wrapper, enables advertising-ID
 * collection and sends one game-start event.
 */
using UnityEngine;

public class analitics : MonoBehaviour {


    void Awake()
    {
        Debug.Log("Analitics Start");
        SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();
        SA_Singleton<AndroidGoogleAnalytics>.instance.EnableAdvertisingIdCollection(true);
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("GameStart", "First", "LoadLevel");
    }

	// Update is called once per frame
	void Update () {
	}
}

// Stand-ins for the Android plugins (not the plugins): singletons, a licence check that always
// refuses, analytics and the share sheet that only log.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    // One T on its own object, made on first use.
    public static T instance
    {
        get
        {
            if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }
    public static T Instance { get { return instance; } }
}

// 0 is the licensed answer; the stand-in never gives it.
public enum AN_LicenseRequestResult
{
    Licensed = 0,
    NotLicensed = 1
}

public class AN_LicenseManager : SA_Singleton<AN_LicenseManager>
{
    public static event Action<AN_LicenseRequestResult> OnLicenseRequestResult = delegate { };

    // Answers once, on a later frame, always with a refusal.
    public void StartLicenseRequest(string key)
    {
        StartCoroutine(Answer());
    }

    IEnumerator Answer()
    {
        yield return null;
        OnLicenseRequestResult(AN_LicenseRequestResult.NotLicensed);
    }
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking() { Debug.Log("Analytics: start tracking"); }
    public void EnableAdvertisingIdCollection(bool mode) { Debug.Log("Analytics: advertising id collection " + mode); }
    public void SendEvent(string category, string action, string label)
    {
        Debug.Log("Analytics: event " + category + " " + action + " " + label);
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string facebookId)
    {
        Debug.Log("Share: " + caption + " | " + message + " | image " + texture.width + "x" + texture.height);
    }
}

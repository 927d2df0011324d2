using UnityEngine;

public class clock_light : MonoBehaviour {

    Vector3 rot;
	// Use this for initialization
    void Awake()
    {
    }
	
	// Update is called once per frame
    void Update()
    {
        // Yaw grows by 30 degrees per hour away from noon plus 0.5 per minute. Example: 15:20
        // gives 3 * 30 + 10 = 100, and 9:00 and 15:00 both give 90.
        rot.y = Mathf.Abs(System.DateTime.Now.Hour - 12) * 30 + System.DateTime.Now.Minute*0.5f;
        rot.x = 19;
        transform.eulerAngles = rot;
	}
}

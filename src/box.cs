using UnityEngine;

public class box : MonoBehaviour {

    /// <summary>
    /// The inspector sets this, and this class itself never reads it.
    /// </summary>
    public el_tupe tupe;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

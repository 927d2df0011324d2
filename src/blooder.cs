/*
 * Each Blood message switches the renderer's material to the next texture in tex; once all are
 * used, further messages change nothing.
 */
using UnityEngine;

public class blooder : MonoBehaviour {

    public Texture[] tex;
    int blood_index;
    Renderer rend;

    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    void Blood()
    {
        if (blood_index != tex.Length)
        {
            rend.material.mainTexture = tex[blood_index];
            blood_index++;
        }
    }
}

/*
 * Strikes nearby enemies with a lightning arc. Every 3 seconds, Checked scans objects tagged
 * "enemy" and takes the first one within shoot_dist as target. While a target is held, it plays
 * the sound and sets can for 0.1 s, during which Update rebuilds a jagged arc toward the target
 * each frame. Afterwards it sends "ElectroDead" to the target and collapses the line.
 */
using UnityEngine;
using System.Collections;

public class electro : MonoBehaviour {
    
    private GameObject[] enemys;

    public float shoot_dist = 10f;

    public GameObject target;

    private LineRenderer LR;

    public float arcLength = 2.0f;
    public float arcVariation = 2.0f;
    public float inaccuracy = 1.0f;

    private bool can = false;

    private AudioSource aud;

	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
        LR = GetComponent<LineRenderer>();

        // Runs for the object's lifetime, so scanning starts as soon as the object exists.
        StartCoroutine("Checked");
	}

    IEnumerator Checked()
    {
        while (true)
        {
            enemys = GameObject.FindGameObjectsWithTag("enemy");

            foreach (GameObject e in enemys)
            {
                if (Vector3.Distance(e.transform.position,transform.position)<shoot_dist)
                {
                    target = e;
                    // Only the first enemy in range is taken; the order of the array returned by
                    // FindGameObjectsWithTag decides which one.
                    break;
                }
            }
            if (target!=null)
            {
                can = true;
                aud.Play();
                yield return new WaitForSeconds(.1f);
                can = false;
                // The target may have been destroyed during the 0.1 s wait, so it is checked again
                // before the message is sent.
                if (target!=null)
                {
                    target.SendMessage("ElectroDead", SendMessageOptions.DontRequireReceiver);
                }

                // Leaving one vertex hides the arc, because Update stops rebuilding it once can is
                // false.
                LR.SetVertexCount(1);
            }
            yield return new WaitForSeconds(3);
        }
    }

    void Update () {
        if (can && target!=null)
        {
            Vector3 pos = transform.position;

            int i = 1;

            
            // Vertex 0 is the shooter; the loop below appends one vertex per step.
            LR.SetPosition(0,transform.position);

            // Steps toward a point 1.5 units above the target until within 0.5; each step is a
            // randomly bent direction of length between arcLength*arcVariation and arcLength (2 to
            // 4 with the defaults), and a step long enough to reach the point ends on it.
            while (Vector3.Distance(target.transform.position+Vector3.up*1.5f,pos)>0.5f)
            {
                LR.SetVertexCount(i+1);
                Vector3 fwd = target.transform.position + Vector3.up * 1.5f - pos;
                fwd.Normalize();
                fwd = Randomize(fwd, inaccuracy);
                fwd *= Random.Range(arcLength * arcVariation, arcLength);
                if (fwd.magnitude >= Vector3.Distance(target.transform.position + Vector3.up * 1.5f, pos))
                    fwd = target.transform.position + Vector3.up * 1.5f - pos;
                fwd += pos;
                LR.SetPosition(i, fwd);
                pos = fwd;
                i++;
            }
        }
	}

    /// <summary>
    /// Adds a random offset in [-1, 1] on each axis, scaled by inaccuracy2, then renormalises. For
    /// example, (0,0,1) plus (0.5,-0.3,0.2) gives (0.5,-0.3,1.2), which becomes a unit vector bent
    /// up to the right and down.
    /// </summary>
    Vector3 Randomize(Vector3 v3, float inaccuracy2)
    {
        v3 += new Vector3(
                Random.Range(-1.0f, 1.0f),
                Random.Range(-1.0f, 1.0f),
                Random.Range(-1.0f, 1.0f)
            ) * inaccuracy2;
        v3.Normalize();
        return v3;
    }
}

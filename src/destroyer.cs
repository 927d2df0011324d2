/*
 * Gives an object an energy pool that Damage lowers. Each hit spawns a dust effect at the child
 * "inst_pos" when it exists, else at the object itself. The object is destroyed once energy
 * reaches zero or below.
 */
using UnityEngine;

public class destroyer : MonoBehaviour {

    public el_tupe tupe;

    public int energy;

    public GameObject dust;

    private Transform inst_pos;

	// Use this for initialization
	void Awake () {
        inst_pos = transform.Find("inst_pos");
	}

    public void Damage(int d)
    {
        if (inst_pos != null)
        {
            Instantiate(dust, inst_pos.position, Quaternion.identity);
        }
        else
        {
            Instantiate(dust, transform.position, Quaternion.identity);
        }
        
        energy -= d;
        if (energy <= 0)
        {
            Destroy(gameObject);
        }
    }
}

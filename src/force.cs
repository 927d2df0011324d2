/*
 * Thruster that pushes the root rigidbody from its "turbina" child while fire messages hold fly
 * true. NewParent stores the root and its rigidbody, moves turbina under the root, reparents
 * itself to the "Player" object and forwards NewParent to turbina. Update sets can_fire from
 * height against the "water" object and destroys this object once turbina is gone. FixedUpdate
 * applies thrust and emits particles only while fly and can_fire are both true.
 */
using UnityEngine;

public class force : MonoBehaviour {

    public Rigidbody body;

    private ParticleEmitter part;
    private Transform turbina;

    private Transform root_transform;

    private bool fly;

    private Transform real_parent;

    private Transform water;
    public bool water_motor;

    private bool can_fire;

	// Use this for initialization
	void Awake () {
        water = GameObject.FindGameObjectWithTag("water").transform;

        root_transform = GameObject.FindGameObjectWithTag("Player").transform;
	    
        turbina = transform.Find("turbina");

        part = turbina.Find("part").GetComponent<ParticleEmitter>();
	}

    void NewParent()
    {
        // Remains null until NewParent runs, which keeps FixedUpdate from pushing before a body is
        // known.
        real_parent = transform.root;
        body = transform.root.GetComponent<Rigidbody>();
        turbina.SetParent(transform.root);

        transform.SetParent(root_transform);        
        print(transform.parent.name);

        turbina.SendMessage("NewParent",SendMessageOptions.DontRequireReceiver);
    }
	
	void FixedUpdate () {
	    if (real_parent!=null)
	    {
	        if (fly)
	        {
                if (can_fire)
                {
                    if (!water_motor)
                    {
                        // Air motors push 20 backward along turbina; water motors push 10 along
                        // its right. Both apply at the particle emitter's position, so an offset
                        // emitter also adds torque.
                        body.AddForceAtPosition(turbina.TransformDirection(Vector3.back)*20, part.transform.position, ForceMode.Force);
                    }
                    else
                    {
                        body.AddForceAtPosition(turbina.TransformDirection(Vector3.right) * 10, part.transform.position, ForceMode.Force);
                    }
                     
                     part.emit = true;
                }
                else
                {
                   part.emit = false;
                }
	        }
	        else
	        {
                part.emit = false;
	        }
	    }
	}

    void Update()
    {
        if (!water_motor)
        {
            // Air motors may fire only at or above the water height; water motors only at or below
            // it.
            if (transform.position.y < water.position.y)
            {
                can_fire = false;
            }
            else
            {
                can_fire = true;
            }
        }
        else
        {
            if (transform.position.y > water.position.y)
            {
                can_fire = false;
            }
            else
            {
                can_fire = true;
            }
        }
        
        if (turbina==null)
        {
            Destroy(gameObject);
        }
    }

    void fire(bool s)
    {
        fly = s;
    }

    /// <summary>
    /// Both input messages simply store their argument, so fireEnd(false) is what stops the thrust.
    /// </summary>
    void fireEnd(bool s)
    {
        fly = s;
    }
}

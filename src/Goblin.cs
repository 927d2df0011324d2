/*
 * Drives one enemy through string states. It idles until its target is within attak_dist, then
 * hunts it on the nav mesh and attacks in melee, or from range when luchnik is set; a Flame
 * message makes it flee before it burns. Update picks the target and steps the state, while
 * Animant plays the attack clips and strikes once per clip at the halfway point. The death methods
 * mark the state dead, send IamDead to the Respawn-tagged object, and destroy the goblin either at
 * once or after des sinks the body.
 */
using UnityEngine;
using System.Collections;

public class Goblin : MonoBehaviour {

    float dist;
    public float attak_dist;
    GameObject[] targets;
    GameObject player;
    RaycastHit hit;

    NavMeshAgent agent;
    Animation anim;
    float ag_speed;
    Collider coll;

    /// <summary>
    /// Update acts on waiting, hunt, attak and runing; no branch handles dead, so a dead goblin
    /// stops acting, and the death methods check it to block a repeat death.
    /// </summary>
    public string state = "waiting";
    /// <summary>
    /// can_attack lets Animant start a new attack clip and can_attack_ing lets that clip strike
    /// once; both become true again only when no animation is playing.
    /// </summary>
    bool can_attack = true;
    bool can_attack_ing = true;

    Vector3 temp_vec;
    string walk_run;
    int rnd;
    string cur_clip;

    public bool spear_man;
    public bool luchnik;
    public GameObject strela;
    public float luchnik_attak_dist = 30; 

    public GameObject blood_fontain;
    public GameObject goblin_parts;
    public GameObject goblin_halfs;
    public GameObject molnia_dead;
    public GameObject cold_dead;

    GameObject respawner;

    Collider [] colls;
    ParticleEmitter emiter;
    Vector3 runing_pos;

    AudioSource aud;
    public AudioClip[] hits;
    public AudioClip[] deads;
    public AudioClip goblin_flame;
    public AudioClip goblin_small;

    /// <summary>
    /// DeadSmall clears this, after which melee swings still play hit sounds but send no Damage.
    /// </summary>
    bool can_hit = true;

	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
        emiter = transform.Find("flame").GetComponent<ParticleEmitter>();
        respawner = GameObject.FindGameObjectWithTag("Respawn");
        coll = GetComponent<Collider>();
        gameObject.name = "goblin";
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animation>();
        walk_run = "walk";

        agent.speed = 1.5f;
        // Random.Range with ints excludes its maximum, so other goblins draw 11 to 29 and get run
        // or run fast, while spear men draw 0 to 19 and get walk or run; for example, 25 gives run
        // fast at speed 5.
        if (!spear_man)
        {
            rnd = Random.Range(11, 30);
        }
        else
        {
            rnd = Random.Range(0, 20);
        }

        if (rnd <= 10)
        {
            walk_run = "walk";
            ag_speed = 1.5f;
        }
        if (rnd > 10 && rnd <=20)
        {
            walk_run = "run";
            ag_speed = 2f;
        }
        if (rnd > 20)
        {
            walk_run = "run fast";
            ag_speed = 5f;
        }
        agent.speed = ag_speed;
	}
	
	// Update is called once per frame
	void Update () {

        // player holds the current target, which may be a wheel or fire_weapon object rather than
        // the player; while it is null, the search below runs every frame.
        if (player != null)
        {
            dist = Vector3.Distance(transform.position, player.transform.position);
            //state selecting

            //waiting
            if (state == "waiting")
            {
                anim.CrossFade("idle basic");
                if (dist < attak_dist)
                {
                    state = "hunt";
                }
            }

            //to attack
            if (state == "hunt")
            {
                agent.SetDestination(player.transform.position);
                agent.Resume();
                if (!anim.IsPlaying(walk_run))
                {
                    anim.CrossFade(walk_run);
                }

                if (!luchnik)
                {
                    // A radius-2 sphere cast from 0.7 above the pivot, reaching 0.1 ahead, starts
                    // melee only against something whose root carries a Rigidbody.
                    if (Physics.SphereCast(transform.position + Vector3.up * 0.7f, 2, transform.forward, out hit, 0.1f) && hit.collider.transform.root.GetComponent<Rigidbody>() != null)
                    {
                        agent.Stop();
                        agent.velocity = Vector3.zero;
                        agent.Stop();
                        state = "attak";
                    }
                }
                else
                {
                    // Ranged goblins switch to attack on distance alone, without a cast.
                    if (dist < luchnik_attak_dist)
                    {
                        anim.Stop();
                        agent.velocity = Vector3.zero;
                        agent.Stop();
                        state = "attak";
                    }
                }
            }

            //to run away
            if (state == "runing")
            {
                agent.speed = 5;
                anim.CrossFade("run fast");
                // While the agent has a path it keeps steering to runing_pos; no branch leaves
                // runing, so only a death method ends it.
                if (agent.hasPath)
                {
                    agent.SetDestination(runing_pos);
                }
                else
                {
                    agent.ResetPath();
                    agent.Resume();
                }
            }

            //to hit
            if (state == "attak")
            {
                if (!luchnik)
                {
                    Animant();

                    // This 0.5-long cast refreshes hit, which Animant damages; when it finds
                    // nothing the clip stops and the goblin hunts again.
                    Physics.SphereCast(transform.position + Vector3.up * 0.7f, 2, transform.forward, out hit, 0.5f);
                    if (hit.collider == null)
                    {
                        anim.Stop();
                        state = "hunt";
                    }
                }
                else
                {
                    // Ranged goblins turn toward the target each frame, so the projectile spawned
                    // in Animant takes that facing.
                    transform.LookAt(player.transform.position);
                    Animant();
                    if (dist > luchnik_attak_dist)
                    {
                        anim.Stop();
                        state = "hunt";
                    }
                }
            }

        }
        //if no player, serch new player and targets
        else
        { 
            // Melee goblins pick a random wheel-tagged object and ranged ones a random
            // fire_weapon-tagged one, falling back to the Player-tagged object when none exist.
            if (!luchnik)
            {
                targets = GameObject.FindGameObjectsWithTag("wheel");
            }
            else
            {
                targets = GameObject.FindGameObjectsWithTag("fire_weapon");
            }

            if (targets.Length != 0)
            {
                player = targets[Random.Range(0, targets.Length)];
            }
            else
            {
                player = GameObject.FindGameObjectWithTag("Player");
            }
        }
	}

    /// <summary>
    /// Melee rolls 0 to 39 into bands: up to 10 is attack1, 11 to 20 attack2, 21 to 30 attack
    /// double, and above 30 attack special; spear men always roll 5 and so always use attack1. A
    /// hit on a collider named joint is sent to that collider's parent.
    /// </summary>
    void Animant()
    {
        if (!luchnik)
        {
            if (can_attack)
            {
                can_attack = false;
                if (!spear_man)
                {
                    rnd = Random.Range(0, 40);
                }
                else
                {
                    rnd = 5;
                }


                if (rnd <= 10)
                {
                    anim.CrossFade("attack1");
                    cur_clip = "attack1";
                }

                if (rnd > 10 && rnd <= 20)
                {
                    anim.CrossFade("attack2");
                    cur_clip = "attack2";
                }

                if (rnd > 20 && rnd <= 30)
                {
                    anim.CrossFade("attack double");
                    cur_clip = "attack double";
                }

                if (rnd > 30)
                {
                    anim.CrossFade("attack special");
                    cur_clip = "attack special";
                }
            }
            // Checked every frame against the current clip time, so at most one strike lands per
            // clip once it passes its midpoint, using the hit left by the last cast.
            if (anim[cur_clip].time > anim[cur_clip].length / 2 && can_attack_ing)
            {
                can_attack_ing = false;
                if (hit.collider != null)
                {
                    if (hit.collider.name == "joint")
                    {
                        aud.PlayOneShot(hits[Random.Range(0, hits.Length)]);
                        if (can_hit)
                        {
                            hit.collider.transform.parent.SendMessage("Damage", 1, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else
                    {
                        aud.PlayOneShot(hits[Random.Range(0, hits.Length)]);
                        if (can_hit)
                        {
                            hit.collider.transform.SendMessage("Damage", 1, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            // When the clip ends both flags reset, so the next call rolls a new attack.
            if (!anim.isPlaying)
            {
                can_attack_ing = true;
                can_attack = true;
            }
        }
        else
        {
            if (can_attack)
            {
                can_attack = false;
                anim.CrossFade("luk_trow");
                cur_clip = "luk_trow";
            }
            if (anim[cur_clip].time > anim[cur_clip].length / 2 && can_attack_ing)
            {
                can_attack_ing = false;
                // The projectile starts one unit up and 1.5 forward and takes the goblin's
                // rotation.
                Instantiate(this.strela, transform.position + transform.up + transform.forward * 1.5f, transform.rotation);
            }
            if (!anim.isPlaying)
            {
                can_attack_ing = true;
                can_attack = true;
            }
        }
    }

    /// <summary>
    /// Has no state check, so each call notifies the respawner before destroying the goblin.
    /// </summary>
    void destr()
    {
        respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }


    void Flame()
    {
        // The emitter's emit flag serves as the guard: while it is on, further Flame calls do
        // nothing.
        if (!emiter.emit)
        {
            aud.PlayOneShot(goblin_flame);
            state = "runing";
            // The flee point is 30 units directly behind the goblin's current facing.
            runing_pos = transform.position + transform.TransformDirection(Vector3.back) * 30;
            emiter.emit = true;
            StartCoroutine("FlameDead");
        }
    }

    IEnumerator FlameDead()
    {
        yield return new WaitForSeconds(5);
        // Five seconds after catching fire the goblin dies, unless another death set the state
        // first, and des then sinks the body.
        if (state != "dead")
        {
            state = "dead";
            emiter.emit = false;
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            agent.velocity = Vector3.zero;
            agent.Stop();
            anim.Stop();
            Destroy(agent);
            anim.Play("death3");
            StartCoroutine("des");
        }
    }

    void DeadLite()
    {
        // Plays a death sound, sends Blood to nearby colliders, spawns a blood fountain and a
        // death clip, then sinks the body through des.
        if (state != "dead")
        {
            state = "dead";
            aud.PlayOneShot(deads[Random.Range(0, deads.Length)]);
            SendBlood();
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            agent.velocity = Vector3.zero;
            agent.Stop();
            anim.Stop();
            Destroy(agent);
            Instantiate(blood_fontain, transform.position, Quaternion.identity);
            if (Random.Range(0,5) <= 5)
            {
                anim.Play("death2");
            }
            else
            {
                anim.Play("death3");
            }
            
            StartCoroutine("des");
        }
    }

    void DeadOnParts()
    {
        if (state != "dead")
        {
            state = "dead";
            SendBlood();
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            Instantiate(goblin_parts, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shrinks the goblin, raises its pitch and stops its damage, then breaks it into parts seven
    /// seconds later; clearing can_hit makes a second call do nothing.
    /// </summary>
    IEnumerator DeadSmall()
    {
        if (can_hit)
        {
            transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            aud.PlayOneShot(goblin_small);
            aud.pitch = 1.7f;
            can_hit = false;
            yield return new WaitForSeconds(7);
            DeadOnParts();
        }
    }

    void ElectroDead()
    {
        if (state != "dead")
        {
            state = "dead";
            SendBlood();
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            // molnia_dead and cold_dead keep the goblin's rotation, while the parts and halves
            // prefabs spawn unrotated.
            Instantiate(molnia_dead, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    void ClodDead()
    {
        if (state != "dead")
        {
            state = "dead";
            SendBlood();
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            Instantiate(cold_dead, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    void DeadOnHalfs()
    {
        if (state != "dead")
        {
            state = "dead";
            SendBlood();
            respawner.SendMessage("IamDead", SendMessageOptions.DontRequireReceiver);
            Destroy(coll);
            Instantiate(goblin_halfs, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    void DeadSpec(GameObject obj)
    {

    }

    /// <summary>
    /// Waits 2.1 seconds, then lowers the body by 0.1 units ten times at 0.1-second steps, one unit
    /// over about a second, before destroying it.
    /// </summary>
    IEnumerator des()
    {
        yield return new WaitForSeconds(2.1f);
        temp_vec = transform.position;
        int i = 10;
        while (i > 0)
        {
            temp_vec.y -= 0.1f;
            transform.position = temp_vec;
            yield return new WaitForSeconds(0.1f);
            i--;
        }
        Destroy(gameObject);
    }

    void SendBlood()
    {
        // Every collider within 2 units of a point one unit above the goblin gets a Blood message,
        // and a receiver is optional.
        colls = Physics.OverlapSphere(transform.position + Vector3.up, 2);
        foreach (Collider el in colls)
        {
            el.SendMessage("Blood", SendMessageOptions.DontRequireReceiver);
        }
    }
}

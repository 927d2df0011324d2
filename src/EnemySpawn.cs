/*
 * Spawns enemies near the player until enemys_max are counted, each a random prefab plus an effect
 * at a random spawn point. The spawn points are the mesh filters found on this object and its
 * children, and their renderers are hidden on awake. StartGame starts the spawn loop, and each
 * IamDead message lowers the count and starts it again. The can_spawn flag makes a second Spawn
 * return at once while one loop is still running.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawn : MonoBehaviour {

    public GameObject inst_effect;
    public GameObject[] enemys;

    public int enemys_max;
    int enemys_count;

    MeshFilter[] spawm_points;
    Vector3 point_pos;
    GameObject enemy_spawn;
    GameObject player;
    Vector3 vec;
    bool can_spawn = true;


    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        spawm_points = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter el in spawm_points)
        {
            el.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    void Update ()
    {
	}


    void StartGame()
    {
        StartCoroutine("Spawn");
    }

    void IamDead()
    {
        if (enemys_count >= 0)
        {
            enemys_count--;
            StartCoroutine("Spawn");
        }
    }


    IEnumerator Spawn()
    {
        if (can_spawn)
        {
            can_spawn = false;

            while (enemys_count < enemys_max)
            {
                point_pos = spawm_points[Random.Range(0, spawm_points.Length)].transform.position;
                enemy_spawn = enemys[Random.Range(0, enemys.Length)];

                // Points 100 units or farther from the player are skipped, and the loop retries
                // after 0.1 seconds.
                if (Vector3.Distance(player.transform.position, point_pos) < 100)
                {
                    enemys_count++;
                    Instantiate(inst_effect, point_pos, Quaternion.identity);
                    Instantiate(enemy_spawn, point_pos, Quaternion.identity);
                    yield return new WaitForSeconds(2);
                }

                yield return new WaitForSeconds(0.1f);
            }
           
            can_spawn = true;
        }
    }
}

/*
 * Keeps up to three spawned children. An object named "EnemySpawn" or "FriendSpawn" spawns one
 * spawnObj per frame at a random "ESpawn"-tagged point until it has three children. Objects with
 * any other name never spawn.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{
    public GameObject spawnObj; //生成対象オブジェクト
    GameObject[] spawnPoint; //生成対象地点

    void Start()
    {
        //生成対象を見つける
        spawnPoint = GameObject.FindGameObjectsWithTag("ESpawn");
    }

    // Update is called once per frame
    void Update()
    {
    if (gameObject.name == "EnemySpawn")
        {
            if (transform.childCount < 3)
                {
                Spawn();
                }
        }

    if (gameObject.name == "FriendSpawn")
        {
            if (transform.childCount < 3)
                {
                Spawn();
                }
        }

    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the index stays inside spawnPoint. The new
    /// object becomes a child of this spawner, so the childCount check in Update counts it. A child
    /// that is destroyed is replaced on the next frame.
    /// </summary>
    void Spawn ()
    {
        //オブジェクト群からランダムに選択して出現する
        int pointIndex = Random.Range(0, spawnPoint.Length);
        //親を指定した「Spawnerオブジェクト」にして生成
        GameObject spawned = Instantiate(
            spawnObj,
            spawnPoint[pointIndex].transform.position,
            transform.rotation
        );
        // 親をSpawner（このスクリプトがついているオブジェクト）にする
        spawned.transform.parent = transform;

    }
}

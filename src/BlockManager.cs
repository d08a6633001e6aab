/*
 * While the game is playing and not in the tutorial, a countdown starts a spawn coroutine each
 * time it runs out. The interval between spawns shrinks over the run as elapsed time grows. Each
 * spawn chooses one of 18 columns different from the previous spawn, then places either a fast
 * Hunter destroyer or a random normal prefab. FindSpawnPoint lets other spawners use the same
 * grid, and Reset restarts the difficulty clock.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BlockManager : MonoBehaviour {

    [Header("Block General Properties")]
    public List<GameObject> blockPrefabList;
    public GameObject blockDestroyer;
    public Transform blockSpawnArea;

    /// <summary>
    /// This is the current interval in seconds between spawns. With the defaults it starts at 1.2
    /// and falls to 0.5.
    /// </summary>
    private float perSecond;
    private float timePassed = 0f;
    private float spawnPerSecond;

    private Vector3 startSpawnPoint;
    private Vector3 lastSpawnPoint;

    [Header("Block Timers")]
    public float spawnLowerLimitPerSecond = 1.2f;
    public float spawnUpperLimitPerSecond = 0.5f;
    public float difficultyLowerToUpperSpeed = 120f;

    /// <summary>
    /// Grid spacing: column indices 0–17 give x offsets from 0 to 4.25 past a start point 2.5 left
    /// of the spawn area.
    /// </summary>
    private float unitDistance = 0.25f;

    public static BlockManager instance = null;

	// Use this for initialization
	void Start () {
        // Other scripts reach this manager through the static instance, which is only set once
        // Start has run.
        instance = this;
        perSecond = spawnLowerLimitPerSecond;
        spawnPerSecond = perSecond;

        startSpawnPoint = blockSpawnArea.position + new Vector3(-2.5f, 0f);
    }
	
	// Update is called once per frame
	void Update () {
        if (GameManager.instance.gameState != GameManager.GameState.Playin)
        {
            return;
        }

        if(GameManager.instance.bTutorial)
        {
            return;
        }

        ManageTime();
        ManageSpawn();
    }

    void ManageTime()
    {
        timePassed += Time.deltaTime;
    }

    IEnumerator BlockSpawn()
    {
        Vector3 actualSpawnPoint;

        do
        {
            // Int range 0–17. Every retry waits a frame, so a repeat of the last column only
            // delays the spawn.
            float xPoint = Random.Range(0, 18);
            actualSpawnPoint = startSpawnPoint + new Vector3(xPoint, 0f) * unitDistance;

            yield return new WaitForEndOfFrame();

        } while (actualSpawnPoint == lastSpawnPoint);

        float destroyerBlock = Random.Range(0f, 1f);

        // The destroyer chance is 10% at first and rises linearly to 25% at 160 s, where Lerp
        // clamps it. For example, at 80 s it is 0.1 + 0.075 = 17.5%.
        if (destroyerBlock < 0.1f + Mathf.Lerp(0f, 0.15f, timePassed / 160f))
        {
            GameObject go = (GameObject)Instantiate(blockDestroyer, actualSpawnPoint, Quaternion.identity);
            go.transform.name = "Block_Destroyer";
            Block blockScript = go.GetComponent<Block>();
            blockScript.fallenSpeed = 6f;
            blockScript.blockType = Block.BlockType.Hunter;
            lastSpawnPoint = actualSpawnPoint;
        }
        else
        {
            int blockIndex = Random.Range(0, blockPrefabList.Count);
            GameObject go = (GameObject)Instantiate(blockPrefabList[blockIndex], actualSpawnPoint, Quaternion.Euler(new Vector3(0f, 0f, Random.Range(0f, 360f))));
            Block blockScript = go.GetComponent<Block>();
            // timePassed/120 stays clamped at 2 until 240 s and reaches the 4.5 cap at 540 s.
            blockScript.fallenSpeed = Mathf.Clamp(timePassed / 120f, 2f, 4.5f);
            blockScript.blockType = Block.BlockType.Normal;
            lastSpawnPoint = actualSpawnPoint;
        }
    }

    void ManageSpawn()
    {
        spawnPerSecond -= Time.deltaTime;

        if (spawnPerSecond < 0f)
        {
            StartCoroutine(BlockSpawn());
            spawnPerSecond = perSecond;
        }

        //After difficultyLowerToUpperSpeed seconds it becomes upper
        perSecond = Mathf.Lerp(spawnLowerLimitPerSecond, spawnUpperLimitPerSecond, timePassed / difficultyLowerToUpperSpeed);
    }

    public Vector3 FindSpawnPoint()
    {
        Vector3 actualSpawnPoint;

        // Both x and y take indices 0–17, so points spread over a square grid. Only the last block
        // position is avoided, and lastSpawnPoint is not updated here.
        do
        {
            float xPoint = Random.Range(0, 18);
            float yPoint = Random.Range(0, 18);
            actualSpawnPoint = startSpawnPoint + new Vector3(xPoint, yPoint) * unitDistance;

        } while (actualSpawnPoint == lastSpawnPoint);

        return actualSpawnPoint;
    }

    public void Reset()
    {
        timePassed = 0f;
    }
}

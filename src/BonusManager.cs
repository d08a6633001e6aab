/*
 * While the game is playing outside the tutorial and an object named "Kite" exists, two countdowns
 * run. The bonus countdown spawns a random bonus prefab at a grid point from BlockManager, and the
 * wait grows after each bonus. The star countdown spawns a star at a fixed interval. Every spawned
 * object is destroyed after 15 s, and Reset puts both countdowns and the bonus interval back to
 * their starting values.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusManager : MonoBehaviour {

    [Header("Bonus")]
    public List<GameObject> bonusPrefabs;

    [Header("Star")]
    public GameObject starPrefab;

    private float timePassedForBonus;
    private float timePassedForStar;

    public float timeToSpawnBonus = 15f;
    public float timeToSpawnStar = 10f;
    /// <summary>
    /// Keeps the inspector value so Reset can undo the per-bonus growth.
    /// </summary>
    private float startTimeToSpawnBonus;

    public float spawnTimeBonus { get; private set; }
    public float spawnTimeStar { get; private set; }

	// Use this for initialization
	void Start () {
        startTimeToSpawnBonus = timeToSpawnBonus;
        spawnTimeBonus = timeToSpawnBonus;
        spawnTimeStar = timeToSpawnStar;
	}
	
	// Update is called once per frame
	void Update () {
        if (GameManager.instance.gameState != GameManager.GameState.Playin)
        {
            return;
        }

        if (GameManager.instance.bTutorial)
        {
            return;
        }

        TimeManager();
        SpawnManager();
    }

    void SpawnManager()
    {
        GameObject player = GameObject.Find("Kite");

        if (player != null)
        {
            //Bonus
            spawnTimeBonus -= Time.deltaTime;
            spawnTimeStar -= Time.deltaTime;

            PlayerController pCnt = player.GetComponent<PlayerController>();

            // While bHeading is true the countdown keeps dropping below zero. The bonus then
            // spawns on the first frame bHeading is false.
            if (spawnTimeBonus < 0 && !pCnt.bHeading)
            {
                SpawnBonus();
                spawnTimeBonus = timeToSpawnBonus;
                // With the defaults the waits are 15 s, then 15.2 s, then 15.4 s, and so on.
                timeToSpawnBonus += 0.2f;
            }

            //Star
            if (spawnTimeStar < 0)
            {
                SpawnStar();
                spawnTimeStar = timeToSpawnStar;
            }
        }
    }

    void TimeManager()
    {
        timePassedForBonus += Time.deltaTime;
        timePassedForStar += Time.deltaTime;
    }

    void SpawnBonus()
    {
        int seed = Random.Range(0, bonusPrefabs.Count);
        Vector3 spawnPoint = BlockManager.instance.FindSpawnPoint();
        GameObject go = (GameObject)Instantiate(bonusPrefabs[seed], spawnPoint, Quaternion.identity);
        // Removed after 15 s if it is still in the scene.
        Destroy(go, 15f);
    }

    void SpawnStar()
    {
        Vector3 spawnPoint = BlockManager.instance.FindSpawnPoint();
        GameObject go = (GameObject)Instantiate(starPrefab, spawnPoint, Quaternion.identity);
        Destroy(go, 15f);
    }

    public void Reset()
    {
        timePassedForBonus = 0f;
        timePassedForStar = 0f;
        // A new run starts with the first bonus interval again.
        timeToSpawnBonus = startTimeToSpawnBonus;
        spawnTimeBonus = timeToSpawnBonus;
        spawnTimeStar = timeToSpawnStar;
    }
}

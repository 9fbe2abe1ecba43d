/*
 * Runs the level loop. Each level assigns a bubble color to every hole, lights one lamp per level
 * number and spawns enemies of that level's colors until every hole holds a bubble of its color.
 * Completion stops spawning, kills every enemy, pops all bubbles, starts healing the player, and
 * then loads either the next level or, at finalLevel, the win scene. The enemy cap and spawn delay
 * scale with the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameController : MonoBehaviour
{
    public GameObject[] lights;
    public GameState currentState;
    public SmoothCamera smoothCamera;
    public HoleController[] holes; 
    public float spawnRate = 5f;
    public float spawnRandom = 1f;
    public GameObject[] spawnPoints;
    public GameObject enemyWhitePrefab;
    public GameObject enemyOrangePrefab;
    public GameObject enemyPurplePrefab;
    public int level = 1;
    public int finalLevel = 3;
    public Transform player;
    private Coroutine spawnCoroutine;
    public int levelSpawnCountDificulty = 4;
    public float levelSpawnRateDificulty = 0.5f;
    public float levelEnemySpeedDificulty = 0.1f;
    public AudioSource audioSource;
    public AudioClip nextLevelSound;

    public enum GameState
    {
        LoadLevel,
        Play,
    }


    private void Start()
    {
        // LoadNextLevel increments level first, so with the default of 1 the first level set up is
        // level 2.
        LoadNextLevel();
    }

    private void Update()
    {
        // OnLevelComplete sets the state to LoadLevel on its first step, so it starts only once
        // per level; an empty holes array counts as all filled.
        if (currentState == GameState.Play && AreAllHolesFilled())
        {
            StartCoroutine(OnLevelComplete());
        }
    }

    private bool AreAllHolesFilled()
    {
        // Return false if any hole is not filled
        foreach (var hole in holes)
        {
            if (!(hole.IsFilledWithCorrectBubble()))
            {
                return false; // Found an unfilled hole
            }
        }
        return true;
    }

    private IEnumerator OnLevelComplete()
    {
        print("OnLevelComplete!");
        currentState = GameState.LoadLevel;

        // Stop spawning enemies
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }

        // Kill all existing enemies
        
        yield return KillEnemies();
        // Explode all existing bubbles
        yield return ExplodeAllBubbles();
        
        // Optionally healing
        StartCoroutine(HealPlayer());
        

        // Wait briefly before the next level
        yield return new WaitForSeconds(0.2f);
        // HealPlayer runs on its own, so healing can continue into the next level.
        if (level == finalLevel)
        {
            SceneManager.LoadScene("WinScreen");
        }
        else
        {
            LoadNextLevel();
        }
        
        
    }

    private void LoadNextLevel()
    {   
        // The level is incremented before hole tags and lights are updated, because both read the
        // new level.
        AudioSource.PlayClipAtPoint(nextLevelSound, transform.position);
        level++; 
        print("Setting up level " + level);
        UpdateHoleAcceptedTags();
        UpdateLevelLights();

        // Restart enemy spawning
        spawnCoroutine = StartCoroutine(SpawnEnemies());

        // Switch back to Play state
        currentState = GameState.Play;
    }
    
    /// <summary>
    /// Level 1 allows only white, 2 adds orange, 3 adds purple; any other level gets all three.
    /// </summary>
    string[] AvailableTagsForLevel()
    {
        switch (level)
        {
            case 1:
                return new string[] { "White" };
            case 2:
                return new string[] { "Orange", "White" };
            case 3:
                return new string[] { "Purple", "Orange", "White" };
            default:
                return new string[] { "White", "Orange", "Purple" };
        }
    }
    void UpdateHoleAcceptedTags()
    {
        string[] availableTags = AvailableTagsForLevel();
        int i = 0; 
        foreach (var hole in holes)
        {
            // Tags are dealt round-robin: five holes at level 2 get Orange, White, Orange, White,
            // Orange.
            hole.SetAcceptedBubbleTag(availableTags[i]); 
            i = (i + 1) % availableTags.Length; 
        }
    }
    void UpdateLevelLights()
    {   
        for (int i = 0; i < lights.Length; i++)
        {
            // Light i is on only for i below level, so level 2 lights the first two.
            if (i < level)
            {
                lights[i].SetActive(true); 
            }
            else
            {
                lights[i].SetActive(false);  
            }
        }
    }
    private IEnumerator SpawnEnemies()
    {
        yield return new WaitForSeconds(1.5f);
        SpawnEnemy();
        while (true)
        {
            // At the cap, the loop polls every 0.2 seconds without spawning; the cap is checked
            // only before each wait.
            if (EnemiesCount() >= MaxLevelEnemies())
            {
                yield return new WaitForSeconds(0.2f); 
                continue;
            }
            // With defaults at level 2, the base delay is 5 - 2 * 0.5 = 4 seconds, plus a random 0
            // to 1 second.
            float randomSeconds = Random.Range(0, spawnRandom);
            float interval = SpawnBaseDelay() + randomSeconds;
            yield return new WaitForSeconds(interval);
            SpawnEnemy();
        }
    }
    private int MaxLevelEnemies()
    {
        // Level 2 with the default factor of 4 allows 8 enemies.
        return level * levelSpawnCountDificulty;
    }

    private float SpawnBaseDelay()
    {   
        float levelDelayImprovement = level * levelSpawnRateDificulty;
        return spawnRate - levelDelayImprovement;
    }
    private int EnemiesCount()
    {
        // Counts every object tagged Enemy, not only those spawned here.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        return enemies.Length;
    }
    private void SpawnEnemy()
    {   
        Vector3 randomSpawn = spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
    
        GameObject chosenPrefab = enemyWhitePrefab;
        string[] availableTags = AvailableTagsForLevel();
        // The color is drawn uniformly from the level's tags, so at level 3 each color has a
        // one-in-three chance.
        string tagSelected = availableTags[Random.Range(0, availableTags.Length)];
        if (tagSelected == "White")
        {
            chosenPrefab = enemyWhitePrefab;
        }
        else if (tagSelected == "Orange")
        {
            chosenPrefab = enemyOrangePrefab;
        }
        else if (tagSelected == "Purple")
        {
            chosenPrefab = enemyPurplePrefab;
        }
        GameObject newEnemy = Instantiate(chosenPrefab, randomSpawn, Quaternion.identity);
        EnemyMelee enemyScript = newEnemy.GetComponent<EnemyMelee>();
        // These fields are set before the enemy's Start copies moveSpeed, so the reduction takes
        // effect: 3 becomes 3 - 0.1 * 3 = 2.7.
        if (enemyScript != null)
        {
            enemyScript.player = player;
            enemyScript.audioSource = audioSource;
            enemyScript.smoothCamera = smoothCamera;
            // The tag also decides which bubble the enemy leaves when killed.
            enemyScript.generatesBallTag = tagSelected;

            //Decrease the enemy speed
            enemyScript.moveSpeed -= levelEnemySpeedDificulty*enemyScript.moveSpeed;
        }
    }
    
    IEnumerator KillEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy"); 
        foreach (GameObject enemy in enemies)
        {
            // Destroyed objects compare equal to null in Unity, so enemies gone since the array
            // was taken are skipped.
            if (enemy == null) continue; // Already killed by the player
            EnemyMelee enemyScript = enemy.GetComponent<EnemyMelee>();
            if (enemyScript != null)
            {
                enemyScript.Hit(); 
                yield return new WaitForSeconds(0.1f); 
            }
        }
    }
    /// <summary>
    /// Runs after KillEnemies in OnLevelComplete, so the bubbles left by killed enemies are popped
    /// too; colors go white, orange, then purple, 0.1 seconds apart.
    /// </summary>
    IEnumerator ExplodeAllBubbles()
    {
        yield return ExplodeBubblesOfColor("White");
        yield return ExplodeBubblesOfColor("Orange");
        yield return ExplodeBubblesOfColor("Purple");
    }
    IEnumerator ExplodeBubblesOfColor(string bubblesColor)
    {
        // Find all game objects with the given color tag (Bubbles)
        GameObject[] bubbles = GameObject.FindGameObjectsWithTag(bubblesColor); 
        foreach (GameObject bubble in bubbles)
        {
            if (bubble == null) continue; // Already popped by the player
            BubbleController bubbleController = bubble.GetComponent<BubbleController>();
            if (bubbleController != null)
            {
                // BubbleController.Hit releases any hole holding this bubble before destroying it.
                bubbleController.Hit();
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    public IEnumerator HealPlayer()
    {
        PlayerController playerController = player.GetComponent<PlayerController>();
        if (playerController)
        {
            // Heals one step every 0.3 seconds until isFullHealth reports true; a player without a
            // PlayerController is skipped.
            while (!playerController.isFullHealth())
            {
                playerController.Heal();
                yield return new WaitForSeconds(0.3f); 
            }
        }
    }

}

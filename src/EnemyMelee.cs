/*
 * Moves an enemy on the ground plane, chasing the player for followDuration seconds and then
 * drifting in a random direction for wanderDuration seconds, with one timer reset at each switch.
 * Touching the player pushes and damages it at most once per damageCooldown and sends the enemy
 * wandering. When hit, the enemy plays a sound, leaves a bubble chosen by generatesBallTag, spawns
 * particles and destroys itself.
 */
using UnityEngine;
public class EnemyMelee : MonoBehaviour
{
    public SmoothCamera smoothCamera;
    public float moveSpeed = 3f; 
    public float pushForce = 5f; 
    private float currentSpeed;
    public float followDuration = 5f;
    public float wanderDuration = 1f;
    public Transform player; 
    private bool isFollowing = true; 
    private float timer; 
    private Vector3 randomDirection; 
    public float reducedSpeed = 1f;
    public AudioClip enemyHitSound;
    public float damageCooldown = 1f; 
    /// <summary>
    /// Starting at negative infinity lets the very first contact pass the cooldown check.
    /// </summary>
    private float lastHitTime = -Mathf.Infinity;
    // Bubbles
    public GameObject bubblePrefabWhite;
    public GameObject bubblePrefabOrange;
    public GameObject bubblePrefabPurple;
    public AudioSource audioSource; 
    public ParticleSystem killParticles;
    public string generatesBallTag;
    // Spread
    public float separationRadius = 1f; 
    public float separationForce = 5f; 
    void Start()
    {
        // Start runs after Instantiate returns, so changes a spawner makes to moveSpeed right
        // after instantiating are included here.
        currentSpeed = moveSpeed;
        // This setting is global to the two layers, so every object on the Enemy layer passes
        // through walls, not just this one.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Wall"), true);
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (isFollowing)
        {
            FollowPlayer();
            if (timer >= followDuration)
            {
                SwitchToWander();
            }
        }
        else
        {
            WanderRandomly();
            if (timer >= wanderDuration)
            {
                SwitchToFollow();
            }
        }
    }

    void FollowPlayer()
    {
        Vector3 direction = (player.position - transform.position).normalized;
        direction.y = 0;

        Vector3 separationVector = GetSeparationForce();
        separationVector.y = 0;

        // Normalizing means separation only steers the enemy and its speed stays currentSpeed; if
        // the two vectors cancel exactly, the enemy does not move that frame.
        Vector3 combinedDirection = (direction + separationVector).normalized;

        transform.position += combinedDirection * currentSpeed * Time.deltaTime;

        // Looks at the player at its own height so the enemy only turns around the vertical axis.
        transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
    }

    void WanderRandomly()
    {
        transform.position += randomDirection * reducedSpeed * Time.deltaTime;
    }

    void SwitchToWander()
    {
        isFollowing = false;
        timer = 0f;
        randomDirection = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;
    }

    void SwitchToFollow()
    {
        isFollowing = true;
        timer = 0f;
    }
    public void Hit()
    {   
        AudioSource.PlayClipAtPoint(enemyHitSound, transform.position);
        SpawnBubble();
        // Spawn particle effect
        Instantiate(killParticles, transform.position, transform.rotation); 
        
        Destroy(gameObject);
    }
    void SpawnBubble()
    {
        // Without an audio source to pass on, no bubble is spawned, though Hit still destroys the
        // enemy.
        if (audioSource == null)
        {
            Debug.LogError("AudioSource prefab is not assigned.");
            return;
        }
        // Decide which prefab to use based on the tag
        GameObject chosenBubblePrefab = bubblePrefabWhite; // Default to WHITE
        // Any tag other than the three listed keeps the white prefab.
        if (generatesBallTag == "White")
        {
            chosenBubblePrefab = bubblePrefabWhite;
        }
        else if (generatesBallTag == "Orange")
        {
            chosenBubblePrefab = bubblePrefabOrange;
        }
        else if (generatesBallTag == "Purple")
        {
            chosenBubblePrefab = bubblePrefabPurple;
        }

        Vector3 spawnPosition = new Vector3(transform.position.x, 0.5f, transform.position.z);
        GameObject newBubble = Instantiate(chosenBubblePrefab, spawnPosition, Quaternion.identity);
        BubbleController bubbleController = newBubble.GetComponent<BubbleController>();
        if (bubbleController != null)
        {
            bubbleController.audioSource = audioSource;
        }
    }

    Vector3 GetSeparationForce()
    {   
        // Find all enemies nearby
        Collider[] nearbyEnemies = Physics.OverlapSphere(transform.position, separationRadius);

        Vector3 separation = Vector3.zero;

        foreach (Collider enemy in nearbyEnemies)
        {
            // OverlapSphere can return this enemy's own collider and non-enemy colliders, which
            // are filtered out here.
            if (enemy.gameObject != gameObject && enemy.CompareTag("Enemy"))
            {
                Vector3 direction = transform.position - enemy.transform.position;
                // Each neighbour adds a vector of length one over its distance before scaling: one
                // 0.5 away adds 2, one 1 away adds 1.
                separation += direction.normalized / direction.magnitude; //Closer enemies have stronger separation force
            }
        }

        return separation * separationForce;
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player")) 
        {
            AttemptToDamagePlayer(collision.collider);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            // Called from both enter and stay, so an enemy that keeps touching the player deals
            // damage once per cooldown.
            AttemptToDamagePlayer(collision.collider);
        }
    }

    void AttemptToDamagePlayer(Collider playerCollider)
    {
        // Only allow hitting the player every damageCooldown interval
        if (Time.time - lastHitTime < damageCooldown) return;
        

        // The cooldown and the switch to wandering happen even if the collider has no
        // PlayerController.
        lastHitTime = Time.time;
        SwitchToWander();

        PlayerController playerController = playerCollider.GetComponent<PlayerController>();
        if (playerController == null) return;

        // The raw offset, not a unit vector, is passed to Push.
        Vector3 pushDirection = (playerCollider.transform.position - transform.position);
        playerController.Push(pushDirection, pushForce);
        playerController.Hit();
        
        smoothCamera.Shake(-1);
    }
}

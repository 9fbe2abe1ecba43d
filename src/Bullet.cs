using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 15f;      // Speed of the bullet
    public float lifetime = 2f;    // Seconds before a missed bullet is removed
    private Vector3 direction;     // Direction the bullet flies

    void Start()
    {
        // Remove missed bullets so they don't pile up
        Destroy(gameObject, lifetime);
    }

    public void Initialize(Vector3 direction)
    {
        this.direction = direction;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        // Kill enemies and pop bubbles; pass by the player and everything else
        EnemyMelee enemy = other.GetComponent<EnemyMelee>();
        BubbleController bubble = other.GetComponent<BubbleController>();
        if (enemy != null)
        {
            enemy.Hit();
        }
        else if (bubble != null)
        {
            bubble.Hit();
        }
        else
        {
            return;
        }
        Destroy(gameObject);
    }
}

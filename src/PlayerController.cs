using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    private Rigidbody rb;   // biến để giữ tham chiếu đến Rigidbody
    private Vector2 moveInput;   // biến để lưu trữ input di chuyển
    public float MoveSpeed = 5f;   // tốc độ di chuyển của nhân vật
    public float RotationSpeed = 10f; // tốc độ quay của nhân vật
    public GameObject bulletPrefab;   // biến để lưu trữ prefab của đạn
    public Transform bulletSpawnPoint; // biến để lưu trữ vị trí điểm spawn của đạn
    public float shootCooldown = 0.2f; // thời gian cooldown giữa các lần bắn
    public AudioClip playerHitSound; // biến để lưu trữ âm thanh khi nhân vật bị bắn
    private float lastShootTime = Mathf.NegativeInfinity; // Thời gian của lần bắn gần nhất
    private Vector2 aimInput;
    public Health health;
    public Animator animator;

    void Start()
    {
        rb = GetComponent<Rigidbody>();   // tham chiếu Rigidbody trong Start()
        rb.freezeRotation = true; // prevent rigidbody rotating

    }

    void Update()
    {
        UpdateAnimatorSpeed();
        UpdateAnimatorAimAngle();
    }

    void FixedUpdate()
    {
        MovePlayer();
    }

    void MovePlayer()
    {
        // chuyển đổi input di chuyển từ Vector2 thành Vector3 theo 3D space
        Vector3 moveForce = new Vector3(moveInput.x, 0f, moveInput.y).normalized;

        // cập nhật giá trị vận tốc của Rigidbody
        Vector3 velocity = moveForce * MoveSpeed;
        // Keep the current vertical velocity so gravity still applies; only the horizontal part is
        // driven by input.
        velocity.y = rb.linearVelocity.y;
        rb.linearVelocity = velocity;

        // With no input, skip rotation, since LookRotation cannot take a zero direction.
        if (moveForce.magnitude == 0)
        {
            rb.linearVelocity = new Vector3(0f, rb.linearVelocity.y, 0f);
            return;
        }

        Quaternion rotation = Quaternion.LookRotation(moveForce, Vector3.up);
        // Each physics step turns a fixed fraction of the remaining angle, e.g. 10 * 0.02 = 0.2; a
        // product of 1 or more snaps straight to the target.
        rb.rotation = Quaternion.Slerp(rb.rotation, rotation, RotationSpeed * Time.fixedDeltaTime);
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    public void OnShoot(InputAction.CallbackContext context)
    {
        // Only the performed phase fires. Because lastShootTime starts at negative infinity, the
        // first shot always passes the cooldown.
        if (context.performed && Time.time - lastShootTime >= shootCooldown)
        {
            animator.ResetTrigger("Shoot");
            animator.SetTrigger("Shoot");
            Shoot(context);
            lastShootTime = Time.time;
        }
    }

    public bool isFullHealth()
    {
        // The full-health threshold is fixed here at 30, separate from any value held by Health.
        float maxHealth = 30f;
        return health.health >= maxHealth;
    }

    public bool Heal()
    {
        if (isFullHealth()) return false;

        health.Heal(10f);
        return true;
    }

    public bool Hit()
    {
        // Already at zero: no sound, no damage and no second Die call.
        if (health.health <= 0f) return false;

        AudioSource.PlayClipAtPoint(playerHitSound, transform.position);
        health.Damage(10f);

        if (health.health <= 0f) Die();

        return true;
    }

    public void Push(Vector3 pushDirection, float pushForce)
    {
        rb.AddForce(pushDirection.normalized * pushForce, ForceMode.Impulse);
    }

    private void UpdateAnimatorSpeed()
    {
        if (animator == null)
        {
            return;
        }

        float speed = moveInput.magnitude;
        animator.SetFloat("Speed", speed);
    }

    private void UpdateAnimatorAimAngle()
    {
        if (animator == null)
        {
            return;
        }
    }

    private void Die()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("DeathScreen");
        Debug.Log("Player has died!");
    }

    void Shoot(InputAction.CallbackContext context)
    {
        // The direction comes from the shoot action's own value, so that action must give a
        // Vector2.
        Vector2 aimInputLocal = context.ReadValue<Vector2>();
        Vector3 shootDirection = new Vector3(aimInputLocal.x, 0f, aimInputLocal.y).normalized;

        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, Quaternion.identity);
        
        bullet.transform.rotation = Quaternion.LookRotation(shootDirection);

        Bullet bulletScript = bullet.GetComponent<Bullet>();
        if (bulletScript != null)
        {
            bulletScript.Initialize(shootDirection);
        }

        // update Animator parameter for shooting direction
        float angle = Mathf.Atan2(shootDirection.z, shootDirection.x) * Mathf.Rad2Deg;
        float negativeOffset = (angle < 0) ? 360f : 0;

        // Example: aiming along +z gives 90°, then 0.25, inverted 0.75, plus 0.25 is 1.0, which
        // wraps to 0.
        float toAngle = (angle + negativeOffset) / 360f;

        // invert rotation
        float invertedToAngle = 1f - toAngle;

        // adjust for blendspace rotation for direction
        float invertedWithDirectionOffset = invertedToAngle + 0.25f;
        float offsetRotation = (invertedWithDirectionOffset >= 1f) ? invertedWithDirectionOffset - 1 : invertedWithDirectionOffset;

        // adjust for player rotation for direction
        float playerRotation = transform.eulerAngles.y / 360f;
        // Subtract the player's yaw as a fraction of a turn, e.g. 0 - 0.25 becomes 0.75 below,
        // keeping the result in [0, 1).
        float rotation = offsetRotation - playerRotation;
        if (rotation < 0) rotation++;

        animator.SetFloat("AimAngle", rotation);
    }
}

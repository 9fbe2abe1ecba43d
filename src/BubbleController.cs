using UnityEngine;
/// <summary>
/// Bubble that drifts horizontally under physics while its height is set directly to a sine wave
/// around the spawn height.
/// </summary>
public class BubbleController : MonoBehaviour
{
    public float floatAmplitude = 0.3f; 
    public float floatFrequency = 0.8f; 
    public float maxSpeed = 0.6f; 
    public AudioClip[] popSounds; 
    public AudioSource audioSource;

    private Rigidbody _rb; 
    private Vector3 _initialPosition;
    // Start is called before the first frame update
    void Start()
    {
        _rb = GetComponent<Rigidbody>();
        _rb.useGravity = false; 
        _rb.linearDamping = 0.1f;
        _rb.angularDamping = 0f;
        _initialPosition = transform.position; // Guarda la posición inicial
    }

    void FixedUpdate()
    {
        // Oscilación vertical (flotación)
        float newYPosition = Mathf.Sin(Time.time * floatFrequency) * floatAmplitude;
        // Y is overwritten on every physics step, so vertical forces have no lasting effect. With
        // 0.3 and 0.8 the bubble bobs ±0.3 around its start height about every 7.9 s.
        transform.position = new Vector3(transform.position.x, _initialPosition.y + newYPosition, transform.position.z);

        // Limitar la velocidad máxima
        if (_rb.linearVelocity.magnitude > maxSpeed)
        {
            // The clamp keeps the direction and only shortens the speed, so holes can still pull
            // and slow the bubble.
            _rb.linearVelocity = _rb.linearVelocity.normalized * maxSpeed;
        }
    }
    public void Hit()
    {
        PlayRandomPopSound();

        // Find all holes
        GameObject[] holes = GameObject.FindGameObjectsWithTag("Hole");

        // Check if any hole is being filled with this bubble
        foreach (GameObject hole in holes)
        {
            var holeController = hole.GetComponent<HoleController>();
            // The hole's reference is cleared first, so that hole goes back to attracting and
            // stops counting as filled.
            if (holeController != null && holeController.fillingBubble == this.gameObject)
            {
                // Release the bubble
                holeController.ReleaseBubble();
            }
        }

    
        // Destroy the bubble game object
        Destroy(this.gameObject);
    }
  
    void PlayRandomPopSound()
    {
        // Missing clips or a missing source only log a warning, and the pop still goes ahead.
        if (popSounds.Length == 0 || audioSource == null)
        {
            Debug.LogWarning("No capture sounds assigned or AudioSource missing.");
            return;
        }

        // Choose a random sound
        AudioClip randomPopSound = popSounds[UnityEngine.Random.Range(0, popSounds.Length)];
        audioSource.PlayOneShot(randomPopSound);
    }
}

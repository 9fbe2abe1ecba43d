using UnityEngine;

public class SmoothCamera : MonoBehaviour
{
    [Header("Follow Settings")]
    public Transform player;              // The player to follow
    public float followSpeed = 0.5f;      // Speed of camera follow
    public Vector3 followOffset = new Vector3(0f, 12f, -8f); // Fixed offset position
    public float followReduction = 0.5f; // Reduce the player's position by this factor
    
    [Header("Waving Settings")]
    public float waveAmplitude = 0.01f;   // Amplitude of the wave
    public float waveFrequency = 0.5f;    // Frequency of the wave

    [Header("Shake Settings")]
    public float shakeDuration = 0.5f;    // Duration of the shake
    public float shakeMagnitude = 0.2f;   // Magnitude of the shake

    private Vector3 originalPosition;     // Camera position before wave and shake
    private Vector3 targetPosition;      // Target position for smooth follow
    private float waveTimer = 0f;         // Timer for wave effect
    private float currentShakeTime = 0f; // Current remaining shake duration
    private bool isShaking = false;       // Track if the camera is shaking


    void Start()
    {
        // Initial camera position
        originalPosition = transform.localPosition;
    }

    void LateUpdate()
    {
        if (player == null) return;

        // Calculate the target position with offset and wave
        targetPosition = player.position * followReduction + followOffset;

        // Update wave timer
        waveTimer += Time.deltaTime * waveFrequency;

        // Calculate wave offset using sine function
        float waveOffset = Mathf.Sin(waveTimer) * waveAmplitude;

        // Interpolate camera position towards target position
        Vector3 newCameraPosition = Vector3.Lerp(
            originalPosition,
            targetPosition,
            followSpeed * Time.deltaTime
        );
        // Store the position before wave and shake so those offsets never build up in the follow.
        originalPosition = newCameraPosition;

        // Apply wave effect
        newCameraPosition.y += waveOffset;

        // Apply shake effect
        if (isShaking && currentShakeTime > 0f)
        {
            // A new random offset each frame, up to shakeMagnitude away, which is dropped on the
            // next frame.
            newCameraPosition += Random.insideUnitSphere * shakeMagnitude;
            currentShakeTime -= Time.deltaTime;
        }
        else if (isShaking)
        {
            isShaking = false;
            currentShakeTime = 0f;
        }

        // Update camera position
        transform.position = newCameraPosition;
    }

    // Trigger shake effect
    public void Shake(float duration = -1f, float magnitude = -1f)
    {
        // Zero or negative arguments keep the stored values. Positive ones replace them for later
        // calls too.
        if (duration > 0f) shakeDuration = duration;
        if (magnitude > 0f) shakeMagnitude = magnitude;

        currentShakeTime = shakeDuration;
        isShaking = true;
    }
}

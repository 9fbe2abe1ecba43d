/*
 * Acts as a goal that holds one bubble. While empty, it pulls nearby bubbles toward its center
 * each physics step and captures one that is slow enough inside its trigger. fillingBubble is the
 * shared state: it is set on capture and cleared when that bubble leaves the trigger or is popped
 * through ReleaseBubble. The accepted tag, set from outside, colors the feedback ring and decides
 * whether a capture shows the matching color effect or the red one.
 */
using UnityEngine;

public class HoleController : MonoBehaviour
{
    public GameObject whiteEffect;
    public GameObject orangeEffect;
    public GameObject purpleEffect;
    public GameObject redEffect;
    public GameObject feedbackRing;
    public Material redMaterial; 
    public Material whiteMaterial;
    public Material orangeMaterial;
    public Material purpleMaterial;
    public float pullForce = 10f;
    public float pullRadius = 1.5f;

    public float captureSpeedThreshold = 1;
    public float speedReductionFactor = 0.5f;
    private string acceptedBubbleTag;
    
    public AudioClip captureSound;
    public AudioSource audioSource; 
    
    public GameObject fillingBubble = null;

    void Start()
    {
        // Initialize hole state to attracting
        SetStateAttracting();
    }

    public void SetAcceptedBubbleTag(string tag)
    {
        acceptedBubbleTag = tag;        
        Renderer feedbackRenderer = feedbackRing.GetComponent<Renderer>();
        if (tag == "White")
        {
            feedbackRenderer.material = whiteMaterial;
        }
        else if (tag == "Orange")
        {
            feedbackRenderer.material = orangeMaterial;
        }
        else if (tag == "Purple")
        {
            feedbackRenderer.material = purpleMaterial;
        }
        else
        {
            // An unrecognized tag still becomes the accepted tag, but the ring turns red.
            print("Unexpected tag " + tag);
            feedbackRenderer.material = redMaterial;
        }
    }

    void SetStateAttracting()
    {   
        // Disable all particle systems
        whiteEffect.SetActive(false);
        orangeEffect.SetActive(false);
        purpleEffect.SetActive(false);
        redEffect.SetActive(false);
    }

    void SetStateCaptured()
    {
        // Disable all particle systems
        whiteEffect.SetActive(false);
        orangeEffect.SetActive(false);
        purpleEffect.SetActive(false);
        redEffect.SetActive(false);
        // Every effect is turned off first so only one shows: the accepted color for a match, red
        // otherwise.
        if (IsFilledWithCorrectBubble()){
            if (acceptedBubbleTag == "White")
            {
                whiteEffect.SetActive(true); 
            }
            else if (acceptedBubbleTag == "Orange")
            {
                orangeEffect.SetActive(true); 
            }
            else if (acceptedBubbleTag == "Purple")
            {
                purpleEffect.SetActive(true); 
            }
        }
        else{
            redEffect.SetActive(true); 
        }
    }

    void FixedUpdate()
    {
        // A filled hole stops pulling, so other bubbles are no longer drawn in.
        if (IsFilled())
        {
            return;
        }
        Collider[] colliders = Physics.OverlapSphere(transform.position, pullRadius);

        foreach (Collider collider in colliders)
        {
            if (collider.GetComponent<BubbleController>() == null) continue;
            Rigidbody itemRB = collider.attachedRigidbody;

            if (itemRB == null) continue; 

            // Apply magnetic force toward hole center
            Vector3 direction = (transform.position - itemRB.position).normalized;
            // The force is fixed in size, not scaled by distance, and is added every physics step
            // while the bubble is in range.
            itemRB.AddForce(direction * pullForce); 
        }
    }

    void OnTriggerStay(Collider other)
    {       
        // Ignore new bubbles if hole is full
        if (IsFilled())
        {
            return;
        }
        // Check if the other object is a BubbleController
        if (other.GetComponent<BubbleController>() == null) return;

        // Slow bubbles are captured; faster ones have their speed cut on each call. From 3 with
        // factor 0.5, speed goes to 1.5, then 0.75, and the bubble is captured on the next call at
        // threshold 1.
        Rigidbody itemRB = other.attachedRigidbody;
        if (itemRB == null) return;
        
        // Check if the speed is acceptable to capture
        if (itemRB.linearVelocity.magnitude <= captureSpeedThreshold) 
        {
            CaptureBubble(other.gameObject);
        }
        else 
        {
            Debug.Log("Too quick to capture, reduce speed.");
            itemRB.linearVelocity *= speedReductionFactor; 
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Check if the exiting object is the captured bubble
        if (fillingBubble != other.gameObject)
        {
            // Other bubbles leaving the trigger do not affect the hole.
            return;
        }
        // Release the bubble and reset state to attracting
        Debug.Log("Captured bubble exited the hole.");
        ReleaseBubble();
    }
    /// <summary>
    /// Also called by BubbleController.Hit before the bubble is destroyed, so the hole reopens for
    /// capture.
    /// </summary>
    public void ReleaseBubble()
    {   
        fillingBubble = null;
        SetStateAttracting();
    }

    void CaptureBubble(GameObject bubble)
    {
        // Fill the hole and set the state to filled
        fillingBubble = bubble; 

        // fillingBubble is set before SetStateCaptured, which reads it to pick the effect.
        PlayCaptureSound();
        SetStateCaptured();
        // Stop the bubble's movement and lock its position
        bubble.GetComponent<Rigidbody>().linearVelocity = Vector3.zero; 
        
        // Center align the bubble with the hole
        bubble.transform.position = new Vector3(transform.position.x, bubble.transform.position.y, transform.position.z);
    }

    public bool IsFilled()
    {
        return fillingBubble != null; 
    }
    public bool IsFilledWithCorrectBubble()
    {
        if (!IsFilled())
        {
            return false; 
        }
        // Matches the bubble's Unity tag against the accepted tag.
        return fillingBubble.CompareTag(acceptedBubbleTag);
    }
    void PlayCaptureSound()
    {
        if (captureSound == null || audioSource == null)
        {
            Debug.LogWarning("Capture sound or AudioSource is missing.");
            return;
        }

        audioSource.PlayOneShot(captureSound);
    }
    
}

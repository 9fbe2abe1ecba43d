using UnityEngine;

public class FootstepScript : MonoBehaviour
{
    // Start is called before the first frame update
    public AudioSource footsteps;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Footstep()
    {
        // Play restarts the clip from the beginning if it is already playing.
        footsteps.Play();
    }
}

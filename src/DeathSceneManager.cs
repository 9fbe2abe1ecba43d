using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using System.Linq;

public class DeathSceneManager : MonoBehaviour
{
    private bool canReadInput;
    // Start is called before the first frame update
    void Start()
    {
        // All input is ignored for the first half second after the scene loads.
        StartCoroutine(EnableInputAfterDelay(0.5f));
    }

    // Update is called once per frame
    void Update()
    {   
        // && binds tighter than ||. The keyboard needs a fresh press, while a gamepad button that
        // is merely held also counts.
        if (!canReadInput) return;
        // Check if any key/button is pressed
        if (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame || 
            (Gamepad.current != null && Gamepad.current.allControls.Any(control => control.IsPressed())))
        {
            // Load the game scene
            SceneManager.LoadScene("TestScene");
        }
    }
    private IEnumerator EnableInputAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        canReadInput = true;
    }
}

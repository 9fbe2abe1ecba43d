/*
 * Waits half a second after the scene starts, then loads the intro scene on the first key press or
 * on any pressed gamepad control.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections;

public class WinSceneController : MonoBehaviour
{
    private bool canReadInput = false;

    void Start()
    {
        StartCoroutine(EnableInputAfterDelay(0.5f));
    }

    void Update()
    {
        if (!canReadInput) return;

        // Either device may be absent, so each is null-checked before its controls are read.
        bool inputDetected = Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame ||
           Gamepad.current != null && Gamepad.current.allControls.Any(control => control.IsPressed());

        if (inputDetected)
        {
            SceneManager.LoadScene("IntroScreen");
        }
    }

    private IEnumerator EnableInputAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        canReadInput = true;
    }
}

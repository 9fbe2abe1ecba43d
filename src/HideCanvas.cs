using UnityEngine;
using UnityEngine.InputSystem;

public class HideCanvas : MonoBehaviour
{
    public float fadeDuration = 1f;
    private bool hidden;
    // Update is called once per frame
    void Update()
    {
        // The first key fades the panel and removes the texts of the CanvasController beside it
        if (hidden || Keyboard.current == null || !Keyboard.current.anyKey.wasPressedThisFrame) return;
        // Set before the fade starts so later presses never start a second one. This needs a
        // CanvasController on the same object.
        hidden = true;
        StartCoroutine(GetComponent<CanvasController>().FadePanelAndRemoveTexts(fadeDuration));
    }
}

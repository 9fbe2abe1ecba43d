/*
 * Hides the two prompt texts, then fades the black panel's alpha from its current value to zero
 * over the given time; the caller must start it as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CanvasController : MonoBehaviour
{   
    public Image blackPanel;           // Black panel image
    public TextMeshProUGUI awakeText;         // Text object to disable
    public TextMeshProUGUI pressAnyKey;       // Text object to disable

    public IEnumerator FadePanelAndRemoveTexts(float duration)
    {   
        // Disable the texts
        if (awakeText != null)
        {
            awakeText.gameObject.SetActive(false);
        }
        if (pressAnyKey != null)
        {
            pressAnyKey.gameObject.SetActive(false);
        }

        // Early exit if blackPanel is not assigned
        if (blackPanel == null)
        {
            Debug.LogError("Black panel no está asignado.");
            yield break;
        }

        // Only alpha changes; the panel keeps its RGB.
        Color initialColor = blackPanel.color;
        Color finalColor = new Color(initialColor.r, initialColor.g, initialColor.b, 0); 

        float elapsed = 0f;

        // With a duration of zero or less the loop is skipped and the panel goes straight to
        // transparent.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            blackPanel.color = Color.Lerp(initialColor, finalColor, elapsed / duration);

            yield return null;
        }

        // Sets the end color explicitly, which is what makes the panel transparent when the loop
        // never ran.
        blackPanel.color = finalColor;
        yield return true;
    } 
}

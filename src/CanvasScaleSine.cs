/*
 * Pulses the object's uniform scale on a sine wave of period timePeriod.
 */
using UnityEngine;

public class CanvasScaleSine : MonoBehaviour
{
    public float timePeriod = 2f;
    public float height = 30f;
    float timeSinceStart;
    private Vector3 initialScale;
    private void Start()
    {
        initialScale = transform.localScale;
        height = height/2;

        // Three quarters of a period puts the sine at -1, so with height 30 (halved to 15) the
        // scale runs from initialScale.y up to initialScale.y + 30, starting at the low end.
        timeSinceStart = 3*timePeriod/4;
    }

    void Update()
    {
        float uniformScale = initialScale.y + height + (height * Mathf.Sin( ( 2 * Mathf.PI /timePeriod) * timeSinceStart ) );
        timeSinceStart += Time.deltaTime;

        transform.localScale = new Vector3(uniformScale, uniformScale, uniformScale);
    }
}

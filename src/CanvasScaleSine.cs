using UnityEngine;

public class CanvasScaleSine : MonoBehaviour
{
    public float timePeriod = 2f;
    public float height = 30f;
    float timeSinceStart;
    private Vector3 pivot;
    private void Start()
    {
        pivot = transform.localScale;
        height = height/2;

        timeSinceStart = 3*timePeriod/4;
    }

    void Update()
    {
        float zScale = transform.localScale.x;
        zScale = pivot.y + height + (height * Mathf.Sin( ( 2 * Mathf.PI /timePeriod) * timeSinceStart ) );
        timeSinceStart += Time.deltaTime;

        Vector3 scale = new Vector3(zScale, zScale, zScale);

        transform.localScale = scale;
    }
}

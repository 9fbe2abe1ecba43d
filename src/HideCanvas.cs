using UnityEngine;

public class HideCanvas : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
    }
}

using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Switches the post-processing Volume on or off; used to blur the scene behind the game-over box.
/// </summary>
public class Blur : MonoBehaviour
{
    private Volume volume;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        volume = GetComponent<Volume>();
    }

    [ContextMenu("Toggle Blur")]
    public void ToggleBlur()
    {
        if (volume.enabled)
        {
            volume.enabled = false;
        }
        else
        {
            volume.enabled = true;
        }
    }
}

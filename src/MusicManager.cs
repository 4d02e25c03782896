using UnityEngine;

/// <summary>
/// Keeps one music object across scene loads; a later copy destroys itself.
/// </summary>
public class MusicManager : MonoBehaviour
{

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        if (FindObjectsByType(typeof(MusicManager), FindObjectsSortMode.None).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}

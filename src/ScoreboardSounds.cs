using UnityEngine;

/// <summary>
/// Plays the planet's shrink and grow sounds for GameManager's planet size change.
/// </summary>
public class ScoreboardSounds : MonoBehaviour
{
    [SerializeField] private AudioClip decreaseSound;
    [SerializeField] private AudioClip increaseSound;
    private AudioSource audioSource;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void PlayDecreaseSound()
    {
        audioSource.clip = decreaseSound;
        audioSource.Play();
    }
    public void PlayIncreaseSound()
    {
        audioSource.clip = increaseSound;
        audioSource.Play();
    }
}

/*
 * Detects when a pin has fallen, reports it once to FrameManager and plays its sound. It also puts
 * the pin back upright on request. FrameManager sets frameCounting while a throw is being scored,
 * and ResetPin clears both that flag and fallen.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    [SerializeField] private Vector3 startingPos;
    [SerializeField] private Ball ball;
    public bool fallen = false;
    private FrameManager fm;
    private Rigidbody rb;
    public bool frameCounting;
    private AudioSource audioSource;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        fm = FindFirstObjectByType<FrameManager>();
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // A pin counts as fallen once its local height leaves the band from 0.7 to 0.8, whether it
        // drops or is lifted.
        if (transform.localPosition.y < 0.7f || transform.localPosition.y > 0.8f)
        {
            // fallen makes each pin report only once per rack.
            if (!fallen && !frameCounting)
            {
                fallen = true;
                Debug.Log(gameObject.name + " has fallen.");
                fm.UpdateThrowScore(false, false);
                audioSource.Play();
            }
        }
    }
    public void HideFallenPin()
    {
        // Only fallen pins are hidden, so standing pins stay for the next throw.
        if (fallen)
        {
            gameObject.SetActive(false);
        }
    }
    public void ResetPin()
    {
        audioSource.Stop();
        // The body is kinematic while it is moved and turned upright, and is then handed back to
        // physics.
        rb.isKinematic = true;
        fallen = false;
        transform.localPosition = startingPos;
        transform.eulerAngles = new Vector3(-90, 0 ,0);
        rb.isKinematic = false;
        frameCounting = false;
    }
}

/*
 * Controls the bowling ball. While the game mode is "Game" and no throw is in flight, the ball
 * follows a holder object, and holding Space launches it forward once. It reports the end of a
 * throw to FrameManager when it rests in a gutter or leaves the bounds, at most once per throw
 * through throwEnding, and it stops reporting once FrameManager sets frameCounting. ResetBall
 * readies it for the next throw.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Impulse strength applied along the ball's forward direction when it is released.
    /// </summary>
    [SerializeField] private float throwSpeed = 10;
    [SerializeField] private GameObject ballPosition;
    private Rigidbody rb;
    public bool thrown;
    private FrameManager fm;
    /// <summary>
    /// Set at the first gutter or out-of-bounds report, so later contacts in the same throw do not
    /// restart FrameManager's wait.
    /// </summary>
    private bool throwEnding;
    public bool inOutOfBounds;
    private GameManager gm;
    public bool frameCounting;
    private AudioSource audioSource;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        fm = FindFirstObjectByType<FrameManager>();
        gm = FindFirstObjectByType<GameManager>();
        audioSource = GetComponent<AudioSource>();
        transform.position = ballPosition.transform.position;
    }
    private void FixedUpdate()
    {
        // Input is read only in the "Game" mode, so Space does nothing during the dialogue and
        // scoring phases.
        if (gm.playing == "Game")
        {
            if (Input.GetKey(KeyCode.Space) && !thrown)
            {
                // Clears only the Y-freeze bit set by ResetBall and leaves any other constraints
                // in place.
                rb.constraints &= ~RigidbodyConstraints.FreezePositionY;
                rb.AddForce(transform.forward * throwSpeed, ForceMode.Impulse);
                thrown = true;
                audioSource.Play();
            }
            else if (!Input.GetKey(KeyCode.Space) && !thrown)
            {
                // Until it is thrown, the ball is put back at the holder on every physics step.
                transform.position = ballPosition.transform.position;
            }
        }
    }
    /// <summary>
    /// Puts the ball back for a new throw, at rest, so the next throw's impulse starts from zero.
    /// </summary>
    public void ResetBall()
    {
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        // Replaces all constraints with the Y freeze alone, so the ball cannot rise or drop before
        // the next throw.
        rb.constraints = RigidbodyConstraints.FreezePositionY;
        transform.position = ballPosition.transform.position;
        transform.eulerAngles = Vector3.zero;
        thrown = false;
        throwEnding = false;
        inOutOfBounds = false;
        frameCounting = false;
    }
    private void OnCollisionStay(Collision collision)
    {
        // throwEnding limits this to one report per throw, and frameCounting blocks it while the
        // throw is being scored.
        if (collision.gameObject.tag == "Gutter" && !throwEnding && !frameCounting)
        {
            throwEnding = true;
            fm.UpdateThrowScore(true, false);
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Out Of Bounds")
        {
            inOutOfBounds = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Out Of Bounds")
        {
            inOutOfBounds = false;
        }
    }
    private void Update()
    {
        // Requires thrown, so standing in the out-of-bounds area before a throw reports nothing.
        if (inOutOfBounds && thrown && !throwEnding && !frameCounting)
        {
            throwEnding = true;
            fm.UpdateThrowScore(false, true);
        }
    }
}

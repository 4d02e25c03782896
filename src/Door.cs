/*
 * Holds a flag that FrameManager waits on to tell when a door animation has started and when it
 * has finished.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public bool animationPlaying;
}

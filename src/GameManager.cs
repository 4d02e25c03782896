/*
 * Holds the game state the other scripts share: the planet size, the mode string that gates ball
 * input, and the win flag. It starts the intro dialogue on load, plays the planet resize animation
 * when FrameManager changes the size, and hands the win or lose dialogue to Wizard after a
 * one-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Starts at 100. A positive decrease shrinks it and a negative one grows it.
    /// </summary>
    public float planetSize = 100;
    [SerializeField] private GameObject planet;
    [SerializeField] private Wizard wizard;
    [SerializeField] private DialogueState introState;
    [SerializeField] private DialogueState playerWinState;
    [SerializeField] private DialogueState playerLoseState;
    /// <summary>
    /// FrameManager waits for this to go false before it ends a frame.
    /// </summary>
    public bool planetAnimationPlaying;
    /// <summary>
    /// Mode string. The ball throws only while it is "Game".
    /// </summary>
    public string playing = "N/A";
    public bool win;
    private ScoreboardSounds scoreboardSounds;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        scoreboardSounds = FindFirstObjectByType<ScoreboardSounds>();
        StartCoroutine(StartDialogue(introState));
    }
    public void DecreasePlanetSize(float decrease)
    {
        // The change is applied at once, so planetSize already holds the new value while the
        // animation runs.
        planetSize -= decrease;
        StartCoroutine(PlanetChangeAnimation(decrease));
    }
    private IEnumerator PlanetChangeAnimation(float change)
    {
        planetAnimationPlaying = true;
        planet.SetActive(true);
        // planetSize + change is the size before the change. For example, 100 minus 6 leaves 94,
        // so the planet shows at scale 1.0 first and 0.94 after the pause.
        planet.transform.localScale = new Vector2((planetSize + change) / 100, (planetSize + change) / 100);
        // A positive change plays the decrease sound at once. A zero or negative change plays the
        // increase sound after the pause.
        if (change > 0)
        {
            scoreboardSounds.PlayDecreaseSound();
        }
        yield return new WaitForSecondsRealtime(1.5f);
        if (change <= 0)
        {
            scoreboardSounds.PlayIncreaseSound();
        }
        if (planetSize <= 0)
        {
            planet.SetActive(false);
        }
        else
        {
            planet.transform.localScale = new Vector2(planetSize / 100, planetSize / 100);
        }
        yield return new WaitForSecondsRealtime(2f);
        planet.SetActive(false);
        // Cleared last, so the wait in EndOfFrame covers both pauses.
        planetAnimationPlaying = false;
    }
    public void GameOver()
    {
        playing = "Wizard";
        win = false;
        StartCoroutine(StartDialogue(playerLoseState));
    }
    public void Win()
    {
        playing = "Wizard";
        win = true;
        StartCoroutine(StartDialogue(playerWinState));
    }
    private IEnumerator StartDialogue(DialogueState state)
    {
        yield return new WaitForSeconds(1);
        wizard.PlayDialogue(state);
    }
}

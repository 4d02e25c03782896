/*
 * Shows the wizard's dialogue and carries out what each dialogue chain ends with. PlayDialogue
 * fills the box and starts WaitForDialogueContinue, which animates the face and talking sounds and
 * waits for a full press of E. It then shows the next DialogueState or, at the end of the chain,
 * acts on the command. "Intro Over" starts play through FrameManager.NewFrame. "Game Over" hides
 * the player and ball, blurs the view and fills the game-over scoreboard from FrameManager's
 * scores. GameManager starts it for the intro, the win and the loss.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Wizard : MonoBehaviour
{
    [SerializeField] private GameObject dialogueBox;
    [SerializeField] private TextMeshProUGUI dialogueName;
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private Sprite defaultFace;
    [SerializeField] private Sprite talkingFace;
    [SerializeField] private Image face;
    /// <summary>
    /// PlayTalkingAudio picks only indices 0 to 3, so at least four clips are needed.
    /// </summary>
    [SerializeField] private AudioClip[] talkingClips;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject ball;
    [SerializeField] private GameObject gameOverBox;
    [SerializeField] private TextMeshProUGUI gameOverTitle;
    [SerializeField] private TextMeshProUGUI gameOverScore;
    [SerializeField] private TextMeshProUGUI[] gameOverFrameScores;
    [SerializeField] private GameObject planetSizePanel;
    private GameManager gm;
    private FrameManager fm;
    private AudioSource audioSource;
    private Blur blur;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        gm = FindFirstObjectByType<GameManager>();
        fm = FindFirstObjectByType<FrameManager>();
        audioSource = GetComponent<AudioSource>();
        blur = FindFirstObjectByType<Blur>();
    }

    public void PlayDialogue(DialogueState state)
    {
        dialogueBox.SetActive(true);
        dialogueName.text = state.characterName;
        dialogueText.text = state.dialogue;
        // Each state in a chain calls back here, so the box stays up until the last state of the
        // chain is handled.
        StartCoroutine(WaitForDialogueContinue(state));
    }
    private IEnumerator WaitForDialogueContinue(DialogueState currentState)
    {
        planetSizePanel.SetActive(false);
        // Only a state with the "Talking Start" command waits one second before talking.
        if (currentState.command == "Talking Start")
        {
            yield return new WaitForSeconds(1);
        }
        face.sprite = talkingFace;
        audioSource.enabled = true;
        IEnumerator talkingAudioCoroutine = PlayTalkingAudio();
        StartCoroutine(talkingAudioCoroutine);
        // Waiting for the press and then the release means one key press advances only one state.
        yield return new WaitUntil(() => Input.GetKeyDown(KeyCode.E));
        yield return new WaitUntil(() => Input.GetKeyUp(KeyCode.E));
        // A null nextState ends the chain, and the end command decides what happens next.
        if (currentState.nextState == null)
        {
            face.sprite = defaultFace;
            yield return new WaitForSeconds(1);
            if (currentState.command == "Intro Over")
            {
                dialogueBox.SetActive(false);
                // Stops the talking clips and disables the source, so no voice carries into play.
                StopCoroutine(talkingAudioCoroutine);
                audioSource.enabled = false;
                gm.playing = "Game";
                planetSizePanel.SetActive(true);
                // Sets the mode to "Game" and starts frame 1 here, so bowling begins only after
                // the intro ends.
                fm.NewFrame();
            }
            else if (currentState.command == "Game Over")
            {
                dialogueBox.SetActive(false);
                StopCoroutine(talkingAudioCoroutine);
                audioSource.enabled = false;
                // Hiding the player and ball and setting "Game Over" stops any further throws.
                player.SetActive(false);
                ball.SetActive(false);
                gm.playing = "Game Over";
                blur.ToggleBlur();
                // Unlocks the cursor so the pointer can be used on the game-over box.
                Cursor.lockState = CursorLockMode.None;
                gameOverBox.SetActive(true);
                if (gm.win)
                {
                    // TextMeshPro rich-text color tags color the title.
                    gameOverTitle.text = "<color=#36A12F>You saved the planet!</color>";
                }
                else
                {
                    gameOverTitle.text = "<color=#FF0000>Your planet was destroyed!</color>";
                }
                gameOverScore.text = "Your Score: " + fm.currentTotal.ToString();
                // The lists have one entry per frame played, so only the frames reached get text,
                // and the boxes for later frames are not written.
                List<int> firstScores = fm.GetFirstScores();
                List<int> secondScores = fm.GetSecondScores();
                int thirdScore = fm.GetThirdScore();
                string finalScore = "";
                string secondFinalScore = "";
                string thirdFinalScore = "";
                for (int i = 0; i < firstScores.Count; i++)
                {
                    // By default both throws are shown on two lines, for example 3 above 4. The
                    // checks below overwrite this for a strike in frames 1 to 9 or for a spare.
                    gameOverFrameScores[i].text = firstScores[i].ToString() + "\n" + secondScores[i].ToString();
                    if (firstScores[i] == 10 && i != 9)
                    {
                        gameOverFrameScores[i].text = "X";
                    }
                    // A spare shows the first throw over a slash, for example 6 and 4 show as 6
                    // over /.
                    if (firstScores[i] != 10 && firstScores[i] + secondScores[i] == 10)
                    {
                        gameOverFrameScores[i].text = firstScores[i].ToString() + "\n /";
                    }
                    // Frame 10 with a third throw gets three lines, each an X, a slash or a count.
                    // Without a third throw it keeps the two-line form set above.
                    if (i == 9 && thirdScore != 999)
                    {
                        if (firstScores[i] == 10)
                        {
                            finalScore = "X";
                        }
                        else
                        {
                            finalScore = firstScores[i].ToString();
                        }
                        if (secondScores[i] == 10)
                        {
                            secondFinalScore = "X";
                        }
                        else if (firstScores[i] != 10 && firstScores[i] + secondScores[i] == 10)
                        {
                            secondFinalScore = "/";
                        }
                        else
                        {
                            secondFinalScore = secondScores[i].ToString();
                        }
                        // A third throw of 10 pins is an X. A slash needs the second and third
                        // throws to make 10, with no spare and no strike on the second throw. For
                        // example, X, 3, 7 shows as X, 3, /.
                        if (thirdScore == 10)
                        {
                            thirdFinalScore = "X";
                        }
                        else if (secondScores[i] + thirdScore == 10 && firstScores[i] + secondScores[i] != 10 && secondScores[i] != 10)
                        {
                            thirdFinalScore = "/";
                        }
                        else
                        {
                            thirdFinalScore = thirdScore.ToString();
                        }
                        gameOverFrameScores[i].text = finalScore + "\n" + secondFinalScore + "\n" + thirdFinalScore;
                    }
                }
            }
        }
        else
        {
            // Stops this state's talking clips before the next state starts its own.
            StopCoroutine(talkingAudioCoroutine);
            PlayDialogue(currentState.nextState);
        }
    }
    private IEnumerator PlayTalkingAudio()
    {
        // Random.Range(5, 10) with ints returns 5 to 9 and is drawn again at every loop check, so
        // the number of clips varies.
        for (int i = 0; i < Random.Range(5, 10); i++)
        {
            AudioClip clip = talkingClips[Random.Range(0, 4)];
            // Each clip starts only after the previous one has stopped.
            yield return new WaitUntil(() => audioSource.isPlaying == false);
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}

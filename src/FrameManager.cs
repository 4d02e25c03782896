/*
 * Keeps the ten-frame bowling score and runs the flow between throws. Pins and the ball report
 * events through UpdateThrowScore, which counts fallen pins and restarts a short wait. When the
 * wait ends, AddThrowToFrame records the throw, adds strike and spare bonuses to earlier frames,
 * updates the scoreboard texts, and then either calls NewThrow, which plays the door sequence, or
 * starts EndOfFrame. EndOfFrame turns the frame's result into a planet size change on GameManager
 * and then ends the game or calls NewFrame. NewFrame must run first, since every other step
 * indexes frames by currentFrame.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FrameManager : MonoBehaviour
{
    [SerializeField] private GameObject[] pins;
    [SerializeField] private List<Frame> frames;
    [SerializeField] private GameObject ball;
    [SerializeField] private TextMeshProUGUI[] firstScores;
    [SerializeField] private TextMeshProUGUI[] secondScores;
    [SerializeField] private TextMeshProUGUI thirdScore;
    [SerializeField] private TextMeshProUGUI[] frameTotals;
    [SerializeField] private TextMeshProUGUI overallTotalText;
    [SerializeField] private GameObject door;
    [SerializeField] private TextMeshProUGUI planetSizeText;
    [SerializeField] private GameObject planetSizePanel;
    /// <summary>
    /// Index of the frame being played. It is -1 until the first NewFrame makes it 0 and adds the
    /// first Frame to frames.
    /// </summary>
    private int currentFrame = -1;
    /// <summary>
    /// Pins counted as fallen in the current throw. NewThrow clears it.
    /// </summary>
    private int throwScore = 0;
    /// <summary>
    /// Seconds of real time that WaitForEndOfThrow waits after the latest pin, gutter or
    /// out-of-bounds report before the throw is scored.
    /// </summary>
    private float throwTimer = 2;
    /// <summary>
    /// Handle to the pending wait, so that a newer report can cancel it and start it again.
    /// </summary>
    private IEnumerator waitForThrowEndCoroutine;
    /// <summary>
    /// Running game score including bonuses. It is shown in overallTotalText and on the game-over
    /// screen.
    /// </summary>
    public int currentTotal;
    private GameManager gm;
    /// <summary>
    /// Set once the tenth frame gets a third throw. Until then GetThirdScore returns 999.
    /// </summary>
    private bool thirdThrowUsed = false;
    /// <summary>
    /// Planet size loss for an open frame, indexed by the pins knocked down over both throws (0 to
    /// 9). For example, 3 and 4 pins read effects[7], which is 6.
    /// </summary>
    private int[] effects = new int[] {25, 18, 16, 14, 12, 10, 8, 6, 4, 2};
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        gm = FindFirstObjectByType<GameManager>();
    }
    [ContextMenu("New Frame")]
    public void NewFrame()
    {
        currentFrame++;
        // Each call adds exactly one Frame, so the list index stays equal to currentFrame.
        frames.Add(new Frame(currentFrame + 1));
        ResetPins();
        ball.GetComponent<Ball>().ResetBall();
        // NewThrow(true) moves the new frame to throw 1 and skips the door sequence, because the
        // pins were just reset above.
        NewThrow(true);
    }
    public void AddThrowToFrame(int score)
    {
        // Stays false unless this frame needs another throw. False leads to EndOfFrame.
        bool anotherThrow = false;
        // Marking the pins and the ball as counting stops their late fall, gutter or out-of-bounds
        // reports until ResetPin and ResetBall clear the flag.
        foreach (GameObject pin in pins)
        {
            pin.GetComponent<Pin>().frameCounting = true;
        }
        ball.GetComponent<Ball>().frameCounting = true;
        // The pins from this throw go into the running total first, and the bonuses for earlier
        // frames are added on top below.
        currentTotal += score;
        if (frames[currentFrame].currentThrow == 1)
        {
            frames[currentFrame].firstThrow = score;
            // If the previous frame was a spare, this first throw is its bonus and is counted once
            // more, both in that frame's total and in the running total.
            if (currentFrame != 0 && frames[currentFrame - 1].spare)
            {
                frames[currentFrame - 1].totalOnFrame += score;
                frameTotals[currentFrame - 1].text = frames[currentFrame - 1].totalOnFrame.ToString();
                currentTotal += score;
                overallTotalText.text = currentTotal.ToString();
            }
            // After two strikes in a row, this throw is the earlier one's second bonus throw; the
            // later strike's running total rises with it.
            if (currentFrame > 1 && frames[currentFrame - 1].strike && frames[currentFrame - 2].strike)
            {
                frames[currentFrame - 2].totalOnFrame += score;
                frameTotals[currentFrame - 2].text = frames[currentFrame - 2].totalOnFrame.ToString();
                frames[currentFrame - 1].totalOnFrame += score;
                frameTotals[currentFrame - 1].text = frames[currentFrame - 1].totalOnFrame.ToString();
                currentTotal += score;
                overallTotalText.text = currentTotal.ToString();
            }
            if (score == 10) // strike
            {
                frames[currentFrame].strike = true;
                firstScores[currentFrame].text = "X";
                // Back-to-back strikes: this strike's 10 is credited to the earlier frame here.
                if (currentFrame != 0 && frames[currentFrame - 1].strike)
                {
                    frames[currentFrame - 1].totalOnFrame += 10;
                    frameTotals[currentFrame - 1].text = frames[currentFrame - 1].totalOnFrame.ToString();
                    currentTotal += 10;
                    overallTotalText.text = currentTotal.ToString();
                }
                // In frame 10 a strike earns another throw in the same frame. In frames 1 to 9 the
                // frame ends at once.
                if (currentFrame + 1 == 10)
                {
                    NewThrow(false);
                    anotherThrow = true;
                }
            }
            else
            {
                // Not a strike, so the frame continues with a second throw.
                firstScores[currentFrame].text = score.ToString();
                NewThrow(false);
                anotherThrow = true;
            }
        }
        else if (frames[currentFrame].currentThrow == 2)
        {
            frames[currentFrame].secondThrow = score;
            secondScores[currentFrame].text = score.ToString();
            // After a strike, both throws of this frame go to the earlier frame as bonus; a frame-10
            // strike was credited when it was thrown, so only this throw is added.
            if (currentFrame != 0 && frames[currentFrame - 1].strike)
            {
                // Worked example: frame 1 is a strike and this frame throws 3, then 4. At this
                // second throw the bonus is 3 + 4 = 7, so frame 1 shows 17 and the running total
                // goes from 13 to 13 + 4 + 7 = 24.
                int bonus = frames[currentFrame].strike ? score : frames[currentFrame].firstThrow + score;
                frames[currentFrame - 1].totalOnFrame += bonus;
                frameTotals[currentFrame - 1].text = frames[currentFrame - 1].totalOnFrame.ToString();
                currentTotal += bonus;
                overallTotalText.text = currentTotal.ToString();
            }
            if (!frames[currentFrame].strike && frames[currentFrame].firstThrow + frames[currentFrame].secondThrow == 10) // spare
            {
                frames[currentFrame].spare = true;
                secondScores[currentFrame].text = "/";
            }
            // In frame 10, a strike or a spare by the second throw allows a third throw.
            if ((frames[currentFrame].strike || frames[currentFrame].spare) && currentFrame + 1 == 10)
            {
                NewThrow(false);
                anotherThrow = true;
            }
        }
        else if (frames[currentFrame].currentThrow == 3)
        {
            // The third throw is reached only in frame 10. It sets only the mark shown and adds no
            // bonus anywhere else.
            frames[currentFrame].thirdThrow = score;
            if (score == 10)
            {
                frames[currentFrame].strike = true;
                thirdScore.text = "X";
            }
            else if (frames[currentFrame].secondThrow + frames[currentFrame].thirdThrow == 10 && !frames[currentFrame].spare
                && frames[currentFrame].secondThrow != 10) // spare
            {
                // Reached when the second and third throws add up to 10, the frame is not already
                // a spare, and the second throw was not a strike.
                frames[currentFrame].spare = true;
                thirdScore.text = "/";
            }
            else
            {
                thirdScore.text = score.ToString();
            }
        }
        // The frame's total is the running total at this point, so the scoreboard shows cumulative
        // scores. The totals of earlier frames were raised above for their bonuses.
        frames[currentFrame].totalOnFrame = currentTotal;
        frameTotals[currentFrame].text = frames[currentFrame].totalOnFrame.ToString();
        overallTotalText.text = currentTotal.ToString();
        // With no further throw, the frame is over.
        if (!anotherThrow && currentFrame < 10)
        {
            StartCoroutine(EndOfFrame());
        }
    }
    /// <summary>
    /// Pins call this with both flags false, which adds one fallen pin. The ball calls it for a
    /// gutter or out-of-bounds throw, which adds nothing. Every call restarts the wait, so the
    /// throw is scored throwTimer seconds after the last report.
    /// </summary>
    public void UpdateThrowScore(bool gutterball, bool outOfBounds)
    {
        if (!gutterball && !outOfBounds)
        {
            throwScore += 1;
        }
        // Stopping the earlier wait means only one AddThrowToFrame runs per throw, however many
        // pins fall.
        if (waitForThrowEndCoroutine != null)
        {
            StopCoroutine(waitForThrowEndCoroutine);
        }
        waitForThrowEndCoroutine = WaitForEndOfThrow();
        StartCoroutine(waitForThrowEndCoroutine);
    }
    /// <summary>
    /// Advances the frame's throw counter, clears throwScore and starts the door sequence for every
    /// throw except the first of a new frame. The two flags tell PlayDoorAnimationThrow whether
    /// this is the third throw and whether the tenth frame opened with a strike.
    /// </summary>
    void NewThrow(bool newFrame)
    {
        frames[currentFrame].currentThrow++;
        throwScore = 0;
        if (frames[currentFrame].currentThrow == 3)
        {
            thirdThrowUsed = true;
            if (frames[currentFrame].strike)
            {
                StartCoroutine(PlayDoorAnimationThrow(true, true));
            }
            else
            {
                StartCoroutine(PlayDoorAnimationThrow(true, false));
            }
        }
        else if (frames[currentFrame].currentThrow == 2 && currentFrame + 1 == 10 && frames[currentFrame].strike)
        {
            StartCoroutine(PlayDoorAnimationThrow(false, true));
        }
        else
        {
            if (!newFrame)
            {
                StartCoroutine(PlayDoorAnimationThrow(false, false));
            }
        }
    }
    private IEnumerator WaitForEndOfThrow()
    {
        // Real-time seconds are used, so Time.timeScale does not stretch this wait.
        yield return new WaitForSecondsRealtime(throwTimer);
        AddThrowToFrame(throwScore);
    }
    void ResetPins()
    {
        foreach (GameObject pin in pins)
        {
            // Pins hidden by HideFallenPin are turned back on before ResetPin stands them at their
            // start positions.
            pin.SetActive(true);
            pin.GetComponent<Pin>().ResetPin();
        }
    }
    [System.Serializable]
    private class Frame
    {
        public int frameID;
        public int firstThrow;
        public int secondThrow;
        public int thirdThrow;
        public bool spare;
        public bool strike;
        public int currentThrow;
        public int totalOnFrame;
        public Frame(int id)
        {
            frameID = id;
            firstThrow = 0;
            secondThrow = 0;
            thirdThrow = 0;
            spare = false;
            strike = false;
            currentThrow = 0;
            totalOnFrame = 0;
        }
    }
    private IEnumerator EndOfFrame()
    {
        // Setting "Score" makes the ball ignore input while the planet result plays out.
        gm.playing = "Score";
        planetSizePanel.SetActive(false);
        yield return new WaitForSeconds(1f);
        // A strike grows the planet by 10 through a negative decrease, capped at 100. For example,
        // size 95 gives DecreasePlanetSize(-5) and ends at 100. At 100 or more no call is made.
        if (frames[currentFrame].strike)
        {
            if (gm.planetSize < 100)
            {
                if ((gm.planetSize + 10) > 100)
                {
                    gm.DecreasePlanetSize(-(100 - gm.planetSize));
                }
                else
                {
                    gm.DecreasePlanetSize(-10);
                }
            }
        }
        else if (frames[currentFrame].spare)
        {
            // A spare leaves the size unchanged but still plays the planet animation.
            gm.DecreasePlanetSize(0);
        }
        else
        {
            // An open frame's two throws add up to 0 to 9, which is the index into effects.
            gm.DecreasePlanetSize(effects[frames[currentFrame].firstThrow + frames[currentFrame].secondThrow]);
        }
        // Waits until GameManager clears planetAnimationPlaying. If DecreasePlanetSize was not
        // called (a strike at full size), this passes at once.
        yield return new WaitUntil(() => gm.planetAnimationPlaying == false);
        yield return new WaitForSeconds(2f);
        // A size at or below 0 loses. Surviving the tenth frame (index 9) wins. Otherwise play
        // goes on with a new frame.
        if (gm.planetSize <= 0)
        {
            gm.GameOver();
        }
        else if (currentFrame == 9 && gm.planetSize > 0)
        {
            gm.Win();
        }
        else
        {
            gm.playing = "Game";
            planetSizePanel.SetActive(true);
            planetSizeText.text = gm.planetSize.ToString();
            NewFrame();    
        }
    }
    /// <summary>
    /// Closes the door, sets up the pins while it is shut, resets the ball and opens the door
    /// again. The whole rack is rebuilt for a spare's third throw, a second throw after a
    /// tenth-frame strike, and a third throw after two tenth-frame strikes. In every other case
    /// fallen pins are hidden and standing pins are put back upright.
    /// </summary>
    private IEnumerator PlayDoorAnimationThrow(bool thirdThrow, bool strikeOnLastFrame)
    {
        door.GetComponent<Animator>().enabled = true;
        door.GetComponent<Animator>().Play("Door Animation Close");
        door.GetComponent<AudioSource>().Play();
        // Door.animationPlaying must turn true and then false, so these two waits cover the start
        // and then the end of the close animation.
        yield return new WaitUntil(() => door.GetComponent<Door>().animationPlaying == true);
        yield return new WaitUntil(() => door.GetComponent<Door>().animationPlaying == false);
        door.GetComponent<AudioSource>().Stop();
        if ((thirdThrow && !strikeOnLastFrame) || (!thirdThrow && strikeOnLastFrame)
            || (thirdThrow && frames[9].secondThrow == 10))
        {
            ResetPins();
        }
        else
        {
            foreach (GameObject pin in pins)
            {
                pin.GetComponent<Pin>().HideFallenPin();
                if (!pin.GetComponent<Pin>().fallen)
                {
                    pin.GetComponent<Pin>().ResetPin();
                }
            }
        }
        ball.GetComponent<Ball>().ResetBall();
        door.GetComponent<Animator>().Play("Door Animation Open");
        door.GetComponent<AudioSource>().Play();
        yield return new WaitUntil(() => door.GetComponent<Door>().animationPlaying == true);
        yield return new WaitUntil(() => door.GetComponent<Door>().animationPlaying == false);
        door.GetComponent<AudioSource>().Stop();
        // The Animator stays disabled between throws and is enabled again at the start of the next
        // sequence.
        door.GetComponent<Animator>().enabled = false;
    }
    /// <summary>
    /// Both lists hold one entry per frame played, in order, for the game-over scoreboard.
    /// </summary>
    public List<int> GetFirstScores()
    {
        List<int> firstScores = new List<int>();
        for (int i = 0; i < frames.Count; i++)
        {
            firstScores.Add(frames[i].firstThrow);
        }
        return firstScores;
    }
    public List<int> GetSecondScores()
    {
        List<int> secondScores = new List<int>();
        for (int i = 0; i < frames.Count; i++)
        {
            secondScores.Add(frames[i].secondThrow);
        }
        return secondScores;
    }
    /// <summary>
    /// Returns the tenth frame's third throw, or 999 when no third throw was taken. Wizard checks
    /// for 999 as that marker.
    /// </summary>
    public int GetThirdScore()
    {
        if (thirdThrowUsed)
        {
            return frames[9].thirdThrow;
        }
        return 999;
    }
}

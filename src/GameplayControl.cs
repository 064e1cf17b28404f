/*
 * Runs a timed drag-to-match round as a singleton that persists across scene loads. Each frame it
 * counts the timer down and lets the player press on a matchable and drag through neighboring ones
 * with the same type code. On release it applies that type's effect and score. Score tables are
 * built once in Start and looked up by chain position, and positions past the table's end reuse
 * its last entry. Spawned matchables share one parent, which RemovePhysicsOnCurrMatchables freezes
 * and moves into prevMatchableParent until ClearAllMatchables destroys it. Camera height is shared
 * by a smoothed move, the slider and an idle reset to a default derived from DataManager's total
 * height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameplayControl : MonoBehaviour
{
    /// <summary>
    /// Shared instance set in Awake; any later copy destroys itself, so this always points at the
    /// first one.
    /// </summary>
    public static GameplayControl gpControl = null;

    /// <summary>
    /// While one of these is true, the first release of a chain of that type runs that type's story
    /// block and clears the flag; for type 99 the first press on one does this instead.
    /// </summary>
    public bool firstType01;
    public bool firstType11;
    public bool firstType12;
    public bool firstType13;
    public bool firstType99;

    /// <summary>
    /// Fewest members a chain needs on release to take effect; shorter chains are only cleared by
    /// EndDragging.
    /// </summary>
    public int minMatchNumber = 2;
    /// <summary>
    /// Compared with localScale.x: the shrinking types only shrink a member whose x scale is above
    /// this, and type 12 also only scores such members.
    /// </summary>
    public float minMatchSize = 0.5f;

    public GameObject matchableParentPrefab;
    /// <summary>
    /// Created on demand by the Generate methods at world origin; every spawned matchable is
    /// parented here.
    /// </summary>
    public GameObject currMatchableParent;
    public List<GameObject> prevMatchableParent;

    /// <summary>
    /// Added to DataManager.totalHeight and then clamped to the slider range to give the camera's
    /// default Y.
    /// </summary>
    public float defaultCameraOffsetY = 5f;
    /// <summary>
    /// Seconds the camera may sit away from its default Y, while idle during the countdown, before
    /// Update moves it back.
    /// </summary>
    public float cameraResetTimeLimit = 2f;

    /// <summary>
    /// X spawn limits in world units; the Y offsets are measured from the top edge of the camera
    /// view at the moment of spawning.
    /// </summary>
    public float spawnLeftBorder = -8f;
    public float spawnRightBorder = 8f;
    public float spawnBottomOffset = 5f;
    public float spawnTopOffset = 15f;
    /// <summary>
    /// Bounds of the random uniform scale given to each spawned matchable.
    /// </summary>
    public float spawnMinScale = 0.9f;
    public float spawnMaxScale = 1.1f;

    public bool isPaused;
    public GameObject pauseMenu;
    public GameObject halfBlackScreen;
    /// <summary>
    /// Gates all mouse handling in Update; StartCountdown sets it and PauseCountdown and
    /// ResetCountdown clear it.
    /// </summary>
    public bool isPlayable;

    public bool isDragging;
    /// <summary>
    /// Type code the current chain is locked to; EndDragging sets it to -1.
    /// </summary>
    public int currSelectedTypeCode;
    public List<MatchableControl> selectedMatchable;
    /// <summary>
    /// Point buffer for the connection line, reallocated only when the chain length changes.
    /// </summary>
    public Vector3[] selectedPos;

    public GameObject quitConfirmPanel;
    public Slider cameraSlider;
    /// <summary>
    /// Y that the idle reset and FinishMatching return the camera to; set by
    /// SetCameraDefaultValueByTotalHeight.
    /// </summary>
    float currCameraDefaultY;
    float cameraResetTimer = 0;
    bool cameraSliderHeld;
    /// <summary>
    /// Start and end Y of the smoothed camera move that Update drives while camMoving is true.
    /// </summary>
    float camOriginalY, camTargetY;

    public float camMoveDuration;
    float camMoveStartTime;
    bool camMoving;

    public Button btnFinish;
    /// <summary>
    /// Seconds the finish button stays disabled after StartBtnFinishCD.
    /// </summary>
    public float btnFinishCD = 5f;

    public GameObject dividerPrefab;
    public List<GameObject> existingDivider;
    /// <summary>
    /// Height above the top of the default camera view where FinishMatching places a divider.
    /// </summary>
    public float dividerSpawnOffsetY = 5f;

    public GameObject reportPanel;
    public GameObject finalResultPanel;
    public InputField frNameInputField;

    /// <summary>
    /// Prefab pools per type code: GenerateMatchables picks from them at random, while the
    /// challenge variant cycles through them in order.
    /// </summary>
    public GameObject[] matchablePrefab_1;
    public GameObject[] matchablePrefab_11;
    public GameObject[] matchablePrefab_12;
    public GameObject[] matchablePrefab_13;
    public GameObject[] matchablePrefab_99;

    public GameObject connectionIndicatorPrefab;
    /// <summary>
    /// LineRenderer of the chain being dragged; null whenever no drag is in progress.
    /// </summary>
    LineRenderer currConnectionIndicator;

    /// <summary>
    /// InitializeScoreArray turns these into per-position tables; with the defaults type 01 gives
    /// 200, 250, 300 and so on up to 550 for positions 0 to 7.
    /// </summary>
    public int basicScore_Type01 = 200;
    public int extraScore_Type01 = 50;
    public int basicScore_Type11 = 100;
    public int extraScore_Type11 = 100;
    /// <summary>
    /// Type 12 position i scores basic times multiplier to the power i, so 2, 4, 8 up to 256 with
    /// the defaults; the chain's sum is then added scoreTimes_Type12 times, scoreInterval_Type12
    /// seconds apart.
    /// </summary>
    public int basicScore_Type12 = 2;
    public int multiplier_Type12 = 2;
    public int scoreTimes_Type12 = 5;
    public float scoreInterval_Type12 = 1f;
    public int basicScore_Type13 = 500;
    /// <summary>
    /// Type 13 scale value per position, 1.3, 1.4 and so on up to 2.0 with the defaults.
    /// </summary>
    public float basicSize_Type13 = 1.3f;
    public float extraSize_Type13 = 0.1f;
    public float explodeMultiplier_Type99 = 2f;
    public float explodeMultiplier_Non99 = 0.5f;

    /// <summary>
    /// Filled by InitializeScoreArray, each with scoreArrayLength entries.
    /// </summary>
    public int[] scoreArray_Type01;
    public int[] scoreArray_Type11;
    public int[] scoreArray_Type12;
    public int[] scoreArray_Type13;
    public float[] sizeArray_Type13;

    /// <summary>
    /// Table length; it is also the chain length at which the octave effect spawns and the point
    /// where the connect sound stops rising.
    /// </summary>
    public int scoreArrayLength = 8;

    /// <summary>
    /// Spawn counts copied into the nextAmount fields by ResetNextAmountToFixed.
    /// </summary>
    public int fixedAmountType_1 = 30;
    public int fixedAmountType_11 = 35;
    public int fixedAmountType_12 = 25;
    public int fixedAmountType_99 = 10;

    /// <summary>
    /// UpdateTotalAddOnAmount adds amountAddedPerYear for each year passed to this base.
    /// </summary>
    public int totalBaseAmount = 60;
    public int amountAddedPerYear = 10;

    /// <summary>
    /// ResetNextAmountInSc gives each type its fixed amount plus its per-year amount times the
    /// years passed; for example, type 1 after 3 years gets 35 + 2 * 3 = 41.
    /// </summary>
    public int scFixedAmountType_1 = 35;
    public int scFixedAmountType_11 = 35;
    public int scFixedAmountType_12 = 35;
    public int scFixedAmountType_13 = 10;
    public int scFixedAmountType_99 = 35;

    public int scAddedPerYearType_1 = 2;
    public int scAddedPerYearType_11 = 2;
    public int scAddedPerYearType_12 = 2;
    public int scAddedPerYearType_13 = 2;
    public int scAddedPerYearType_99 = 2;

    public int scExtraAmount = 10;

    public int totalAddOnAmount;
    /// <summary>
    /// Counts that the next InitializeNextGame or InitializeNextGameForChallenge spawns; only the
    /// challenge variant spawns type 13.
    /// </summary>
    public int nextAmountType_1;
    public int nextAmountType_11;
    public int nextAmountType_12;
    public int nextAmountType_13;
    public int nextAmountType_99;

    public bool inCountdown;
    /// <summary>
    /// Remaining round time in seconds, reduced in Update only while inCountdown is true.
    /// </summary>
    public float secondsLeft;
    public Text timerText;
    /// <summary>
    /// Each reminder shows once as the timer passes through the second after the 60 or 30 mark,
    /// then is sized back after its stay time.
    /// </summary>
    public GameObject oneMinReminder;
    public float oneMinReminderStayTime = 1.5f;
    public GameObject halfMinReminder;
    public float halfMinReminderStayTime = 1.5f;

    public GameObject[] vanishParPrefab;

    /// <summary>
    /// Type 11 chain member i acts after i times this delay, for example 0, 0.5 and 1.0 seconds.
    /// </summary>
    public float delayInterval_Type11 = 0.5f;
    public GameObject[] shrinkParPrefab;
    public float shrinkDur_Type11 = 0.1f;
    /// <summary>
    /// Passed to StartDelayedScale with shrinkDur_Type11 for type 11 members at odd positions.
    /// </summary>
    public float scaleRatio_Type11 = 0.8f;

    public GameObject[] growParPrefab;
    public float shrinkDur_Type12 = 5f;
    /// <summary>
    /// Passed to StartDelayedScale with shrinkDur_Type12 for every type 12 member above
    /// minMatchSize.
    /// </summary>
    public float scaleRatio_Type12 = 0.6f;

    /// <summary>
    /// Type 13 member i starts its scale after i times this delay.
    /// </summary>
    public float delayInterval_Type13 = 0.25f;
    public float growDur_Type13 = 0.1f;

    public GameObject[] explodeParPrefab;
    public GameObject explodeTriggerPrefab;
    public float psExplodeRadius = 1f;
    public float ccExplodeRadius = 0.8f;
    public GameObject octaveComboFxPrefab;

    public Vector3 pitOriPos = new Vector3(0f, 0f, 0f);
    public GeneralTransition pitGt;

    void Awake()
    {
        // The first instance is kept across scene loads; a second one is destroyed so gpControl
        // stays unique.
        if (gpControl == null)
        {
            DontDestroyOnLoad(gameObject);
            gpControl = this;
        }
        else if (gpControl != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The score tables must exist before any release reads them; DataManager.dManager must
        // already be set up, because the camera default reads its total height.
        InitializeScoreArray();
        SetCameraDefaultValueByTotalHeight();
    }
    void Update()
    {
        if (inCountdown)
        {
            secondsLeft -= Time.deltaTime;
            // The one-second window catches the frame that crosses the minute mark, and the
            // activeSelf check keeps the reminder from restarting while it is shown.
            if (secondsLeft <= 60 && secondsLeft > 59)
            {
                if (!oneMinReminder.activeSelf)
                {
                    oneMinReminder.SetActive(true);
                    oneMinReminder.GetComponent<GeneralTransition>().StartResizingToB();
                    StartCoroutine(OneMinReminderDelayedVanish());
                }
            }
            else if (secondsLeft <= 30 && secondsLeft > 29)
            {
                if (!halfMinReminder.activeSelf)
                {
                    halfMinReminder.SetActive(true);
                    halfMinReminder.GetComponent<GeneralTransition>().StartResizingToB();
                    StartCoroutine(HalfMinReminderDelayedVanish());
                }
            }

            // Clamps to zero and clears inCountdown before FinishMatching, so the finish runs only
            // once.
            if (secondsLeft <= 0)
            {
                inCountdown = false;
                secondsLeft = 0f;

                FinishMatching();
            }

            // Runs after the clamp, so the label ends on 0:00.
            UpdateTimerText();
        }

        if (isPlayable)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A press after an unfinished drag ends it first: its outlines and line go.
                if (selectedMatchable.Count > 0)
                {
                    EndDragging();
                }

                // A raycast with a zero direction only tests the world point under the cursor.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hit && hit.transform.GetComponent<MatchableControl>() != null)
                {
                    MatchableControl currMatchable = hit.transform.GetComponent<MatchableControl>();

                    // Type 99 can never start a chain; pressing one only plays its story block the
                    // first time.
                    if (currMatchable.typeCode != 99)
                    {
                        // Matchables that are already scheduled, scaling or too small cannot start
                        // a chain.
                        if (!currMatchable.isScheduled && !currMatchable.isScaling && !currMatchable.isTooSmall)
                        {
                            selectedMatchable.Add(currMatchable);

                            currSelectedTypeCode = currMatchable.typeCode;

                            // The white edge outline marks a member as selected; EndDragging
                            // removes it.
                            _2dxFX_EdgeColor edge = currMatchable.gameObject.AddComponent<_2dxFX_EdgeColor>();
                            edge._Color = new Color(1f, 1f, 1f);

                            AudioControl.aControl.PlayMatchConnect(0);

                            isDragging = true;

                            // Each drag gets its own line object, and EndDragging destroys it.
                            GameObject currLine = Instantiate(connectionIndicatorPrefab);
                            currConnectionIndicator = currLine.GetComponent<LineRenderer>();

                            UpdateConnectionIndicator();
                        }
                    }
                    else if (currMatchable.typeCode == 99)
                    {
                        if (firstType99)
                        {
                            GeneralManager.gManager.fc_mainStory.ExecuteBlock("About Type_99");
                            firstType99 = false;
                        }
                    }
                }
            }

            // Each frame of a drag, the matchable under the cursor joins the chain only if it is
            // new to the chain and listed as a neighbor of the last member. It must also share the
            // chain's type code and be free. Because only the last member's neighbors count, the
            // chain forms a path.
            if (isDragging)
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hit && hit.transform.GetComponent<MatchableControl>() != null)
                {
                    MatchableControl currMatchable = hit.transform.GetComponent<MatchableControl>();

                    if (!selectedMatchable.Contains(currMatchable) && selectedMatchable[selectedMatchable.Count - 1].neighborMatchable.Contains(currMatchable) && currMatchable.typeCode == currSelectedTypeCode && !currMatchable.isScheduled && !currMatchable.isScaling && !currMatchable.isTooSmall)
                    {
                        selectedMatchable.Add(currMatchable);

                        _2dxFX_EdgeColor edge = currMatchable.gameObject.AddComponent<_2dxFX_EdgeColor>();
                        edge._Color = new Color(1f, 1f, 1f);

                        // The sound index follows chain position and is capped at scoreArrayLength
                        // - 1; for example, the third member plays 2 and the tenth plays 7.
                        if(selectedMatchable.Count < scoreArrayLength)
                        {
                            AudioControl.aControl.PlayMatchConnect(selectedMatchable.Count - 1);
                        }
                        else
                        {
                            AudioControl.aControl.PlayMatchConnect(scoreArrayLength - 1);
                        }
                    }
                }

                UpdateConnectionIndicator();
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Below minMatchNumber nothing happens, but the chain is still cleared by
                // EndDragging below.
                if (selectedMatchable.Count >= minMatchNumber)
                {
                    GameObject octaveComboFX;

                    // A chain at least as long as the score table spawns the octave effect at its
                    // last member.
                    if (selectedMatchable.Count >= scoreArrayLength)
                    {
                        octaveComboFX = Instantiate(octaveComboFxPrefab);
                        octaveComboFX.transform.position = selectedMatchable[selectedMatchable.Count - 1].transform.position;
                    }

                    int scoreChange = 0;

                    switch (currSelectedTypeCode)
                    {
                        case 1:

                            // Type 01: every member vanishes at once and the score is added now; a
                            // chain of 3 with the defaults adds 200 + 250 + 300 = 750.
                            AudioControl.aControl.PlayVanish_Type01();

                            for (int i = 0; i < selectedMatchable.Count; i++)
                            {
                                selectedMatchable[i].StartDelayedVanish(0f);

                                if (i < scoreArrayLength)
                                {
                                    scoreChange += scoreArray_Type01[i];
                                }
                                else
                                {
                                    scoreChange += scoreArray_Type01[scoreArrayLength - 1];
                                }
                            }

                            DataManager.dManager.AdjustCurrScore(scoreChange);

                            if (firstType01)
                            {
                                GeneralManager.gManager.fc_mainStory.ExecuteBlock("About Type_01");
                                firstType01 = false;
                            }

                            break;

                        case 11:

                            // Type 11 adds no score here; each member carries a scheduledScore for
                            // MatchableControl. Even positions vanish and odd ones shrink, each
                            // after i times the delay: in a chain of 4, member 0 vanishes at 0 s,
                            // 1 shrinks at 0.5 s, 2 vanishes at 1.0 s and 3 shrinks at 1.5 s.
                            for (int i = 0; i < selectedMatchable.Count; i++)
                            {
                                if (i < scoreArrayLength)
                                {
                                    selectedMatchable[i].scheduledScore = scoreArray_Type11[i];
                                }
                                else
                                {
                                    selectedMatchable[i].scheduledScore = scoreArray_Type11[scoreArrayLength - 1];
                                }

                                if (i % 2 == 0)
                                {
                                    selectedMatchable[i].StartDelayedVanish(i * delayInterval_Type11);
                                    selectedMatchable[i].isScheduled = true;
                                }
                                else
                                {
                                    Vector3 currScale = selectedMatchable[i].transform.localScale;

                                    // An odd member at or below minMatchSize gets no scale and is
                                    // not marked as scheduled.
                                    if (currScale.x > minMatchSize)
                                    {
                                        selectedMatchable[i].StartDelayedScale(i * delayInterval_Type11, shrinkDur_Type11, scaleRatio_Type11);
                                        selectedMatchable[i].isScheduled = true;
                                    }
                                }
                            }

                            if (firstType11)
                            {
                                GeneralManager.gManager.fc_mainStory.ExecuteBlock("About Type_11");
                                firstType11 = false;
                            }

                            break;

                        case 12:

                            AudioControl.aControl.PlayShrink_Type12();

                            // Type 12: each member above minMatchSize shrinks and adds its
                            // position score, while smaller members add nothing.
                            for (int i = 0; i < selectedMatchable.Count; i++)
                            {
                                Vector3 currScale = selectedMatchable[i].transform.localScale;

                                if (currScale.x > minMatchSize)
                                {
                                    selectedMatchable[i].StartDelayedScale(0f, shrinkDur_Type12, scaleRatio_Type12);

                                    if (i < scoreArrayLength)
                                    {
                                        scoreChange += scoreArray_Type12[i];
                                    }
                                    else
                                    {
                                        scoreChange += scoreArray_Type12[scoreArrayLength - 1];
                                    }
                                }
                            }

                            // A chain of 3 large members sums to 2 + 4 + 8 = 14, added 5 times one
                            // second apart for 70 in total. StopAllCoroutines in
                            // RemovePhysicsOnCurrMatchables cancels any additions still pending.
                            StartCoroutine(GraduallyAddScore(scoreChange, scoreTimes_Type12, scoreInterval_Type12));

                            if (firstType12)
                            {
                                GeneralManager.gManager.fc_mainStory.ExecuteBlock("About Type_12");
                                firstType12 = false;
                            }

                            break;

                        case 13:

                            // Type 13: every member gets the flat score and starts its scale after
                            // i times the delay; the Clamp keeps the size index in range for
                            // chains longer than the size table.
                            for (int i = 0; i < selectedMatchable.Count; i++)
                            {
                                if (i < scoreArrayLength)
                                {
                                    selectedMatchable[i].scheduledScore = scoreArray_Type13[i];
                                }
                                else
                                {
                                    selectedMatchable[i].scheduledScore = scoreArray_Type13[scoreArrayLength - 1];
                                }

                                selectedMatchable[i].StartDelayedScale(i * delayInterval_Type13, growDur_Type13, sizeArray_Type13[Mathf.Clamp(i, 0, sizeArray_Type13.Length - 1)]);
                                selectedMatchable[i].isScheduled = true;
                            }

                            if (firstType13)
                            {
                                GeneralManager.gManager.fc_mainStory.ExecuteBlock("About Type_13");
                                firstType13 = false;
                            }

                            break;

                        // currSelectedTypeCode is only ever taken from a matchable other than type
                        // 99, so no chain reaches this case.
                        case 99:

                            break;

                        default:

                            Debug.Log("Invalid matchable type code");
                            break;
                    }
                }

                // A release always ends the drag, whether or not it matched.
                EndDragging();
            }
        }

        // Cancel is read even when play is off; CancelBtnDown checks the game state itself.
        if (Input.GetButtonDown("Cancel"))
        {
            CancelBtnDown();
        }

        if (inCountdown)
        {
            // The idle timer only runs while the camera is away from its default and is not held,
            // moving or in a drag; any other frame resets it. Once it passes the limit, a 0.2 s
            // move starts, and the moving state then resets the timer on the next frame.
            if (Camera.main.transform.position.y != currCameraDefaultY && !cameraSliderHeld && !camMoving && !isDragging)
            {
                cameraResetTimer += Time.deltaTime;

                if (cameraResetTimer > cameraResetTimeLimit)
                {
                    StartMovingCamera(currCameraDefaultY, 0.2f);
                }
            }
            else
            {
                cameraResetTimer = 0f;
            }
        }

        if (camMoving)
        {
            // Uses Time.time, so a move stalls while timeScale is 0. SmoothStep clamps t, so the
            // last frame lands exactly on the target before the slider is enabled again.
            float t = (Time.time - camMoveStartTime) / camMoveDuration;

            SetCameraPosY(Mathf.SmoothStep(camOriginalY, camTargetY, t));
            if (t >= 1f)
            {
                camMoving = false;
                cameraSlider.interactable = true;
            }
        }
    }

    /// <summary>
    /// Builds four score tables and the size table, each scoreArrayLength long; run it again if the
    /// tuning fields change. Type 12 entries use Pow and are then rounded to an int.
    /// </summary>
    void InitializeScoreArray()
    {
        scoreArray_Type01 = new int[scoreArrayLength];

        for (int i = 0; i < scoreArray_Type01.Length; i++)
        {
            scoreArray_Type01[i] = basicScore_Type01 + (extraScore_Type01 * i);
        }

        scoreArray_Type11 = new int[scoreArrayLength];

        for (int i = 0; i < scoreArray_Type11.Length; i++)
        {
            scoreArray_Type11[i] = basicScore_Type11 + (extraScore_Type11 * i);
        }

        scoreArray_Type12 = new int[scoreArrayLength];

        for (int i = 0; i < scoreArray_Type12.Length; i++)
        {
            scoreArray_Type12[i] = Mathf.RoundToInt(basicScore_Type12 * Mathf.Pow(multiplier_Type12, i));
        }

        scoreArray_Type13 = new int[scoreArrayLength];

        for (int i = 0; i < scoreArray_Type13.Length; i++)
        {
            scoreArray_Type13[i] = basicScore_Type13;
        }

        sizeArray_Type13 = new float[scoreArrayLength];

        for (int i = 0; i < sizeArray_Type13.Length; i++)
        {
            sizeArray_Type13[i] = basicSize_Type13 + (extraSize_Type13 * i);
        }
    }

    /// <summary>
    /// Acts only in the three gameplay states. A drag in progress is cancelled with a sound instead
    /// of pausing. Because PauseGame clears isPlayable, this path can pause but cannot unpause;
    /// leaving pause needs another call to TogglePauseMenu or UnpauseGame.
    /// </summary>
    public void CancelBtnDown()
    {
        if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.Gameplay || GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplaySC || GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplayHC)
        {
            if (isDragging)
            {
                AudioControl.aControl.PlayMatchCancel();

                EndDragging();
            }
            else if (isPlayable)
            {
                TogglePauseMenu();
            }
        }
    }

    /// <summary>
    /// Each step checks its state first, so this also works when no drag is in progress; it always
    /// leaves isDragging false, the line gone, the chain empty and the type code at -1.
    /// </summary>
    public void EndDragging()
    {
        isDragging = false;

        if (currConnectionIndicator != null)
        {
            Destroy(currConnectionIndicator.gameObject);
            currConnectionIndicator = null;
        }

        if (selectedMatchable.Count > 0)
        {
            for (int i = 0; i < selectedMatchable.Count; i++)
            {
                if (selectedMatchable[i].GetComponent<_2dxFX_EdgeColor>() != null)
                {
                    Destroy(selectedMatchable[i].GetComponent<_2dxFX_EdgeColor>());
                }
            }

            selectedMatchable.Clear();
        }

        currSelectedTypeCode = -1;
    }

    public void TogglePauseMenu()
    {
        Debug.Log("Pause Toggled");

        if (isPaused)
        {
            UnpauseGame();
        }
        else
        {
            PauseGame();
        }
    }

    /// <summary>
    /// PauseCountdown stops the timer and input and shows the dim screen; setting timeScale to 0
    /// also freezes WaitForSeconds coroutines and the Time.time-based camera move.
    /// </summary>
    public void PauseGame()
    {
        PauseCountdown();

        isPaused = true;

        AudioControl.aControl.PauseSFX();
        pauseMenu.SetActive(true);
        HideQuitConfirm();
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Turns the countdown and input back on whatever their state was before; QuitCurrGame relies
    /// on ResetCountdown to turn them off again afterward.
    /// </summary>
    public void UnpauseGame()
    {
        StartCountdown();

        isPaused = false;

        AudioControl.aControl.ResumeSFX();
        pauseMenu.SetActive(false);
        HideQuitConfirm();
        Time.timeScale = 1f;
    }

    public void ShowQuitConfirm()
    {
        quitConfirmPanel.SetActive(true);
    }

    public void HideQuitConfirm()
    {
        quitConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Unpauses first, so timeScale is 1 for the fade and the camera move. It then clears every
    /// matchable and divider, moves the camera to the slider's maximum over 2 s, and undoes the
    /// countdown state that UnpauseGame set.
    /// </summary>
    public void QuitCurrGame()
    {
        UnpauseGame();

        AudioControl.aControl.FadeOutMusicAllChannel(1f);

        ClearAllMatchables();

        ClearAllDividers();

        StartMovingCamera(cameraSlider.maxValue, 2f);

        ResetCountdown();

        GeneralManager.gManager.PresentMainMenu();
    }

    /// <summary>
    /// The Y spawn band starts just above the visible top edge: camera y plus orthographic
    /// half-height plus each offset. With the camera at y 10, size 5 and the default offsets, that
    /// gives 20 to 30. Each piece takes a random prefab from its pool, and type 13 is not spawned
    /// here.
    /// </summary>
    public void GenerateMatchables(int qtyType_1, int qtyType_11, int qtyType_12, int qtyType_99)
    {
        float newBottomBorder;

        newBottomBorder = Camera.main.transform.position.y + Camera.main.orthographicSize + spawnBottomOffset;

        float newTopBorder = Camera.main.transform.position.y + Camera.main.orthographicSize + spawnTopOffset;

        if (currMatchableParent == null)
        {
            currMatchableParent = Instantiate(matchableParentPrefab);
            currMatchableParent.transform.position = Vector3.zero;
        }

        for (int i = qtyType_1; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_1[Random.Range(0, matchablePrefab_1.Length)]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);
        }

        for (int i = qtyType_11; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_11[Random.Range(0, matchablePrefab_11.Length)]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);
        }

        for (int i = qtyType_12; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_12[Random.Range(0, matchablePrefab_12.Length)]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);
        }

        for (int i = qtyType_99; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_99[Random.Range(0, matchablePrefab_99.Length)]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);
        }
    }

    /// <summary>
    /// Uses the same spawn band as GenerateMatchables, but cycles each pool in order and wraps
    /// around; 5 pieces drawn from a pool of 3 prefabs use indices 0, 1, 2, 0, 1.
    /// </summary>
    public void GenerateMatchablesForChallenge(int qtyType_1, int qtyType_11, int qtyType_12, int qtyType_13, int qtyType_99)
    {
        float newBottomBorder;

        newBottomBorder = Camera.main.transform.position.y + Camera.main.orthographicSize + spawnBottomOffset;

        float newTopBorder = Camera.main.transform.position.y + Camera.main.orthographicSize + spawnTopOffset;

        if (currMatchableParent == null)
        {
            currMatchableParent = Instantiate(matchableParentPrefab);
            currMatchableParent.transform.position = Vector3.zero;
        }

        int typeIndex_1 = 0;

        for (int i = qtyType_1; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_1[typeIndex_1]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);

            typeIndex_1 += 1;

            if (typeIndex_1 >= matchablePrefab_1.Length)
            {
                typeIndex_1 = 0;
            }
        }

        int typeIndex_11 = 0;

        for (int i = qtyType_11; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_11[typeIndex_11]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);

            typeIndex_11 += 1;

            if (typeIndex_11 >= matchablePrefab_11.Length)
            {
                typeIndex_11 = 0;
            }
        }

        int typeIndex_12 = 0;

        for (int i = qtyType_12; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_12[typeIndex_12]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);

            typeIndex_12 += 1;

            if (typeIndex_12 >= matchablePrefab_12.Length)
            {
                typeIndex_12 = 0;
            }
        }

        int typeIndex_13 = 0;

        for (int i = qtyType_13; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_13[typeIndex_13]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);

            typeIndex_13 += 1;

            if (typeIndex_13 >= matchablePrefab_13.Length)
            {
                typeIndex_13 = 0;
            }
        }

        int typeIndex_99 = 0;

        for (int i = qtyType_99; i > 0; i--)
        {
            GameObject currMatchable = Instantiate(matchablePrefab_99[typeIndex_99]);

            PrepareNewMatchable(currMatchable, newBottomBorder, newTopBorder);

            typeIndex_99 += 1;

            if (typeIndex_99 >= matchablePrefab_99.Length)
            {
                typeIndex_99 = 0;
            }
        }
    }

    /// <summary>
    /// Places the new piece at a random X and at a Y inside the band with z 0, gives it a random
    /// uniform scale and parents it to currMatchableParent. Outside GameStatus.Gameplay its "Item
    /// Icon" child is hidden.
    /// </summary>
    void PrepareNewMatchable(GameObject newMatchable, float newBottomBorder, float newTopBorder)
    {
        newMatchable.transform.position = new Vector3(Random.Range(spawnLeftBorder, spawnRightBorder), Random.Range(newBottomBorder, newTopBorder), 0f);

        newMatchable.transform.localScale = Vector3.one * Random.Range(spawnMinScale, spawnMaxScale);

        newMatchable.transform.parent = currMatchableParent.transform;

        if (GeneralManager.gManager.currGS != GeneralManager.GameStatus.Gameplay)
        {
            newMatchable.transform.Find("Item Icon").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys only the current parent and its children; frozen parents in prevMatchableParent are
    /// left alone.
    /// </summary>
    public void ClearMatchables()
    {
        if (currMatchableParent != null)
        {
            Destroy(currMatchableParent);
            currMatchableParent = null;
        }
    }

    /// <summary>
    /// Freezes the round's pieces into static visuals. It ends any drag and stops every coroutine
    /// on this component, which includes pending type 12 additions, the finish-button cooldown and
    /// the reminder shrinks. It then destroys the pieces' physics and MatchableControl components
    /// and moves the parent to prevMatchableParent, so the next spawn creates a fresh parent.
    /// </summary>
    public void RemovePhysicsOnCurrMatchables()
    {
        if (currMatchableParent == null)
        {
            return;
        }

        EndDragging();

        StopAllCoroutines();

        Rigidbody2D[] rbs = currMatchableParent.GetComponentsInChildren<Rigidbody2D>();

        foreach (Rigidbody2D rb in rbs)
        {
            Destroy(rb);
        }

        Collider2D[] cols = currMatchableParent.GetComponentsInChildren<Collider2D>();

        foreach (Collider2D col in cols)
        {
            Destroy(col);
        }

        MatchableControl[] mcs = currMatchableParent.GetComponentsInChildren<MatchableControl>();

        for (int i = 0; i < mcs.Length; i++)
        {
            // A piece that is mid-scale has its effect object told to remove itself before its
            // MatchableControl is destroyed.
            if (mcs[i].currScalePar != null)
            {
                mcs[i].currScalePar.GetComponent<ShrinkControl>().ScheduleDestroySelf();
            }

            Destroy(mcs[i]);
        }

        prevMatchableParent.Add(currMatchableParent);
        currMatchableParent = null;
    }

    /// <summary>
    /// Destroys every frozen parent from earlier rounds as well as the current one.
    /// </summary>
    public void ClearAllMatchables()
    {
        if (prevMatchableParent.Count > 0)
        {
            for(int i = 0; i < prevMatchableParent.Count; i++)
            {
                Destroy(prevMatchableParent[i]);
            }
            prevMatchableParent.Clear();
        }

        if (currMatchableParent != null)
        {
            Destroy(currMatchableParent);
            currMatchableParent = null;
        }
    }

    /// <summary>
    /// Destroys every divider that FinishMatching has placed and empties the list.
    /// </summary>
    public void ClearAllDividers()
    {
        if (existingDivider.Count > 0)
        {
            for(int i = 0; i < existingDivider.Count; i++)
            {
                Destroy(existingDivider[i]);
            }

            existingDivider.Clear();
        }
    }

    /// <summary>
    /// Rebuilds the line from the chain's current positions each call. A destroyed member is
    /// skipped and keeps its previous point in the buffer.
    /// </summary>
    public void UpdateConnectionIndicator()
    {
        if (currConnectionIndicator != null)
        {
            if (selectedPos.Length != selectedMatchable.Count)
            {
                selectedPos = new Vector3[selectedMatchable.Count];

                currConnectionIndicator.positionCount = selectedPos.Length;
            }

            for (int i = 0; i < selectedPos.Length; i++)
            {
                if (selectedMatchable[i] != null)
                {
                    selectedPos[i] = selectedMatchable[i].transform.position;
                }
            }

            currConnectionIndicator.SetPositions(selectedPos);
        }
    }

    /// <summary>
    /// After 3 years with the defaults, this gives 60 + 10 * 3 = 90.
    /// </summary>
    public void UpdateTotalAddOnAmount()
    {
        totalAddOnAmount = totalBaseAmount + (amountAddedPerYear * DataManager.dManager.numberOfYearPassed);
    }

    /// <summary>
    /// Leaves nextAmountType_13 unchanged, since only the challenge spawn uses it.
    /// </summary>
    public void ResetNextAmountToFixed()
    {
        nextAmountType_1 = fixedAmountType_1;
        nextAmountType_11 = fixedAmountType_11;
        nextAmountType_12 = fixedAmountType_12;
        nextAmountType_99 = fixedAmountType_99;
    }

    public void ResetNextAmountInSc()
    {
        nextAmountType_1 = scFixedAmountType_1 + (scAddedPerYearType_1 * DataManager.dManager.numberOfYearPassed);
        nextAmountType_11 = scFixedAmountType_11 + (scAddedPerYearType_11 * DataManager.dManager.numberOfYearPassed);
        nextAmountType_12 = scFixedAmountType_12 + (scAddedPerYearType_12 * DataManager.dManager.numberOfYearPassed);
        nextAmountType_13 = scFixedAmountType_13 + (scAddedPerYearType_13 * DataManager.dManager.numberOfYearPassed);
        nextAmountType_99 = scFixedAmountType_99 + (scAddedPerYearType_99 * DataManager.dManager.numberOfYearPassed);
    }

    /// <summary>
    /// The spawn band is computed from the camera's Y at this moment, because the 0.2 s move toward
    /// the new default has only just started.
    /// </summary>
    public void InitializeNextGame()
    {
        DataManager.dManager.ResetCurrScore();

        SetCameraDefaultValueByTotalHeight();
        StartMovingCamera(currCameraDefaultY, 0.2f);

        GenerateMatchables(nextAmountType_1, nextAmountType_11, nextAmountType_12, nextAmountType_99);
    }

    public void InitializeNextGameForChallenge()
    {
        DataManager.dManager.ResetCurrScore();

        SetCameraDefaultValueByTotalHeight();
        StartMovingCamera(currCameraDefaultY, 0.2f);

        GenerateMatchablesForChallenge(nextAmountType_1, nextAmountType_11, nextAmountType_12, nextAmountType_13, nextAmountType_99);
    }

    /// <summary>
    /// Stops the timer and input, disables the finish button and returns the camera to its default
    /// in 0.1 s. The divider's Y is computed from currCameraDefaultY rather than the live camera,
    /// so it does not depend on where the camera is mid-move.
    /// </summary>
    public void FinishMatching()
    {
        if (Camera.main.transform.position.y != currCameraDefaultY)
        {
            StartMovingCamera(currCameraDefaultY, 0.1f);
        }

        PauseCountdown();

        btnFinish.interactable = false;

        Vector3 dividerSpawnPos = new Vector3(Camera.main.transform.position.x, currCameraDefaultY + Camera.main.orthographicSize + dividerSpawnOffsetY, 0f);

        GameObject currDivider = Instantiate(dividerPrefab, dividerSpawnPos, Quaternion.identity);
        existingDivider.Add(currDivider);
    }

    /// <summary>
    /// Updates DataManager's totals with the given height before freezing the pieces and showing
    /// the report.
    /// </summary>
    public void ShowReport(float height)
    {
        DataManager.dManager.UpdateTotalScore();
        DataManager.dManager.UpdateWasteHeight(height);

        RemovePhysicsOnCurrMatchables();

        reportPanel.SetActive(true);
    }

    /// <summary>
    /// Only sets and shows the time and dims the screen; the countdown does not run until
    /// StartCountdown.
    /// </summary>
    public void SetTotalTimeForTimer(float totalSeconds)
    {
        secondsLeft = totalSeconds;

        UpdateTimerText();

        halfBlackScreen.SetActive(true);
    }

    public void StartCountdown()
    {
        inCountdown = true;
        isPlayable = true;
        halfBlackScreen.SetActive(false);
    }

    public void PauseCountdown()
    {
        inCountdown = false;
        isPlayable = false;
        halfBlackScreen.SetActive(true);
    }

    public void ResetCountdown()
    {
        inCountdown = false;
        isPlayable = false;
        secondsLeft = 0f;
    }

    void UpdateTimerText()
    {
        // Rounds up, so 75.3 s becomes 76 and shows 1:16, and 59.2 s shows 1:00.
        int seconds = Mathf.CeilToInt(secondsLeft);

        int minutes = Mathf.FloorToInt(seconds / 60);

        int seconds_rem = seconds - (minutes * 60);

        timerText.text = string.Format("{0:0}:{1:00}", minutes, seconds_rem);
    }

    /// <summary>
    /// Disables the finish button and turns it back on after btnFinishCD seconds, unless
    /// StopAllCoroutines cancels the wait.
    /// </summary>
    public void StartBtnFinishCD()
    {
        btnFinish.interactable = false;

        StartCoroutine(BtnFinishDelayedActivation(btnFinishCD));
    }

    IEnumerator BtnFinishDelayedActivation(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        btnFinish.interactable = true;
    }

    /// <summary>
    /// Moves the slider along with the camera, keeping the two in step.
    /// </summary>
    public void SetCameraPosY(float newPosY)
    {
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, newPosY, Camera.main.transform.position.z);
        cameraSlider.value = newPosY;
    }

    /// <summary>
    /// While the slider is held, the idle camera reset does not count.
    /// </summary>
    public void SetCameraSliderHeld()
    {
        cameraSliderHeld = true;
    }

    public void SetCameraSliderReleased()
    {
        cameraSliderHeld = false;
    }

    /// <summary>
    /// Starts from the camera's current Y, so a new call replaces any move already running; the
    /// slider stays disabled until Update finishes the move.
    /// </summary>
    public void StartMovingCamera(float newTargetY, float newDuration)
    {
        camOriginalY = Camera.main.transform.position.y;
        camTargetY = newTargetY;

        camMoveDuration = newDuration;

        camMoveStartTime = Time.time;
        camMoving = true;

        cameraSlider.interactable = false;
    }

    void SetCameraDefaultValueByTotalHeight()
    {
        // With a total height of 12 and the default offset, this gives 17, clamped to the slider's
        // range.
        currCameraDefaultY = Mathf.Clamp(DataManager.dManager.totalHeight + defaultCameraOffsetY, cameraSlider.minValue, cameraSlider.maxValue);
    }

    /// <summary>
    /// The first addition happens immediately and the rest follow one interval apart; times of 0
    /// adds nothing.
    /// </summary>
    IEnumerator GraduallyAddScore(int deltaScore, int times, float interval)
    {
        for (int i = 0; i < times; i++)
        {
            DataManager.dManager.AdjustCurrScore(deltaScore);

            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// Sizes the reminder back after its stay time; the wait is in scaled time, so it freezes
    /// during pause.
    /// </summary>
    IEnumerator OneMinReminderDelayedVanish()
    {
        yield return new WaitForSeconds(oneMinReminderStayTime);

        oneMinReminder.GetComponent<GeneralTransition>().StartResizingToA();
    }

    IEnumerator HalfMinReminderDelayedVanish()
    {
        yield return new WaitForSeconds(halfMinReminderStayTime);

        halfMinReminder.GetComponent<GeneralTransition>().StartResizingToA();
    }

    /// <summary>
    /// If the name field is shown, the name goes into entry 2 of the current mode's ranking, the
    /// rankings are sorted and the field is cleared. The result is then saved, the panel is hidden
    /// and QuitCurrGame returns to the main menu.
    /// </summary>
    public void FinalResultConfirm()
    {
        if (frNameInputField.gameObject.activeSelf)
        {
            if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplaySC)
            {
                DataManager.dManager.scRankingEntry[2].name = frNameInputField.text;
            }
            else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplayHC)
            {
                DataManager.dManager.hcRankingEntry[2].name = frNameInputField.text;
            }

            DataManager.dManager.SortRankings();
            frNameInputField.text = string.Empty;
        }

        DataManager.dManager.Save();

        finalResultPanel.SetActive(false);

        QuitCurrGame();
    }
}

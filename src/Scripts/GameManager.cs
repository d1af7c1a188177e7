/*
 * Runs one level scene of a code-entry puzzle. On Awake it registers itself as the static
 * Instance, finds its UI pieces by name under the object named "Canvas", and fills them with the
 * current level's texts from the selected LevelInfoList and the localized UITexts. It also wires
 * the button listeners. The level index comes from the persistent LevelManager, and scenes are
 * loaded by that same index, so changing level means changing LevelManager.currentLevel and
 * loading that build index. TestInputField compares the typed code against up to three stored
 * answers; a pass sets levelPassed, which Update turns into the level-passed screen and an unlock
 * of the next level. GameNo picks which mini-game player gets rewards, restarts and win or lose
 * checks.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Selects the mini-game branch in RestartLevel, AssignPlayerReward, SetHeaderColor and the
    /// win/lose checks: 3 drives the BrickBreaker player, 4 the AsteroidShooter player, and any
    /// other value gets a black header and no player calls.
    /// </summary>
    public int GameNo;
    /// <summary>
    /// Must be set in the Inspector, because Awake reads both its level list and its UI strings
    /// before anything else.
    /// </summary>
    public LevelInfoListSelector languageFileSelector;
    public LevelInfoList levelInfoList;
    public Camera _mainCam;

    public static GameManager Instance { get; private set; }
    public AnimationCurve shakeCurve;
    /// <summary>
    /// Set by TestInputField on a correct answer; Update polls it each frame.
    /// </summary>
    public bool levelPassed = false;
    /// <summary>
    /// Marks that the passed screen has been shown, so ShowLevelPassedScreen runs once per pass
    /// instead of every frame.
    /// </summary>
    public bool levelPassedMessage = false;
    GameObject _Canvas;

    Image Header;
    Image ColoredLine;
    Image exitButton;

    public Button prevButton;
    /// <summary>
    /// Caches the shown state so NextButtonVisibility only calls SetActive when the state changes.
    /// </summary>
    public bool nextButtonVisible = false;
    public Button nextButton;
    public GameObject levelPassedScreen;
    public GameObject hintButton;
    public GameObject hintScreen;
    RectTransform LoseScreen;
    RectTransform WinScreen;

    public TMP_InputField inputField;
    public Button checkButton;
    public TextMeshProUGUI checkButtonText;

    /// <summary>
    /// Last valid level index (list Count - 1), set in UpdateInfo only when a LevelManager exists;
    /// otherwise it stays 0.
    /// </summary>
    int finalLevel;

    GameObject Code;
    TextMeshProUGUI HeaderText;
    TMP_InputField DescriptionText;
    TMP_InputField BeforeCodeText;
    TMP_InputField AfterCodeText;
    TMP_InputField HintText;
    
    GameObject HintOverlay;

    /// <summary>
    /// Local copy of LevelManager.currentLevel, used to index the level list.
    /// </summary>
    int currentLevel;

    TextMeshProUGUI ENTERCODE;
    TextMeshProUGUI HintHeader;
    TextMeshProUGUI LevelPassedText;
    public TextMeshProUGUI scoreText;

    /// <summary>
    /// Changed only by UpdateScore (+50 each time) and reset to 0 by RestartLevel for GameNo 4.
    /// </summary>
    int score =0;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        // Cached for Shake, which moves this camera.
        _mainCam = Camera.main;

        //LevelManager dynamic variables is imported here from LevelInfoListSelector
        levelInfoList = languageFileSelector.LanguageDynamicFile;

        // Finds an active object named exactly "Canvas"; every lookup below depends on it.
        _Canvas = GameObject.Find("Canvas");

        // Get all components that is a child of our parent game object in the scene
        RectTransform[] canvasChildren = _Canvas.GetComponentsInChildren<RectTransform>(true);

        foreach (var item in canvasChildren)
        {
            // Matching is by exact GameObject name; if several children share a name, the last one
            // visited wins.
            switch (item.name)
            {
                case "prevButton":
                    prevButton = item.GetComponent<Button>();
                    break;
                case "Header":
                    Header = item.GetComponent<Image>();
                    break;
                case "ColoredLine":
                    ColoredLine = item.GetComponent<Image>();
                    break;
                case "exitButton":
                    exitButton = item.GetComponent<Image>();
                    break;
                case "nextButton":
                    nextButton = item.GetComponent<Button>();
                    break;
                case "checkButton":
                    checkButton = item.GetComponent<Button>();
                    break;
                case "levelPassedScreen":
                    levelPassedScreen = item.gameObject;
                    break;
                case "hintButton":
                    hintButton = item.gameObject;
                    break;
                case "hintScreen":
                    hintScreen = item.gameObject;
                    break;

                case "checkButtonText":
                    checkButtonText = item.GetComponent<TextMeshProUGUI>();
                    break;
                // Hides the panel and writes its localized texts. Child 0 must hold the title and
                // child 1's first child the restart label, so the hierarchy order matters.
                case "LoseScreen":
                    LoseScreen = item;
                    LoseScreen.gameObject.SetActive(false);
                    LoseScreen.GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_YouLose;
                    LoseScreen.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_Restart;
                    break;
                case "WinScreen":
                    WinScreen = item;
                    WinScreen.gameObject.SetActive(false);
                    WinScreen.GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_YouWin;
                    WinScreen.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_Restart;
                    break;


                case "HintOverlay":
                    HintOverlay = item.gameObject;
                    break;
                case "HintHeader":
                    HintHeader = item.GetComponent<TextMeshProUGUI>();
                    break;
                case "LevelPassedText":
                    LevelPassedText = item.GetComponent<TextMeshProUGUI>();
                    break;

                case "Code":
                    Code = item.gameObject;
                    break;
                case "InputCode":
                    inputField = item.GetComponent<TMP_InputField>();
                    // The placeholder label is expected at child 0 of child 0 of the input object.
                    ENTERCODE = item.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
                    break;
                case "HeaderText":
                    HeaderText = item.GetComponent<TextMeshProUGUI>();
                    break;
                case "DescriptionText":
                    DescriptionText = item.GetComponent<TMP_InputField>();
                    break;
                case "BeforeCode":
                    BeforeCodeText = item.GetComponent<TMP_InputField>();
                    break;
                case "AfterCode":
                    AfterCodeText = item.GetComponent<TMP_InputField>();
                    break;
                case "HintText":
                    HintText = item.GetComponent<TMP_InputField>();
                    break;

            }

            // These checks sit inside the loop, so they repeat on each pass once the objects are
            // found; the hint objects start hidden and only appear after a wrong answer.
            if (hintScreen != null)
            {
                hintScreen.SetActive(false);
                hintButton.SetActive(false);
            }
            if (levelPassedScreen != null)
            {
                levelPassedScreen.SetActive(false);
            }
        }

        // Must follow the loop, since it colors Header, ColoredLine and exitButton found there.
        SetHeaderColor();

        if (scoreText != null)
        {
            scoreText.text = languageFileSelector.LanguageUIFile.UI_Score + " 0";
        }

        // Runs after the lookups because it writes to and wires the components found above.
        UpdateInfo();

        // The exit button was stored as an Image; its Button on the same object gets the quit
        // listener.
        exitButton.GetComponent<Button>().onClick.AddListener(() => { ExitGame(); });
    }

    /// <summary>
    /// Hides the next button when the current level has reached the highest unlocked level,
    /// otherwise shows it. Example: currentLevel 2 and currentMaxLevel 2 hide it; after a pass
    /// raises the maximum to 3 it shows. Without a LevelManager it is shown.
    /// </summary>
    void NextButtonVisibility()
    {
        if (LevelManager.Instance != null && LevelManager.Instance.currentLevel >= LevelManager.Instance.currentMaxLevel)
        {
            if (nextButtonVisible == true)
            {
                nextButtonVisible = false;
                nextButton.gameObject.SetActive(false);
            }
        }
        else if (nextButtonVisible == false)
        {
            nextButtonVisible = true;
            nextButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the header, description and hint from the current level's LevelInfo and adds the
    /// button listeners. Called from Awake and from the A+U key combo in Update. Without a
    /// LevelManager only the next button's visibility is updated.
    /// </summary>
    void UpdateInfo()
    {
        if (LevelManager.Instance != null)
        {
            currentLevel = LevelManager.Instance.currentLevel;

            HeaderText.text = levelInfoList.levelInfoList[currentLevel].HeaderText;

            DescriptionText.text = levelInfoList.levelInfoList[currentLevel].Description;
            // Started by name, so the string must match the coroutine's method name.
            StartCoroutine("GetDescText");

            HintText.text = levelInfoList.levelInfoList[currentLevel].Hint;

            prevButton.onClick.AddListener(() => { GoToPrevLevel(); });

            nextButton.onClick.AddListener(() => { GoToNextLevel(); });


            hintButton.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { ShowHintScreen(); });

            levelPassedScreen.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { GoToNextLevel(); });

            LoseScreen.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { RestartLevel(); });
            WinScreen.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { RestartLevel(); });

            // Example: 8 levels give finalLevel 7. The value is pushed to LevelManager so both
            // sides share it.
            finalLevel = levelInfoList.levelInfoList.Count - 1;
            LevelManager.Instance.finalLevel = finalLevel;

            // Scenes with a "Code" object test the typed code. Level 0 without it turns the check
            // button into a start button. Other levels send "skiplevel", which TestInputField
            // treats as a pass.
            if (Code != null)
            {
                checkButtonText.text = languageFileSelector.LanguageUIFile.UI_TestTheCode;

                checkButton.onClick.AddListener(() => { TestInputField(inputField.text); });

                BeforeCodeText.text = levelInfoList.levelInfoList[currentLevel].BeforeCode;

                AfterCodeText.text = levelInfoList.levelInfoList[currentLevel].AfterCode;

            }
            else if (currentLevel == 0)
            {
                checkButtonText.text = languageFileSelector.LanguageUIFile.UI_StartTheGame;
                checkButton.onClick.AddListener(() => { GoToNextLevel(); });

            }
            else
            {
                checkButton.onClick.AddListener(() => { TestInputField("skiplevel"); });
            }

            ENTERCODE.text = languageFileSelector.LanguageUIFile.UI_ENTERCODE;
            HintHeader.text = languageFileSelector.LanguageUIFile.UI_HINT;
            LevelPassedText.text = languageFileSelector.LanguageUIFile.UI_LevelComplete;

        }

        NextButtonVisibility();
    }

    /// <summary>
    /// Waits 0.1 seconds of scaled time, then resets the offsets of the description field's child
    /// named "Text". Level index 6 gets its top edge moved down 90 units, and every other level
    /// gets zero insets.
    /// </summary>
    IEnumerator GetDescText()
    {
        yield return new WaitForSeconds(0.1f);

        RectTransform[] descText = DescriptionText.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform p in descText)
        {
            if (p.name == "Text")
            {
                if (currentLevel == 6)
                {
                    p.offsetMax = new Vector2(0, -90);
                }
                else
                {
                    p.offsetMax = new Vector2(0, 0);
                }
                p.offsetMin = new Vector2(0, 0);
            }
        }

    }

    /// <summary>
    /// Starts the shake only when isEnabled is true; the coroutine overload is chosen by its
    /// parameter list.
    /// </summary>
    public void Shake(float duration, bool isEnabled, float shakeStrength)
    {
        if (isEnabled)
            StartCoroutine(Shake(duration, shakeStrength));
    }

    /// <summary>
    /// Each frame offsets the camera by a random point in a sphere whose radius is the curve
    /// sampled at elapsed/duration, times shakeStrength. Example: duration 0.5, at 0.25 seconds the
    /// curve is read at 0.5. At the end the camera goes to the fixed position (0, 0, -10), not back
    /// to startPosition.
    /// </summary>
    IEnumerator Shake(float duration, float shakeStrength)
    {
        Vector3 startPosition = _mainCam.transform.position;

        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float strength = shakeCurve.Evaluate(elapsedTime / duration) * shakeStrength;
            _mainCam.transform.position = startPosition + Random.insideUnitSphere * strength;
            yield return null;
        }

        _mainCam.transform.position = new Vector3(0, 0, -10f);
    }

    /// <summary>
    /// A held plus U pressed this frame re-runs UpdateInfo.
    /// </summary>
    private void Update()
    {
        if (levelPassed == true)
        {
            if (levelPassedMessage == false)
            {
                ShowLevelPassedScreen();
            }
        }

        if (Input.GetKey(KeyCode.A) && Input.GetKeyDown(KeyCode.U))
        {
            UpdateInfo();
        }
    }

    public void ExitGame()
    {
        Debug.Log("Exiting Game");
        Application.Quit();
    }

    /// <summary>
    /// Shows the passed screen once and unlocks the next level only when the player is on the
    /// highest unlocked level and it is not the last. Example: level 3, max 3, final 7 sets max to
    /// 4; replaying level 1 with max 4 changes nothing.
    /// </summary>
    void ShowLevelPassedScreen()
    {
        levelPassedMessage = true;
        levelPassedScreen.SetActive(true);

        if (LevelManager.Instance != null && LevelManager.Instance.currentLevel == LevelManager.Instance.currentMaxLevel && LevelManager.Instance.currentLevel < finalLevel)
        {
            LevelManager.Instance.currentMaxLevel = currentLevel + 1; // Unlocks next level //
        }

        NextButtonVisibility();
    }

    /// <summary>
    /// Moves forward only while a next index exists. It raises currentMaxLevel if the new level
    /// lies beyond it, as with LevelManager's skip keys. Scene build order must match level order.
    /// </summary>
    public void GoToNextLevel()
    {
        if (LevelManager.Instance != null && LevelManager.Instance.currentLevel + 1 <= finalLevel)
        {
            LevelManager.Instance.currentLevel += 1;
            currentLevel = LevelManager.Instance.currentLevel;

            if (currentLevel > LevelManager.Instance.currentMaxLevel)
            {
                LevelManager.Instance.currentMaxLevel = currentLevel;
            }

            SceneManager.LoadScene(currentLevel);
        }
        else
        {
            Debug.Log("GoToNextLevel Failed");
        }
    }

    /// <summary>
    /// Moves back unless already at index 0.
    /// </summary>
    public void GoToPrevLevel()
    {
        if (LevelManager.Instance != null && LevelManager.Instance.currentLevel - 1 >= 0)
        {
            LevelManager.Instance.currentLevel -= 1;
            currentLevel = LevelManager.Instance.currentLevel;

            SceneManager.LoadScene(currentLevel);
        }
        else
        {
            Debug.Log("GoToPrevLevel Failed");
        }
    }

    /// <summary>
    /// Reloads the scene of the locally stored level index.
    /// </summary>
    public void GoToStartingLevel()
    {
        SceneManager.LoadScene(currentLevel);
    }

    /// <summary>
    /// Strips spaces, tabs and newlines so formatting does not affect matching; carriage returns
    /// stay. Example: "int x = 5;\n" becomes "intx=5;".
    /// </summary>
    string noSpaceText(string targetText)
    {
        targetText = targetText.Replace(" ", "");
        targetText = targetText.Replace("\t", "");
        return targetText.Replace("\n", "");
    }

    // This function can be called back from buttons
    public void TestInputField(string inputFieldText)
    {
        // Both the input and each stored answer are stripped the same way before comparing.
        string newText = noSpaceText(inputFieldText);

        bool decision = (newText == noSpaceText(levelInfoList.levelInfoList[currentLevel].Answer1) || newText == noSpaceText(levelInfoList.levelInfoList[currentLevel].Answer2) || newText == noSpaceText(levelInfoList.levelInfoList[currentLevel].Answer3));

        // Without a LevelManager no result is shown.
        if (LevelManager.Instance != null)
        {
            // On a pass: green button and success text, both hint objects hidden, reward sent,
            // overlay hidden. levelPassed then lets Update show the passed screen.
            if (decision == true || newText == "skiplevel")
            {
                checkButtonText.text = languageFileSelector.LanguageUIFile.UI_Success;
                checkButton.GetComponent<Image>().color = Color.green;
                levelPassed = true;
                if (hintButton.activeInHierarchy == true)
                {
                    hintButton.SetActive(false);
                }
                if (hintScreen.activeInHierarchy == true)
                {
                    hintScreen.SetActive(false);
                }
                AssignPlayerReward(true);
                HintOverlay.SetActive(false);
            }
            else
            {
                // On a miss: red button and retry text. The hint button appears with its "see
                // answer" label, any passed screen is hidden, and the overlay is shown.
                checkButton.GetComponent<Image>().color = Color.red;
                checkButtonText.text = languageFileSelector.LanguageUIFile.UI_CheckCodeAgain;

                if (hintButton.activeInHierarchy == false)
                {
                    hintButton.SetActive(true);
                    hintButton.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_ClickHereToSeeAnswer;
                }

                if (levelPassedScreen.activeInHierarchy == true)
                {
                    levelPassedScreen.SetActive(false);
                }

                AssignPlayerReward(false);

                HintOverlay.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Toggles the hint screen and swaps the hint button's label to match the new state.
    /// </summary>
    public void ShowHintScreen()
    {
        if (hintScreen.activeInHierarchy == false)
        {
            hintScreen.SetActive(true);
            hintButton.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_ClickHereToHideAnswer;
        }
        else
        {
            hintScreen.SetActive(false);
            hintButton.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = languageFileSelector.LanguageUIFile.UI_ClickHereToSeeAnswer;
        }
    }

    /// <summary>
    /// Resets the current mini-game, then restores Time.timeScale to 1, which the win and lose
    /// screens set to 0, and hides both screens.
    /// </summary>
    public void RestartLevel()
    {
        switch (GameNo)
        {
            case 3:
                GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().GetBall();
                BrickFormationCreator.Instance.GenerateFormation();
                break;
            case 4:
                GameObject.Find("Player").GetComponent<OBREVAN.AsteroidShooter.PlayerController>().ResetPlayer();
                AsteroidManager.Instance.SpawnAsteroids(AsteroidManager.Instance.asteroidCount);
                score = 0;
                if (scoreText != null)
                {
                    scoreText.text = languageFileSelector.LanguageUIFile.UI_Score + " 0";
                }
                break;
        }

        Time.timeScale = 1f;
        LoseScreen.gameObject.SetActive(false);
        WinScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes the answer result to the Reward method of the player object named "Player", chosen by
    /// GameNo.
    /// </summary>
    void AssignPlayerReward(bool isTrue)
    {
        switch (GameNo)
        {
            case 3:
                GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().Reward(isTrue);
                break;
            case 4:
                GameObject.Find("Player").GetComponent<OBREVAN.AsteroidShooter.PlayerController>().Reward(isTrue);
                break;
        }
    }
    /// <summary>
    /// RGB header color per game: (1, 0.5, 0) for 3, (0.6, 0, 1) for 4, black otherwise.
    /// </summary>
    void SetHeaderColor()
    {
        Color color = Color.black;
        switch (GameNo)
        {
            case 3:
                color = new Color(1f, 0.5f, 0, 1);
                break;
            case 4:
                color = new Color(0.6f, 0, 1, 1);
                break;
        }

        Header.color = color;
        ColoredLine.color = color;
        exitButton.color = color;
    }

    /// <summary>
    /// Shows the lose screen and freezes time when the player's RewardLevel reaches the game's
    /// threshold: 10 for game 3, 7 for game 4. For any other GameNo both values stay 0, so the
    /// screen shows at once. Otherwise in brick-breaker demo mode it relaunches the ball and
    /// rebuilds the bricks.
    /// </summary>
    public void ActivateLoseScreen()
    {
        int FinalReward = 0;
        int tempReward = 0;
        bool demoMode = false;
        switch (GameNo)
        {
            case 3:
                FinalReward = 10; // Game3 Hit 10 Bricks
                tempReward = GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().RewardLevel;
                demoMode = GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().demoMode;
                break;
            case 4:
                FinalReward = 7; // Game4 Hit 7 Asteroids
                tempReward = GameObject.Find("Player").GetComponent<OBREVAN.AsteroidShooter.PlayerController>().RewardLevel;
                break;
        }
        if (tempReward >= FinalReward)
        {
            LoseScreen.gameObject.SetActive(true);
            Time.timeScale = 0f;
        }
        else if (demoMode == true)
        {
            GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().DemoReleaseBall();
            BrickFormationCreator.Instance.GenerateFormation();
        }
    }
    /// <summary>
    /// Same pattern as ActivateLoseScreen, with thresholds 9 for game 3 and 99 for game 4.
    /// </summary>
    public void ActivateWinScreen()
    {
        int FinalReward = 0;
        int tempReward = 0;
        bool demoMode = false;
        switch (GameNo)
        {
            case 3:
                FinalReward = 9; // Game3 Clear the Board 
                tempReward = GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().RewardLevel;
                demoMode = GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().demoMode;
                break;
            case 4:
                FinalReward = 99; // Game4 Clear the Board
                tempReward = GameObject.Find("Player").GetComponent<OBREVAN.AsteroidShooter.PlayerController>().RewardLevel;
                break;
        }
        if (tempReward >= FinalReward)
        {
            WinScreen.gameObject.SetActive(true);
            Time.timeScale = 0f;
        }
        else if (demoMode == true)
        {
            GameObject.Find("Player").GetComponent<OBREVAN.BrickBreaker.PlayerController>().DemoReleaseBall();
            BrickFormationCreator.Instance.GenerateFormation();
        }
    }
    /// <summary>
    /// Adds 50 points only when the asteroid player's RewardLevel is at least 9. Example:
    /// RewardLevel 9 on the first call gives a score of 50. It assumes the player carries the
    /// AsteroidShooter controller.
    /// </summary>
    public void UpdateScore()
    {
        int FinalReward = 9;

        if (scoreText != null)
        {
            if (GameObject.Find("Player").GetComponent<OBREVAN.AsteroidShooter.PlayerController>().RewardLevel >= FinalReward)
            {
                score += 50;
                scoreText.text = languageFileSelector.LanguageUIFile.UI_Score + score;
            }
        }
    }
}

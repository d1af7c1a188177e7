/*
 * Checks the level screens shared by both courses: texts and colours from the language files,
 * answer checking, hints, moving between levels by buttons and keys, and quitting. Objects are
 * found by name in the current scene. The assembly attribute runs tests one at a time, because the
 * engine keeps scene objects, clocks and keys in static fields that every test drives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ship = OBREVAN.AsteroidShooter.PlayerController;
using Paddle = OBREVAN.BrickBreaker.PlayerController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The levels' screens and the moves between them, in the example's scenes.
public class LessonTests
{
    internal static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    internal static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    /// <summary>
    /// A screen counts as open when GameObject.Find returns an object of that name.
    /// </summary>
    internal static bool Open(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Takes the first paddle found, so the brick breaker scene must already be loaded.
    /// </summary>
    internal static Paddle Paddle => Object.FindObjectsOfType<Paddle>()[0];
    internal static UITexts Words => GameManager.Instance.languageFileSelector.LanguageUIFile;
    static int Level => LevelManager.Instance.currentLevel;

    // The course started and its level 1 loaded through the start screen's button.
    internal static void StartAtLevel1(string course, int seed = 1)
    {
        Scenes.Start(course, seed);
        // The start screen's check button moves the course to level 1.
        Program.Do("click checkButton");
    }

    [Theory]
    [InlineData("brickbreaker", "Clear the Board", 1f, 0.5f, 0f)]
    [InlineData("asteroids", "Watch Out", 0.6f, 0f, 1f)]
    public void LevelScreenIsFilledFromTheLanguageFile(string course, string header, float r, float g, float b)
    {
        StartAtLevel1(course);
        // Entry 1 of levelInfoList is level 1's entry, since level 0 also exists.
        LevelInfo info = GameManager.Instance.languageFileSelector.LanguageDynamicFile.levelInfoList[1];
        Assert.Equal(header, Text("HeaderText"));
        Assert.Equal(info.Description, Find<TMP_InputField>("DescriptionText").text);
        Assert.Equal(info.BeforeCode, Find<TMP_InputField>("BeforeCode").text);
        Assert.Equal(info.AfterCode, Find<TMP_InputField>("AfterCode").text);
        Assert.Equal(Words.UI_TestTheCode, Text("checkButtonText"));
        Assert.Equal("Enter the missing line...", Text("Placeholder"));
        // The header and the exit button share the course's colour: orange for brick breaker and
        // purple for asteroids.
        Assert.Equal(new Color(r, g, b, 1), Find<Image>("Header").color);
        Assert.Equal(new Color(r, g, b, 1), Find<Image>("exitButton").color);
    }

    [Fact]
    public void RightAnswerInAnyFormPassesTheLevel()
    {
        StartAtLevel1("brickbreaker");
        // A leading space, a line break, a tab, spaces before the parentheses and a missing
        // semicolon are all still accepted as the right answer.
        Find<TMP_InputField>("InputCode").text = " GameManager.Instance\n\t.ActivateWinScreen ( )";
        Program.Do("click checkButton");
        Assert.Equal("Success!", Text("checkButtonText"));
        Assert.Equal(Color.green, Find<Image>("checkButton").color);
        Assert.True(Open("levelPassedScreen") && Open("nextButton"));
        // Passing unlocks level 2 and sets the paddle's reward level to 9.
        Assert.Equal(2, LevelManager.Instance.currentMaxLevel);
        Assert.Equal(9, Paddle.RewardLevel);
    }

    [Fact]
    public void WrongAnswerAsksAgainAndOffersTheHint()
    {
        StartAtLevel1("asteroids");
        // The brick breaker answer is wrong here. The hint shows that this level wants
        // ActivateLoseScreen.
        Program.Do("type GameManager.Instance.ActivateWinScreen();");
        Program.Do("click checkButton");
        Assert.Equal(Words.UI_CheckCodeAgain, Text("checkButtonText"));
        Assert.Equal(Color.red, Find<Image>("checkButton").color);
        Assert.True(Open("hintButton") && Open("HintOverlay"));
        Assert.False(Open("levelPassedScreen") || Open("nextButton"));
        Assert.Equal(1, LevelManager.Instance.currentMaxLevel);
        // A wrong answer leaves the ship at reward level 6.
        Assert.Equal(6, Ship.Instance.RewardLevel);

        Program.Do("click showHintButton");
        Assert.True(Open("hintScreen"));
        Assert.Equal("The missing line is: GameManager.Instance.ActivateLoseScreen();", Find<TMP_InputField>("HintText").text);
        Assert.Equal(Words.UI_ClickHereToHideAnswer, Text("showHintText"));
        // The same button shows the answer and hides it again, switching its label each time.
        Program.Do("click showHintButton");
        Assert.False(Open("hintScreen"));
        Assert.Equal(Words.UI_ClickHereToSeeAnswer, Text("showHintText"));
    }

    [Fact]
    public void ButtonsMoveBetweenTheUnlockedLevels()
    {
        StartAtLevel1("brickbreaker");
        Assert.Equal(1, Level);
        // The next button stays hidden until level 1 is passed, and the previous button stops at
        // level 0.
        Assert.False(Open("nextButton"));
        Program.Do("click prevButton");
        Assert.Equal(0, Level);
        Program.Do("click prevButton");
        Assert.Equal(0, Level);
        Program.Do("click nextButton");
        Assert.Equal(1, Level);

        Program.Do("type GameManager.Instance.ActivateWinScreen();");
        Program.Do("click checkButton");
        Program.Do("click continueButton");
        Assert.Equal(2, Level);
        Assert.Equal("Don't Miss the Ball", Text("HeaderText"));
        Assert.False(Open("levelPassedScreen"));
    }

    [Fact]
    public void KeysSkipAndRefreshAndTheLastLevelIsFinal()
    {
        StartAtLevel1("brickbreaker");
        // Each RightShift+RightControl+K skips a level, going from 1 to 2 to 3. Level 3 has no
        // code panel.
        Program.Do("press RightShift+RightControl+K");
        Program.Do("press RightShift+RightControl+K");
        Assert.Equal(3, Level);
        Assert.False(Open("Code"));

        // The header is emptied first, so the check proves that A+U fills it in again.
        Find<TextMeshProUGUI>("HeaderText").text = "";
        Program.Do("press A+U");
        Assert.Equal("The End", Text("HeaderText"));

        // On the last level, checking passes with nothing typed, and continue stays on level 3.
        Program.Do("click checkButton");
        Assert.True(Open("levelPassedScreen"));
        Program.Do("click continueButton");
        Assert.Equal(3, Level);

        GameManager.Instance.GoToStartingLevel();
        // A tenth of a second after going to the starting level, the level is still 3 and the
        // passed screen is closed.
        Program.Do("run 0.1");
        Assert.Equal(3, Level);
        Assert.False(Open("levelPassedScreen"));
    }

    [Fact]
    public void ExitButtonQuits()
    {
        Scenes.Start("asteroids");
        bool quit = false;
        // Application.Quit raises quitting, so this handler sees the exit button's click.
        Application.quitting += () => quit = true;
        Program.Do("click exitButton");
        Assert.True(quit);
    }
}

/*
 * Drives the brick breaker course's scenes and checks how the board is built, random board ranges,
 * brick damage, the paddle and ball, the win and lose screens by reward level, the self-playing
 * demo, and the final level's settings. Bricks are read as children of the BrickFormationCreator
 * singleton and the paddle through LessonTests, so indexes follow creation order. Tests needing
 * the screens first pass level 1, which leaves the paddle at reward level 9.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LessonTests;

// The Brick Breaker course's game, in the example's scenes.
public class BrickBreakerTests
{
    static BrickFormationCreator Board => BrickFormationCreator.Instance;
    static BrickController[] Bricks => Board.GetComponentsInChildren<BrickController>();

    /// <summary>
    /// ActivateWinScreen is level 1's right answer, as LessonTests shows, so this unlocks level 2
    /// and raises the paddle's reward level to 9.
    /// </summary>
    static void PassLevel1()
    {
        StartAtLevel1("brickbreaker");
        Program.Do("type GameManager.Instance.ActivateWinScreen();");
        Program.Do("click checkButton");
    }

    [Fact]
    public void BoardHasRowsByColumnsOfBricksWithMaterialsInTurn()
    {
        Scenes.Start("brickbreaker");
        // The starting board is 24 bricks, three rows of eight, and each brick has 2 health.
        Assert.Equal(24, Bricks.Length);
        Assert.Equal(24, Board.remaininBricksCount);
        Assert.All(Bricks, brick => Assert.Equal(2, brick.health));
        // Materials repeat every five bricks: brick 5 uses Brick0 again, and brick 23 uses Brick3.
        Assert.Equal(Enumerable.Range(0, 24).Select(i => "Brick" + i % 5), Bricks.Select(b => b.GetComponent<SpriteRenderer>().sharedMaterial.name));
        Assert.Equal(-7, Bricks[0].transform.position.x, 3);
        Assert.Equal(4.3f, Bricks[1].transform.position.y, 3);

        Board.rows = 2;
        // generateFormation is non-public, so reflection sets it. The next frame then rebuilds the
        // board with 2 rows of 8, which is 16 bricks.
        typeof(BrickFormationCreator).GetField("generateFormation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Board, true);
        Program.Do("run 0");
        Assert.Equal(16, Bricks.Length);
    }

    [Fact]
    public void RandomValuesStayInTheirRanges()
    {
        // Seed 7 fixes all thirty random draws, so failures repeat.
        Scenes.Start("brickbreaker", 7);
        Board.randomValues = true;
        for (int i = 0; i < 30; i++)
        {
            Board.GenerateFormation();
            Assert.Contains(Board.rowDifference, new[] { 0f, 1f });
            Assert.Contains(Board.yDistance, new[] { 0.5f, 1f });
            // Rows can reach 6 only when rows are 0.5 apart, and columns can reach 9 only without
            // a row offset. The count must always be rows × columns.
            Assert.InRange(Board.rows, 3, Board.yDistance == 0.5f ? 6 : 3);
            Assert.InRange(Board.columns, 7, Board.rowDifference == 0 ? 9 : 8);
            Assert.InRange(Board.materialType, 0, 4);
            Assert.Equal(Board.rows * Board.columns, Board.remaininBricksCount);
        }
    }

    [Fact]
    public void DamageBouncesABrickUntilItsLastHitDestroysIt()
    {
        Scenes.Start("brickbreaker");
        BrickController brick = Bricks[0];
        Vector3 scale = brick.transform.localScale;
        // The first of two hits leaves 1 health and squashes the brick. Its scale is back to
        // normal 0.2 seconds later.
        brick.Damage(1, true);
        Assert.Equal(1, brick.health);
        Assert.True(brick.transform.localScale.x < scale.x);
        Program.Do("run 0.2");
        Assert.Equal(scale, brick.transform.localScale);

        // The last hit slows time to 0.1, spawns an explosion and moves the camera off (0, 0,
        // -10). Because Time.time advances by step × timeScale, the half real second below passes
        // at most 0.05 seconds of game time. Yet time, the camera and the count all recover.
        brick.Damage(1, true);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        Program.Do("run 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(brick == null);
        Assert.Equal(23, Board.remaininBricksCount);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);

        Bricks[1].health = 1;
        // With the flag false, the count drops to 22 at once, and the brick is gone after the next
        // frame. No further explosion object is found.
        Bricks[1].Damage(1, false);
        Assert.Equal(22, Board.remaininBricksCount);
        Program.Do("run 0");
        Assert.Equal(22, Bricks.Length);
        Assert.Null(GameObject.Find("Explosion(Clone)(Clone)"));
    }

    [Fact]
    public void PaddleStaysWithinItsBorderAndSpaceLaunchesTheBallIntoABrick()
    {
        StartAtLevel1("brickbreaker");
        // Two seconds of RightArrow stop the paddle at its border of 10. Until launch, the ball
        // rides 0.4 above the paddle.
        Program.Do("run 2 RightArrow");
        Assert.InRange(Paddle.transform.position.x, 9.9f, 10);
        Program.Do("run 1");
        Assert.Equal(Paddle.transform.position + new Vector3(0, 0.4f, 0), Paddle.ball.position);

        Program.Do("press Space");
        // Placed 1 unit below brick 4, the launched ball breaks it within 0.3 seconds. That leaves
        // 4 of level 1's 5 bricks, and the ball ends up below brick 3.
        Paddle.ball.position = Bricks[4].transform.position + new Vector3(0, -1, 0);
        Program.Do("run 0.3");
        Assert.Equal(4, Board.remaininBricksCount);
        Assert.True(Paddle.ball.position.y < Bricks[3].transform.position.y);
    }

    [Fact]
    public void ClearedBoardWinsFromRewardLevel9AndRestartMakesANewBoard()
    {
        PassLevel1();
        Program.Do("press Space");
        // One hit each clears the level 1 board. The win screen then stops time and puts the ball
        // back on the paddle.
        foreach (BrickController brick in Bricks) brick.Damage(1, true);
        Program.Do("run 0.5");
        Assert.True(Open("WinScreen"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Paddle.transform.position + new Vector3(0, 0.4f, 0), Paddle.ball.position);

        Program.Do("click restartButton");
        Assert.False(Open("WinScreen"));
        Assert.Equal(1f, Time.timeScale);
        // Restarting builds a fresh 5-brick level 1 board.
        Assert.Equal(5, Board.remaininBricksCount);
    }

    [Fact]
    public void MissedBallLosesOnlyFromRewardLevel10()
    {
        PassLevel1();
        Program.Do("press Space");
        Paddle.ball.position = new Vector3(0, -8, 0);
        Program.Do("run 0");
        // At reward level 9, a ball that falls to y = -8 is not a loss; at 10 it opens the lose
        // screen.
        Assert.False(Open("LoseScreen"));

        Paddle.RewardLevel = 10;
        Program.Do("press Space");
        Paddle.ball.position = new Vector3(0, -8, 0);
        Program.Do("run 0");
        Assert.True(Open("LoseScreen"));
        Assert.Equal(0f, Time.timeScale);
        Program.Do("click restartButton");
        Assert.False(Open("LoseScreen"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DemoPlaysByItselfAndStartsAgainInsteadOfTheScreens()
    {
        Scenes.Start("brickbreaker", 1);
        // Without an answer, the scene plays itself for 20 seconds, breaking bricks and moving the
        // paddle.
        Program.Do("run 20");
        Assert.True(Board.remaininBricksCount < 24);
        Assert.NotEqual(0, Paddle.transform.position.x);

        Bricks[0].Damage(1, false);
        GameManager.Instance.ActivateLoseScreen();
        GameManager.Instance.ActivateWinScreen();
        // During the demo, neither screen opens. Within 0.2 seconds the demo rebuilds all 24
        // bricks and relaunches the ball above the paddle.
        Assert.False(Open("LoseScreen") || Open("WinScreen"));
        Program.Do("run 0.2");
        Assert.Equal(24, Board.remaininBricksCount);
        Assert.True(Paddle.ball.position.y > Paddle.transform.position.y + 1);
    }

    [Fact]
    public void TheEndSettingsChangeTheGameWithinTheirRanges()
    {
        StartAtLevel1("brickbreaker");
        // Two skips reach level 3, whose settings are set by name.
        Program.Do("press RightShift+RightControl+K");
        Program.Do("press RightShift+RightControl+K");
        Program.Do("set MaxDistance 5");
        Program.Do("set SmoothSpeed 50");
        Program.Do("set Health 3");
        Assert.Equal(5, Paddle.borderX);
        Assert.Equal(50, Paddle.LerpSpeed);
        Assert.All(Bricks, brick => Assert.Equal(3, brick.health));
        Assert.False(Open("WarningText"));

        // MaxDistance 21 shows a warning that clears within 1.1 seconds and leaves the border at
        // 10. SmoothSpeed -1 gives a speed of 10, and Health -1 gives bricks 1 health.
        Program.Do("set MaxDistance 21");
        Assert.True(Open("WarningText"));
        Assert.Equal(10, Paddle.borderX);
        Program.Do("run 1.1");
        Assert.False(Open("WarningText"));
        Program.Do("set SmoothSpeed -1");
        Program.Do("set Health -1");
        Assert.Equal(10, Paddle.LerpSpeed);
        Assert.All(Bricks, brick => Assert.Equal(1, brick.health));

        Program.Do("set RowsCount 2");
        Program.Do("set ColumnsCount 4");
        Program.Do("set AlternatingRows 1");
        Program.Do("set DistanceBetweenRows 0.9");
        Program.Do("click Regenerate");
        // AlternatingRows 1 becomes a row offset of 0.5. Regenerate rebuilds the board at 2 × 4 =
        // 8 bricks.
        Assert.Equal((2, 4, 0.5f, 0.9f), (Board.rows, Board.columns, Board.rowDifference, Board.yDistance));
        Assert.Equal(8, Board.remaininBricksCount);
        Program.Do("set Randomize true");
        Assert.True(Board.randomValues);
    }
}

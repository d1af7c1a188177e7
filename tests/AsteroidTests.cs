/*
 * Drives the asteroid course's scenes through Program.Do with fixed random seeds and checks the
 * spawned field, missile hits by reward level, ship collisions and the lose screen, the arrow and
 * space controls, and wrapping around the view. Objects are reached through the AsteroidManager
 * and PlayerController singletons. The view bounds used throughout are a half-height of 7 and a
 * half-width of 7 × 16/9 = 14 × 8/9 ≈ 12.44. These are what ViewportToWorldPoint gives for a
 * camera of orthographic size 7 at its 16/9 aspect.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static LessonTests;
using Ship = OBREVAN.AsteroidShooter.PlayerController;

// The Asteroid Shooter course's game, in the example's scenes.
public class AsteroidTests
{
    /// <summary>
    /// Children come in the manager's child order, so indexes such as Asteroids[0] and the Sizes
    /// string follow spawn order.
    /// </summary>
    static AsteroidMover[] Asteroids => AsteroidManager.Instance.GetComponentsInChildren<AsteroidMover>();
    static string Sizes => string.Join(" ", Asteroids.Select(a => a.size));
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} ~ {actual}");

    [Fact]
    public void FieldIsSpawnedInTheViewAtTheStartAndOnCtrlQ()
    {
        StartAtLevel1("asteroids");
        // With seed 1, the field is three size-3 and two size-1 asteroids.
        Assert.Equal("3 3 3 1 1", Sizes);
        // Each asteroid's sprite child is scaled 0.2 per size unit, so a size-3 asteroid has a
        // scale of 0.6.
        Assert.All(Asteroids, a => Assert.Equal(0.2f * a.size, a.transform.GetChild(0).localScale.x, 3));
        // Every asteroid must lie inside the view (|x| ≤ 12.44, |y| ≤ 7) and on the z = 0 plane.
        Assert.All(Asteroids, a => Assert.True(Mathf.Abs(a.transform.position.x) <= 14f * 8 / 9 && Mathf.Abs(a.transform.position.y) <= 7 && a.transform.position.z == 0));
        AsteroidMover first = Asteroids[0];
        Vector3 start = first.transform.position;
        Program.Do("run 0.5");
        Assert.NotEqual(start, first.transform.position);
        Assert.NotEqual(0, first.transform.GetChild(0).rotation.eulerAngles.z);

        // Control+Q replaces the field: the old asteroid compares equal to null once its
        // destruction is done at the end of the frame, and new asteroids of the same sizes take
        // its place.
        Program.Do("press LeftControl+Q");
        Assert.True(first == null);
        Assert.Equal("3 3 3 1 1", Sizes);
        AsteroidManager.Instance.mediumAsteroids = 1;
        AsteroidManager.Instance.smallAsteroids = 1;
        AsteroidManager.Instance.DemoAsteroids(3);
        Assert.Equal("7 3 3 2 1", Sizes);
    }

    [Theory]
    [InlineData(7, 0, "3 3 3 1 1", "Score: 0")]
    [InlineData(8, 0, "3 3 1 1", "Score: 0")]
    [InlineData(9, 0, "3 3 1 1 2 2", "Score: 0")]
    [InlineData(10, 4, "3 3 3 1 3", "Score:50")]
    public void MissileHitsByRewardLevel(int rewardLevel, int target, string sizes, string score)
    {
        // A zero-second frame lets the scene's Start code build the field before the reward level
        // is changed.
        Scenes.Start("asteroids", 2);
        Program.Do("run 0");
        Ship.Instance.RewardLevel = rewardLevel;
        AsteroidMover hit = Asteroids[target];
        // The missile is placed on the target, so the next frame's contact pass sees a new overlap
        // between objects under different roots and sends OnTriggerEnter2D to both.
        Object.Instantiate(Ship.Instance.missilePrefab, hit.transform.position, Quaternion.identity);
        Program.Do("run 0");
        // At reward level 7 nothing happens and the missile stays. At 8 the target and missile are
        // both removed. At 9, two size-2 asteroids are also added. At 10, target 4 is replaced in
        // the sizes and the score becomes 50.
        Assert.Equal(sizes, Sizes);
        Assert.Equal(rewardLevel >= 8, hit == null);
        Assert.Equal(rewardLevel >= 8 ? 0 : 1, Object.FindObjectsOfType<MissileMover>().Length);
        Assert.Equal(score, GameManager.Instance.scoreText.text);
    }

    [Fact]
    public void ShipHitLosesFromRewardLevel7AndRestartBringsTheLevelBack()
    {
        StartAtLevel1("asteroids", 2);
        Ship.Instance.transform.position = Asteroids[0].transform.position;
        Program.Do("run 0");
        // At the reward level reached by only starting level 1, touching an asteroid does not
        // lose.
        Assert.False(Open("LoseScreen"));

        Program.Do("type GameManager.Instance.ActivateLoseScreen();");
        Program.Do("click checkButton");
        AsteroidMover first = Asteroids[0];
        // A new ship–asteroid pair starts a new contact. Staying on the first asteroid would not,
        // because a trigger fires only when an overlap begins.
        Ship.Instance.transform.position = Asteroids[1].transform.position;
        Program.Do("run 0.5");
        Assert.True(Open("LoseScreen"));
        // A time scale of 0 makes each frame's deltaTime 0, so the next half second moves nothing.
        Assert.Equal(0f, Time.timeScale);
        Vector3 paused = Asteroids[1].transform.position;
        Program.Do("run 0.5");
        Assert.Equal(paused, Asteroids[1].transform.position);

        Program.Do("click restartButton");
        Assert.False(Open("LoseScreen"));
        Assert.Equal(1f, Time.timeScale);
        // Restarting destroys the old field and spawns the seeded one again with the score reset.
        Assert.True(first == null);
        Assert.Equal("3 3 3 1 1", Sizes);
        Assert.Equal("Score: 0", GameManager.Instance.scoreText.text);
    }

    [Fact]
    public void ArrowsTurnAndMoveTheShipAndSpaceFiresMissilesThatExpire()
    {
        Scenes.Start("asteroids", 1);
        Program.Do("run 0.5 RightArrow");
        // Half a second of RightArrow turns the ship by -90°, which is 180° per second.
        Assert.Equal(270, Ship.Instance.transform.rotation.eulerAngles.z, 1);
        Program.Do("run 0.5 UpArrow");
        // Half a second of UpArrow along the new facing moves the ship 2.5 units, which is 5 units
        // per second.
        Near(new Vector3(2.5f, 0, 0), Ship.Instance.transform.position);

        Program.Do("press Space");
        MissileMover missile = Object.FindObjectsOfType<MissileMover>().Single();
        Program.Do("run 0.5");
        // The missile passes x = 7 within half a second and is destroyed before one second has
        // passed.
        Assert.True(missile.transform.position.x > 7);
        Program.Do("run 0.5");
        Assert.True(missile == null);

        Ship.Instance.ResetPlayer();
        Near(new Vector3(), Ship.Instance.transform.position);
        Assert.Equal(0, Ship.Instance.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void ObjectsWrapAroundTheViewAndGhostsStandAViewAway()
    {
        Scenes.Start("asteroids", 1);
        Program.Do("run 0");
        Ship.Instance.transform.position = new Vector3(12.5f, 3, 0);
        Program.Do("run 0");
        // Past the right edge at 12.5, the ship reappears at the left edge, -14 × 8 / 9.
        Near(new Vector3(-14f * 8 / 9, 3, 0), Ship.Instance.transform.position);

        Transform asteroid = Asteroids[0].transform;
        Vector3 sprite = asteroid.GetChild(0).position, width = new Vector3(28f * 8 / 9, 0, 0), height = new Vector3(0, 14, 0);
        // Besides its sprite, each asteroid has four ghost copies, offset by one full view width
        // (28 × 8 / 9 ≈ 24.89) or height (14) in each direction.
        Assert.Equal(5, asteroid.childCount);
        Near(sprite + width, asteroid.GetChild(1).position);
        Near(sprite - width, asteroid.GetChild(2).position);
        Near(sprite + height, asteroid.GetChild(3).position);
        Near(sprite - height, asteroid.GetChild(4).position);
    }
}

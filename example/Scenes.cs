// The host's part that the Unity editor would hold: the course's level data and each level's scene, with its objects, prefabs and inspector values.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ship = OBREVAN.AsteroidShooter.PlayerController;
using Paddle = OBREVAN.BrickBreaker.PlayerController;

/// <summary>
/// Builds every level in code, the way a scene asset would. Objects get the names the scripts and
/// Program pass to GameObject.Find, and inspector values are set directly.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Length of one frame in seconds, used by Start and by Program.Do.
    /// </summary>
    public const float Step = 1f / 60;
    /// <summary>
    /// Index 0 is the brick breaker; Start compares the course with Courses[0].
    /// </summary>
    public static readonly string[] Courses = { "brickbreaker", "asteroids" };
    /// <summary>
    /// Level data read in Start. Build reads it and hands it to each scene's GameManager.
    /// </summary>
    static LevelInfoListSelector language;

    // Loads the course's level data, registers a scene builder for each level and loads scene 0.
    public static void Start(string course, int? seed = null)
    {
        // Resetting first drops the objects, scene builders and listeners of any earlier Start.
        Engine.Reset();
        // Seeding before any object exists makes the same seed give the same Random draws.
        if (seed != null) Random.InitState(seed.Value);
        bool bricks = course == Courses[0];
        // The JSON file is read from the program's own output folder.
        string file = Path.Combine(System.AppContext.BaseDirectory, bricks ? "BrickBreaker.json" : "AsteroidShooter.json");
        // IncludeFields lets System.Text.Json fill public fields as well as properties.
        language = JsonSerializer.Deserialize<LevelInfoListSelector>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
        for (int level = 0; level < language.LanguageDynamicFile.levelInfoList.Count; level++)
        {
            // A fresh copy for each iteration. A lambda capturing the for variable itself would
            // see the final count.
            int scene = level;
            Engine.Scenes[scene] = () => Build(bricks, scene);
        }
        // LoadScene only records the request. The Frame after it builds scene 0 and runs its Awake
        // and Start.
        SceneManager.LoadScene(0);
        Engine.Frame(Step);
    }

    static GameObject Make(string name, GameObject parent, params System.Type[] components)
    {
        var made = new GameObject(name, components);
        // Passing false keeps the local position and scale as given; a null parent leaves a root
        // object.
        made.transform.SetParent(parent?.transform, false);
        return made;
    }

    static GameObject UI(string name, GameObject parent, params System.Type[] components) => Make(name, parent, components.Append(typeof(RectTransform)).ToArray());

    // An inspector value the scripts keep private.
    static void Serialized(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    static void Build(bool bricks, int level)
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera));
        // The tag lets Camera.main find it. Size 7 at the stub's 16/9 aspect shows x from about
        // -12.44 to 12.44 and y from -7 to 7, which are the walls the ball bounces off.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<Camera>().orthographicSize = 7;
        Make("LevelManager", null, typeof(LevelManager));

        GameObject canvas = UI("Canvas", null);
        // Inner calls run first, so the parent (here Header) exists before its child.
        UI("HeaderText", UI("Header", canvas, typeof(Image)), typeof(TextMeshProUGUI));
        UI("ColoredLine", canvas, typeof(Image));
        UI("exitButton", canvas, typeof(Image), typeof(Button));
        UI("Text", UI("DescriptionText", canvas, typeof(TMP_InputField)));
        // Only levels with an expected answer get the code template parts.
        if (language.LanguageDynamicFile.levelInfoList[level].Answer1 != "")
        {
            GameObject code = UI("Code", canvas);
            UI("BeforeCode", code, typeof(TMP_InputField));
            UI("AfterCode", code, typeof(TMP_InputField));
        }
        UI("Placeholder", UI("Text Area", UI("InputCode", canvas, typeof(TMP_InputField))), typeof(TextMeshProUGUI));
        UI("checkButtonText", UI("checkButton", canvas, typeof(Button), typeof(Image)), typeof(TextMeshProUGUI));
        UI("prevButton", canvas, typeof(Button));
        UI("nextButton", canvas, typeof(Button)).SetActive(false);
        UI("showHintText", UI("showHintButton", UI("hintButton", canvas), typeof(Button)), typeof(TextMeshProUGUI));
        GameObject hint = UI("hintScreen", canvas);
        UI("HintHeader", hint, typeof(TextMeshProUGUI));
        UI("HintText", hint, typeof(TMP_InputField));
        UI("HintOverlay", canvas).SetActive(false);
        GameObject passed = UI("levelPassedScreen", canvas);
        UI("continueButton", passed, typeof(Button));
        UI("LevelPassedText", passed, typeof(TextMeshProUGUI));
        foreach (string screen in new[] { "LoseScreen", "WinScreen" })
        {
            GameObject shown = UI(screen, canvas);
            UI(screen + "Text", shown, typeof(TextMeshProUGUI));
            UI("restartText", UI("restartButton", shown, typeof(Button)), typeof(TextMeshProUGUI));
        }

        var manager = Make("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        // Program.Screen branches on 3 to print the paddle and bricks instead of the ship.
        manager.GameNo = bricks ? 3 : 4;
        manager.languageFileSelector = language;
        // In the stub curve this falls linearly from 1 at time 0 to 0 at time 1.
        manager.shakeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        if (bricks)
        {
            BuildBrickBreaker(level, canvas);
        }
        else
        {
            // Only the asteroid course has a score text, and Screen prints it only when it is set.
            manager.scoreText = UI("Score", canvas, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            BuildAsteroidShooter(level);
        }
    }

    static void BuildBrickBreaker(int level, GameObject canvas)
    {
        GameObject ball = Make("Ball", null);
        // Scale 0.4 gives the ball a radius of 0.2 in MoveBall.
        ball.transform.localScale = Vector3.one * 0.4f;
        var paddle = Make("Player", null, typeof(Paddle)).GetComponent<Paddle>();
        // With the paddle at y = -6 and both heights 0.4, the ball rests at -6 + (0.4 + 0.4) / 2 =
        // -5.6. It is lost below -6.4.
        paddle.transform.position = new Vector3(0, -6, 0);
        paddle.transform.localScale = new Vector3(3, 0.4f, 1);
        paddle.ball = ball.transform;
        // Level 0 plays itself: the paddle follows the ball and launches it.
        paddle.demoMode = level == 0;
        // The level number picks the starting reward level, for example 9 on level 2.
        paddle.RewardLevel = new[] { 0, 8, 9, 10 }[level];

        // Prefab takes the brick and its explosion out of the scene objects, so they serve only as
        // sources for Instantiate.
        GameObject brick = Engine.Prefab(Make("Brick", null, typeof(SpriteRenderer), typeof(BrickController)));
        brick.transform.localScale = new Vector3(1.6f, 0.5f, 1);
        brick.GetComponent<BrickController>().ExplosionPrefab = Engine.Prefab(Make("Explosion", null));
        var board = Make("BrickFormationCreator", null, typeof(BrickFormationCreator)).GetComponent<BrickFormationCreator>();
        board.transform.position = new Vector3(0, 5, 0);
        board.brickPrefab = brick;
        board.materialSet = Enumerable.Range(0, 25).Select(i => new Material { name = "Brick" + i }).ToList();
        // Level 1 has one row of five bricks with health 1. The other levels have three rows of
        // eight with health 2.
        board.rows = level == 1 ? 1 : 3;
        board.columns = level == 1 ? 5 : 8;
        board.brickHealth = level == 1 ? 1 : 2;
        board.yDistance = 0.7f;
        // "distance" is private, so it is set by reflection.
        Serialized(board, "distance", 2f);

        // Level 3 adds the fields, button, toggle and sliders that BB_TheEnd handles, wired as an
        // inspector would wire them.
        if (level == 3)
        {
            var end = Make("TheEnd", null, typeof(BB_TheEnd)).GetComponent<BB_TheEnd>();
            end._BB = paddle;
            end.WarningText = UI("WarningText", canvas, typeof(TextMeshProUGUI));
            end.WarningText.SetActive(false);
            foreach (var (name, handler) in new (string, UnityAction<string>)[] { ("MaxDistance", end.ChangeMaxDistance), ("SmoothSpeed", end.ChangeSmoothSpeed), ("Health", end.ChangeHealth) })
                UI(name, canvas, typeof(TMP_InputField)).GetComponent<TMP_InputField>().onEndEdit.AddListener(handler);
            UI("Regenerate", canvas, typeof(Button)).GetComponent<Button>().onClick.AddListener(end.RegenerateBricks);
            var toggle = UI("Randomize", canvas, typeof(Toggle)).GetComponent<Toggle>();
            // The handlers take the control itself rather than its new value, so the lambdas drop
            // the value and pass the control.
            toggle.onValueChanged.AddListener(_ => end.RandomizeValues(toggle));
            foreach (var (name, handler) in new (string, UnityAction<Slider>)[] { ("AlternatingRows", end.AlternatingRows), ("RowsCount", end.RowsCount), ("ColumnsCount", end.ColumnsCount), ("DistanceBetweenRows", end.DistanceBetweenRows) })
            {
                var slider = UI(name, canvas, typeof(Slider)).GetComponent<Slider>();
                slider.onValueChanged.AddListener(_ => handler(slider));
            }
        }
    }

    static void BuildAsteroidShooter(int level)
    {
        GameObject missile = Make("Missile", null, typeof(MissileMover));
        missile.GetComponent<MissileMover>().bulletSpeed = 12;
        missile.GetComponent<MissileMover>().lifeTime = 1;
        // The collider sits on a child tagged Missile. Engine contacts reach behaviours on the
        // child and its parents, so the MissileMover above it hears the hits.
        GameObject warhead = Make("MissileCollider", missile, typeof(CircleCollider2D));
        warhead.tag = "Missile";
        warhead.GetComponent<CircleCollider2D>().radius = 0.1f;
        // Called after the child exists, so the whole missile leaves the scene objects.
        Engine.Prefab(missile);

        var ship = Make("Player", null, typeof(Ship), typeof(GetInputs), typeof(ObjectPositioner)).GetComponent<Ship>();
        ship.missilePrefab = missile;
        ship.RewardLevel = new[] { 0, 6, 7, 8, 9 }[level];
        // The ship's collider keeps the default radius of 0.5 and is tagged Player.
        Make("ShipCollider", ship.gameObject, typeof(CircleCollider2D)).tag = "Player";

        GameObject asteroid = Make("Asteroid", null, typeof(AsteroidMover), typeof(AsteroidCollider), typeof(ObjectPositioner));
        var sprites = ScriptableObject.CreateInstance<SO_AsteroidSprites>();
        sprites.SpritesList.AddRange(Enumerable.Range(0, 3).Select(i => new Sprite { name = "Asteroid" + i }));
        asteroid.GetComponent<AsteroidMover>().spritesList = sprites;
        asteroid.GetComponent<AsteroidMover>().size = 3;
        asteroid.GetComponent<ObjectPositioner>().CreateGhosts = true;
        // The asteroid's collider has radius 2.5, scaled by the sprite's lossyScale.x.
        Make("AsteroidSprite", asteroid, typeof(SpriteRenderer), typeof(CircleCollider2D)).GetComponent<CircleCollider2D>().radius = 2.5f;
        Engine.Prefab(asteroid);
        var field = Make("AsteroidManager", null, typeof(AsteroidManager)).GetComponent<AsteroidManager>();
        field.AsteroidPrefab = asteroid;
        field.asteroidCount = 3;
        field.minimumAsteroidCount = 5;
    }
}

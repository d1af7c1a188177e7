/*
 * Keeps level progress across scene loads. One instance registers as Instance and persists,
 * holding the current level, the last index and the highest unlocked level, which GameManager
 * reads and updates. A key combo skips ahead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {

    public int currentLevel;
    public int finalLevel;
    /// <summary>
    /// Starts at 1, so from level 0 the next button is visible and level 1 is reachable.
    /// </summary>
    public int currentMaxLevel = 1;
    public TextAsset GameLangFile;
    public LangNames gameLanguage;
    public enum LangNames
    {
        English,
        Turkish,
        Czech,
        Latvian,
        Spanish
    }

    public static LevelManager Instance { get; private set; }
    void Start()
    {
        // Keeps this object alive across scene loads so progress is not reset.
        DontDestroyOnLoad(gameObject);
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    void Update() // Use combination keys to skip lvl.
    {
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.K))
        {
            GameManager.Instance.GoToNextLevel();
        }
    }
}

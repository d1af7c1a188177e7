// To be used when necessary, including multiple languages for level info list
using UnityEngine;

[CreateAssetMenu] // Will appear in Assets's window with this name.

public class LevelInfoListSelector : ScriptableObject
{
    /// <summary>
    /// Pairs one language's level list with its matching UI text asset.
    /// </summary>
    public LevelInfoList LanguageDynamicFile;
    public UITexts LanguageUIFile;
}

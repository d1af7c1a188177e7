/*
 * Holds one language's interface strings. GameManager reads them through
 * LevelInfoListSelector.LanguageUIFile to label buttons, screens, hint texts and the score.
 */
using UnityEngine;

[CreateAssetMenu] // Will appear in Assets's window with this name.
public class UITexts : ScriptableObject
{
    public string UI_StartTheGame;
    public string UI_LevelComplete;
    public string UI_CheckCodeAgain;
    public string UI_Success;
    public string UI_YouWin;
    public string UI_YouLose;
    public string UI_Restart;
    public string UI_TestTheCode;
    public string UI_ClickHereToSeeAnswer;
    public string UI_AnswerHeader;
    public string UI_ClickHereToHideAnswer;
    public string UI_Settings;
    public string UI_ExitGame;
    public string UI_ChangeLanguage;
    public string UI_FullScreen;
    public string UI_ENTERCODE;
    public string UI_HINT;
    public string UI_Score;
}

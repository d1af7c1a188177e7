/*
 * Holds one level's content as an asset: header, description, code shown before and after the
 * input, a hint, and up to three accepted answers.
 */
using UnityEngine;

[CreateAssetMenu]
public class LevelInfo : ScriptableObject 
{
    public string HeaderText;

    [TextArea(10,2)]
    public string Description;

    [TextArea(10,2)]
    public string BeforeCode;
    [TextArea(3,2)]
    public string AfterCode;
    [TextArea(3, 2)]
    public string Hint;
    [TextArea(3,2)]
    public string Answer1;
    [TextArea(3,2)]
    public string Answer2;
    [TextArea(3,2)]
    public string Answer3;
}

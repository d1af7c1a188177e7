/*
 * Editor-created asset holding an ordered list of answer strings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class Answers : ScriptableObject
{
    public List<string> AnswersList = new List<string>();
}

/*
 * Asset holding the ordered levels; the list index is the level number used throughout.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class LevelInfoList : ScriptableObject {
    public List<LevelInfo> levelInfoList = new List<LevelInfo>();
}

/*
 * Level settings set in the inspector (level id, target count and star time thresholds), plus
 * static next and replay level numbers shared across scenes.
 */
using UnityEngine;

public class DataManager_LevelProperties : MonoBehaviour
{
    public int levelID;
    public int numberOfTargets;
    public float fiveStarTime;
    public float fourStarTime;
    public float threeStarTime;
    public float twoStarTime;
    public float oneStarTime;
    public float topTime;

    public static int nextLevel = 1;
    public static int replayLevel = 1;
}

/*
 * Holds the current run's statistics as static fields that any script can read or write, and
 * clears them when a ResetValues message reaches this component.
 */
using UnityEngine;

public class DataManager_CurrentLevelStats : MonoBehaviour
{
    public static int currentLevelShotsTaken = 0;
    public static int currentLevelTargetsHit = 0;
    public static int currentLevelTargetsMissed = 0;
    public static int currentLevelNegativeTargetsHit = 0;
    public static float actualRunTime = 0;
    public static float adjustedRunTime = 0;
    public static float finalCumulativeTime = 0;
    public static int hitsFromTurret = 0;



    /// <summary>
    /// Private, but it can still be reached by name through BroadcastMessage, as the start portal
    /// does; finalCumulativeTime is not cleared here, so it carries across runs until the restart
    /// code sets it to zero.
    /// </summary>
    void ResetValues()
    {
        currentLevelShotsTaken = 0;
        currentLevelTargetsHit = 0;
        currentLevelTargetsMissed = 0;
        currentLevelNegativeTargetsHit = 0;
        actualRunTime = 0;
        adjustedRunTime = 0;
        hitsFromTurret = 0;        
    }
}

/*
 * Every frame, copies five round and level statistics from the Player_DataManager on this object
 * or a parent into five Text fields, using ToString.
 */
using UnityEngine;
using UnityEngine.UI;


public class Scoring_DebugCanvas : MonoBehaviour
{
    public Text accuracyBonusPointValue;
    public Text roundAccuracyBonus;
    public Text roundScore;
    public Text levelHitStreakBonus;
    public Text accuracyStreak;

	Player_DataManager playerDataManager;

	// Use this for initialization
	void Start ()
    {
        // GetComponentInParent checks this object first and then its parents, so the canvas must
        // sit on or under the player's data manager.
        playerDataManager = GetComponentInParent<Player_DataManager>();
	}
	
	// Update is called once per frame
	void Update ()
    {	
        UpdateText();
	}

    /// <summary>
    /// Stats are fetched again each frame, so the text always shows the current values; the manager
    /// and all five Text fields must be assigned.
    /// </summary>
    void UpdateText()
    {
		RoundStats roundStats = playerDataManager.GetRoundStats();
		LevelStats levelStats = playerDataManager.GetLevelStats();

        accuracyBonusPointValue.text = roundStats.accuracyBonusPointValue.ToString();
        roundAccuracyBonus.text = roundStats.accuracyPercentageBonus.ToString();
        roundScore.text = roundStats.score.ToString();
        levelHitStreakBonus.text = levelStats.levelHitStreakBonus.ToString();
        accuracyStreak.text = roundStats.streak.ToString();
    }
}

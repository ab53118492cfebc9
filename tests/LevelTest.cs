using ScoringSystem;
using UnityEngine;

/// <summary>Tests that play the example's level, started as the game starts it.</summary>
public abstract class LevelTest : EngineTest
{
    protected LevelScene scene;

    /// <summary>Loads the level; extra adds objects to the scene before its first frame.</summary>
    protected LevelScene Play(int level = LevelScene.FoundationLevel, System.Action<LevelScene> extra = null)
    {
        scene = LevelScene.Load(level);
        extra?.Invoke(scene);
        EngineHost.Run(0.1f);
        return scene;
    }

    protected LevelScene PlayRound(int level = LevelScene.FoundationLevel, System.Action<LevelScene> extra = null)
    {
        Play(level, extra);
        scene.Enter(scene.startPortal);
        return scene;
    }

    protected static Scoring_DisplayStatAsText StatText(Scoring_DisplayStatAsText.EStatType type)
    {
        var display = Make<Scoring_DisplayStatAsText>(type.ToString());
        display.text = display.gameObject.AddComponent<UnityEngine.UI.Text>();
        display.StatType = type;
        return display;
    }

    protected RoundStats Round { get { return scene.playerData.GetRoundStats(); } }
    protected LevelStats LevelTotals { get { return scene.playerData.GetLevelStats(); } }

    /// <summary>The scoring calls a target and the gun make for a shot that hits.</summary>
    protected void Hit(ETargetType type)
    {
        scene.gameController.IncrementCurrentRoundShotsTaken(scene.player);
        scene.gameController.IncrementTargetsHit(scene.player, type);
    }

    /// <summary>Ends the round through the finish portal with the given run time on the player's timer.</summary>
    protected void Finish(float runTime)
    {
        scene.player.GetComponent<Player_DataLevelCompletionTimer>().myTimer = runTime;
        scene.Enter(scene.finishPortal);
    }
}

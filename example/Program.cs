// The game's start: builds the Foundation level, plays one round with scripted input and prints
// the round's and level's results.
using System;
using System.Globalization;
using ScoringSystem;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // The invariant culture makes the "F2" and "F0" formats print a dot as the decimal point
        // on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        LevelScene scene = LevelScene.Load();
        // Half a second is 25 frames of 0.02 s, all before the player enters the start portal.
        EngineHost.Run(0.5f);

        scene.Enter(scene.startPortal);
        EngineHost.Run(1f);
        // The loop fires one shot per target, in the order Build added them, each aimed at the
        // target's centre.
        foreach (Target_IsShot target in scene.targets)
        {
            scene.ShootAt(target.transform.position);
        }
        scene.ShootAt(new Vector3(0, 30, 10));   // the one shot that misses
        scene.omni.TakeSteps(40);
        // Five seconds, or 250 frames, pass before the finish portal is entered.
        EngineHost.Run(5f);
        scene.Enter(scene.finishPortal);
        EngineHost.Run(1f);

        RoundStats round = scene.playerData.GetRoundStats();
        LevelStats level = scene.playerData.GetLevelStats();
        // The printed round number is currentRoundID + 1, so an id of 0 prints as round 1.
        Console.WriteLine("Level " + scene.levelData.levelProperties[LevelScene.FoundationLevel].LevelName + ", round " + (scene.playerData.currentRoundID + 1));
        Console.WriteLine("Run time: " + round.runTime.ToString("F2") + " s, star ranking " + round.runTimeStarRanking + " (+" + round.runTimeStarRankingPoints + ")");
        Console.WriteLine("Shots " + round.shotsTaken + ", positive hits " + round.positiveTargetsHit + ", negative hits " + round.negativeTargetsHit + ", missed targets " + round.targetsMissed);
        // This is float division: for example, 4 positive hits out of 6 shots gives 66.67, printed
        // as 67. With no shots counted it is 0/0 and prints NaN.
        Console.WriteLine("Accuracy " + (100f * round.positiveTargetsHit / round.shotsTaken).ToString("F0") + "%, accuracy bonus +" + round.accuracyPercentageBonus);
        Console.WriteLine("Best streak " + round.bestStreak + ", streak bonus +" + round.roundHitStreakBonus);
        Console.WriteLine("Steps: round " + round.stepsTaken + ", level " + level.stepsTaken);
        Console.WriteLine("Round score " + round.score + ", level score " + level.score + ", penalties " + level.penalties + ", experience points " + level.experiencePoints);
        Console.WriteLine("Score display: " + scene.scoreText.text.text);
    }
}

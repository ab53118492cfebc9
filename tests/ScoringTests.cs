/*
 * Tests the scoring rules in a LevelTest level: round start and finish at the portals, time stars,
 * the accuracy bonus, hit streaks, negative hits and turret damage, penalties, level totals, bonus
 * and event points, and treadmill steps. Each test starts a round, feeds hits, shots and damage
 * through the game controller or by entering portals, then reads Round for the current round and
 * LevelTotals for the level. The expected sums follow from easy, medium, hard and negative hits
 * being worth 10, 20, 30 and -20, turret damage -3, and ten points per time star.
 */
using ScoringSystem;
using UnityEngine;
using Xunit;

public class ScoringTests : LevelTest
{
    [Fact]
    public void StartPortalResetsAndTimesTheRoundAndFinishPortalScoresIt()
    {
        Play();
        DataManager_CurrentLevelStats.currentLevelShotsTaken = 7;
        DataManager_CurrentLevelStats.hitsFromTurret = 2;
        scene.Enter(scene.startPortal);
        Assert.Equal(0, DataManager_CurrentLevelStats.currentLevelShotsTaken);
        Assert.Equal(0, DataManager_CurrentLevelStats.hitsFromTurret);
        // The start portal sets the music to 0.28, and the finish portal lowers it to 0.1.
        Assert.Equal(0.28f, DataManager_RandomAudio.musicPlayer.volume);

        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Medium);
        scene.gameController.IncrementCurrentRoundShotsTaken(scene.player);
        EngineHost.Run(25f);
        scene.Enter(scene.finishPortal);

        // About 25 s earns 4 stars, or 40 points. Three hits out of 4 shots earn an accuracy bonus
        // of 15, since Hit counts a shot as well as the hit.
        Assert.InRange(Round.runTime, 24.9f, 25.1f);
        Assert.Equal(4, Round.runTimeStarRanking);
        Assert.Equal(40, Round.runTimeStarRankingPoints);
        Assert.Equal(15, Round.accuracyPercentageBonus);
        Assert.Equal(1, Round.targetsMissed);
        Assert.Equal(40 + 40 + 15, Round.score);
        Assert.Equal(Round.score, LevelTotals.score);
        Assert.Equal(4, LevelTotals.shotsTaken);
        Assert.Equal(0, LevelTotals.penalties);
        Assert.Equal(800, LevelTotals.experiencePoints);
        Assert.Equal(0.1f, DataManager_RandomAudio.musicPlayer.volume);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void EveryOtherLevelOfTheBuildListStartsAndScoresWithItsOwnData()
    {
        // The loop skips index 0 and the last index and plays a round in every level between. Each
        // level's properties are indexed by its build index, and one easy target gives 10.
        for (int level = 1; level < LevelScene.BuildScenes.Length - 1; level++)
        {
            PlayRound(level);
            scene.ShootAt(scene.targets[0].transform.position);
            Assert.Equal(level, scene.levelData.levelProperties[level].LevelID);
            Assert.Equal(10, Round.score);
            Assert.Empty(EngineHost.errors);
        }
    }

    /// <summary>
    /// The rows sit on each side of the tier edges: 20.009 s gives 5 stars and 20.011 s gives 4, 30
    /// s gives 4, 45 s gives 3, 60 s gives 2, 90 s gives 1 and 90.02 s gives none.
    /// </summary>
    [Theory]
    [InlineData(20.009f, 5)]
    [InlineData(20.011f, 4)]
    [InlineData(30f, 4)]
    [InlineData(45f, 3)]
    [InlineData(60f, 2)]
    [InlineData(90f, 1)]
    [InlineData(90.02f, 0)]
    public void StarRankingFollowsTheRoundsTimeTiers(float runTime, int stars)
    {
        PlayRound();
        Finish(runTime);
        Assert.Equal(stars, Round.runTimeStarRanking);
        Assert.Equal(stars * 10, Round.runTimeStarRankingPoints);
    }

    /// <summary>
    /// The bonus goes by the share of shots that hit: 4 of 5 gives 20 and 1 of 5 gives 5, and with
    /// no shots at all the bonus is 0.
    /// </summary>
    [Theory]
    [InlineData(5, 4, 20)]
    [InlineData(5, 3, 15)]
    [InlineData(5, 2, 10)]
    [InlineData(5, 1, 5)]
    [InlineData(5, 0, 0)]
    [InlineData(0, 0, 0)]
    public void AccuracyBonusFollowsTheBands(int shots, int hits, int bonus)
    {
        PlayRound();
        for (int i = 0; i < shots; i++)
        {
            scene.gameController.IncrementCurrentRoundShotsTaken(scene.player);
        }
        for (int i = 0; i < hits; i++)
        {
            scene.gameController.IncrementTargetsHit(scene.player, ETargetType.ETT_Positive_Easy);
        }
        // At 100 s the round earns no stars, so the score is hit points plus the bonus alone; for
        // example, 4 hits of 5 shots give 40 + 20.
        Finish(100f);
        Assert.Equal(bonus, Round.accuracyPercentageBonus);
        Assert.Equal(hits * 10 + bonus, Round.score);
    }

    [Fact]
    public void EveryFifthHitInARowEarnsTheStreakBonus()
    {
        PlayRound();
        for (int i = 0; i < 10; i++)
        {
            Hit(ETargetType.ETT_Positive_Easy);
        }
        // The 5th and the 10th consecutive hits each add 5, which makes a bonus of 10 on top of
        // 100 hit points.
        Assert.Equal(10, Round.roundHitStreakBonus);
        Assert.Equal(100 + 10, Round.score);
    }

    [Fact]
    public void NegativeHitResetsTheStreakAndTheScoreStopsAtZero()
    {
        PlayRound();
        // On a score of 0, a negative hit records -20 in negativePoints while the score stays at
        // 0.
        Hit(ETargetType.ETT_Negative_Any);
        Assert.Equal(0, Round.score);
        Assert.Equal(-20, Round.negativePoints);
        for (int i = 0; i < 4; i++)
        {
            Hit(ETargetType.ETT_Positive_Easy);
        }
        Hit(ETargetType.ETT_Negative_Any);
        Hit(ETargetType.ETT_Positive_Easy);
        Assert.Equal(1, Round.streak);
        Assert.Equal(4, Round.bestStreak);
        Assert.Equal(0, Round.roundHitStreakBonus);
        // Four easy hits give 40, the negative hit takes 20 and the last easy hit adds 10. The
        // streak restarts at 1 while bestStreak keeps 4, and no streak reached 5, so there is no
        // streak bonus.
        Assert.Equal(40 - 20 + 10, Round.score);
    }

    [Fact]
    public void ScoringInputBetweenRoundsIsIgnoredButTurretDamageIsNot()
    {
        PlayRound();
        Hit(ETargetType.ETT_Positive_Easy);
        Finish(10f);
        float score = Round.score;

        // Once the round is finished, a hit, its shot and a streak reset change nothing, but
        // turret damage still takes 3.
        Hit(ETargetType.ETT_Positive_Hard);
        scene.gameController.ResetStreakCounter(scene.player);
        Assert.Equal(1, Round.shotsTaken);
        Assert.Equal(1, Round.streak);
        Assert.Equal(score, Round.score);

        scene.gameController.ApplyTurretDamage(scene.player, ETurretDamage.ETD_TurretBullet);
        Assert.Equal(score - 3, Round.score);
    }

    [Fact]
    public void PenaltiesAreWhatTheScoreLacksAgainstPointsAndBonuses()
    {
        PlayRound();
        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Medium);
        Hit(ETargetType.ETT_Negative_Any);
        scene.gameController.ApplyTurretDamage(scene.player, ETurretDamage.ETD_TurretFlame);
        Finish(10f);
        Assert.Equal(30 - 20 - 3 + 50 + 15, Round.score);
        Assert.Equal(-23, LevelTotals.penalties);
    }

    [Fact]
    public void LevelTotalsAddUpRoundsAndExperienceComesWithTheLastRound()
    {
        PlayRound(3);
        // A second start and finish portal pair under the game controller gives the level two
        // rounds.
        GameFlow_Portal start2 = scene.Portal("StartPortal2", GameFlow_Portal.PortalType.Start, scene.gameController.gameObject, new Vector3(0, 0, 40));
        GameFlow_Portal finish2 = scene.Portal("FinishPortal2", GameFlow_Portal.PortalType.Finish, scene.gameController.gameObject, new Vector3(0, 0, 60));
        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Easy);
        Finish(10f);
        // Experience is awarded only when the last round finishes, so it is still 0 here;
        // currentRoundID has moved to 1, and the streak of 2 carries into the next round.
        Assert.Equal(0, LevelTotals.experiencePoints);
        Assert.Equal(1, scene.playerData.currentRoundID);
        Assert.Equal(2, Round.streak);

        EngineHost.Step(0.02f);
        scene.Enter(start2);
        Hit(ETargetType.ETT_Positive_Hard);
        // Setting myTimer directly makes the second round last 40 s, which is worth 3 stars.
        scene.player.GetComponent<Player_DataLevelCompletionTimer>().myTimer = 40f;
        scene.Enter(finish2);

        // A bestStreak of 3 shows that the streak of 2 carried over and grew with the hard hit.
        Assert.Equal(3, Round.bestStreak);
        Assert.Equal(600, LevelTotals.experiencePoints);
        Assert.Equal(3, LevelTotals.shotsTaken);
        // The first round is two easy hits (20) plus 5 stars (50) plus full accuracy (20), and the
        // second is one hard hit (30) plus 3 stars (30) plus full accuracy (20).
        Assert.Equal((20 + 50 + 20) + (30 + 30 + 20), LevelTotals.score);
        Assert.Equal(10f + 40f, LevelTotals.runTime);
    }

    [Fact]
    public void ScoringCallsForOtherScriptsAddBonusEventAndTurretPoints()
    {
        PlayRound();
        // AddBonus gives 100 points, a medium event adds 20 and a turret bullet takes 3.
        scene.scoringManager.AddBonus(scene.player);
        Assert.Equal(100, Round.score);
        Assert.Equal(1, Round.bonusObjectiveComplete);
        Assert.Equal(100, Round.bonusObjectivePoints);

        scene.gameController.IncrementEventAchieved(scene.player, EEventType.EET_Medium);
        Assert.Equal(120, Round.score);
        Assert.Equal(1, Round.eventBonusesAchieved);
        Assert.Equal(1, Round.eventBonusesPerType[(int)EEventType.EET_Medium]);

        scene.gameController.ApplyTurretDamage(scene.player, ETurretDamage.ETD_TurretBullet);
        Assert.Equal(117, Round.score);
        Assert.Equal(1, Round.hitsFromTurret);
    }

    [Fact]
    public void TurretDamageNeverTakesTheScoreBelowZero()
    {
        PlayRound();
        scene.gameController.ApplyTurretDamage(scene.player, ETurretDamage.ETD_TurretBullet);
        // Damage on a score of 0 leaves the score at 0.
        Assert.Equal(0, Round.score);
    }

    [Fact]
    public void TreadmillStepsFeedRoundAndLevelCountsAndTheirLabels()
    {
        Scoring_DisplayStatAsText roundSteps = null, levelSteps = null;
        // The two step labels are made in the extra setup callback, so they are in place when the
        // round starts.
        PlayRound(extra: s =>
        {
            roundSteps = StatText(Scoring_DisplayStatAsText.EStatType.EST_StepsTakenCurrentRound);
            levelSteps = StatText(Scoring_DisplayStatAsText.EStatType.EST_StepsTakenCurrentLevel);
        });
        scene.omni.TakeSteps(10);
        Assert.Equal("Steps (Round): 10", roundSteps.text.text);
        Assert.Equal("Steps (Level): 10", levelSteps.text.text);
        Assert.Equal(10, scene.playerData.GetCurrentRoundStepsTaken());
        Assert.Equal(10, scene.playerData.GetCurrentLevelStepsTaken());
        Assert.Equal(10, scene.gameController.GetCurrentLevelStepCounter());

        // After the finish, new steps still add to the level count, now 15, but not to the round
        // count or its label, which stay at 10.
        Finish(10f);
        scene.omni.TakeSteps(5);
        Assert.Equal(10, scene.playerData.GetCurrentRoundStepsTaken());
        Assert.Equal(15, scene.playerData.GetCurrentLevelStepsTaken());
        Assert.Equal("Steps (Round): 10", roundSteps.text.text);
    }
}

/*
 * Checks that the scoring displays show one fixed round correctly. PlayDisplayedRound plays a
 * known set of hits, steps, a bonus, an event and turret damage. Each test creates its displays
 * inside the callback it hands to PlayRound, so they belong to that round's scene. One test
 * compares every text stat type with a literal string, another reads the slider, star and
 * debug-canvas views of the same round, and a third starts a slider with no round at all. The
 * expected values are the scoring system's output for this round, so a change to the scoring rules
 * surfaces here.
 */
using ScoringSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using EStat = ScoringSystem.Scoring_DisplayStatAsText.EStatType;

public class DisplayTests : LevelTest
{
    /// <summary>
    /// A round of two easy, a medium and a negative hit from four shots, twelve steps, the bonus
    /// objective, a hard event and a turret hit, finished in 25.5 s.
    /// </summary>
    void PlayDisplayedRound(System.Action<LevelScene> extra)
    {
        // The callback is passed on to PlayRound, which also builds the scene whose player and
        // omni the events below are recorded against.
        PlayRound(extra: extra);
        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Easy);
        Hit(ETargetType.ETT_Positive_Medium);
        Hit(ETargetType.ETT_Negative_Any);
        scene.omni.TakeSteps(12);
        scene.scoringManager.AddBonus(scene.player);
        scene.gameController.IncrementEventAchieved(scene.player, EEventType.EET_Hard);
        scene.gameController.ApplyTurretDamage(scene.player, ETurretDamage.ETD_TurretBullet);
        // A finish at 25.5 s is what the run time shows as 00:25:50. It falls between the 00:20
        // and 00:30 star tiers, which gives star ranking 4.
        Finish(25.5f);
    }

    [Fact]
    public void EveryStatTypeShowsItsStatOfTheRound()
    {
        // There is one literal per stat type. Each string includes the display's label, units and
        // line breaks exactly, so changing a label format breaks this test. The 75% accuracy
        // matches 3 positive hits out of 4 in total.
        var expected = new System.Collections.Generic.Dictionary<EStat, string>
        {
            { EStat.EST_AccuracyPercentage, "Accuracy:\n75%" },
            { EStat.EST_HitStreak, "Hit Streak:\n3Hits" },
            { EStat.EST_HitStreakBonusPoints, "5" },
            { EStat.EST_HitStreakPointTotal, "+ Hit Streak Bonus: 0" },
            { EStat.EST_LevelExperiencePoints, "202 of 800 XP" },
            { EStat.EST_LevelName, "Foundation XP" },
            { EStat.EST_NumPositiveTargetsHit, "3" },
            { EStat.EST_NumNegativeTargetsHit, "1" },
            { EStat.EST_NumTotalTargetsHit, "4" },
            { EStat.EST_NumEasyTargetsHitToTotalTargetRatio, "2/2" },
            { EStat.EST_NumMediumTargetsHitToTotalTargetRatio, "1/1" },
            { EStat.EST_NumHardTargetsHitToTotalTargetRatio, "0/1" },
            { EStat.EST_NumNegativeTargetsHitToTotalTargetRatio, "1/1" },
            { EStat.EST_NumPositivePoints, "Target Points: 40" },
            { EStat.EST_NumNegativePoints, "-20" },
            { EStat.EST_RoundNumber, "Round 1 Complete" },
            { EStat.EST_BonusObjectiveComplete, "1" },
            { EStat.EST_BonusObjectivePoints, "100" },
            { EStat.EST_EventBonusesAchieved, "1" },
            { EStat.EST_EventBonusesPoints, "30" },
            { EStat.EST_TurretHits, "1" },
            { EStat.EST_RunTime, "Final Time: 00:25:50" },
            { EStat.EST_RunTimeStarRanking, "4" },
            { EStat.EST_RunTimeStarRankingPoints, "+ Time Bonus: 40" },
            { EStat.EST_RunTimeStarTiers, "00:20:000\n00:30:000\n00:45:000\n01:00:000\n01:30:000" },
            { EStat.EST_Score, "202" },
            { EStat.EST_FinalScore, "202" },
            { EStat.EST_StepsTakenCurrentRound, "Steps (Round): 12" },
            { EStat.EST_StepsTakenCurrentLevel, "Steps (Level): 12" },
            { EStat.EST_StepsTakenTotal, "Steps (Total): <not implemented yet>" },
            { EStat.EST_PenaltyPoints, "- Penalties: 107" },
            { EStat.EST_AccuracyPercentageBonus, "+ Accuracy Bonus (75%): 15" },
            { EStat.EST_RoundScoreWithTitle, "Round Score: 202" },
        };
        // This is filled inside the callback so that every display is created for the played
        // round. It is keyed by type for the lookup below.
        var displays = new System.Collections.Generic.Dictionary<EStat, Scoring_DisplayStatAsText>();
        PlayDisplayedRound(s =>
        {
            // Enum.GetValues yields every declared stat type, so a newly added type also gets a
            // display.
            foreach (EStat type in System.Enum.GetValues(typeof(EStat)))
            {
                displays[type] = StatText(type);
            }
        });

        // This keeps the dictionary from falling behind the enum: adding a stat type fails here
        // until the type has an expected string.
        Assert.Equal(System.Enum.GetValues(typeof(EStat)).Length, expected.Count);
        foreach (var pair in expected)
        {
            // Assert.True with a message, rather than Assert.Equal, names the stat type and the
            // text it actually shows when one string differs.
            Assert.True(pair.Value == displays[pair.Key].text.text, pair.Key + " shows \"" + displays[pair.Key].text.text + "\"");
        }
    }

    [Fact]
    public void SliderStartedBeforeTheLevelDataIsThereThrowsNothing()
    {
        // No round is played, so the display's first frame runs without level data. The slider is
        // attached before stepping so the display has one to update.
        Scoring_DisplayStatAsSlider display = Make<Scoring_DisplayStatAsSlider>("Score");
        display.slider = display.gameObject.AddComponent<Slider>();
        EngineHost.Step(0.02f);
        // Anything logged as an error during the frame lands in EngineHost.errors, so an empty
        // list means the frame went through cleanly.
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SlidersStarsAndDebugCanvasShowTheRound()
    {
        Slider current = null, best = null;
        Image[] stars = null;
        Scoring_DebugCanvas debug = null;
        PlayDisplayedRound(s =>
        {
            Scoring_DisplayStatAsSlider currentDisplay = Make<Scoring_DisplayStatAsSlider>("CurrentScore");
            current = currentDisplay.slider = currentDisplay.gameObject.AddComponent<Slider>();
            Scoring_DisplayStatAsSlider bestDisplay = Make<Scoring_DisplayStatAsSlider>("BestScore");
            best = bestDisplay.slider = bestDisplay.gameObject.AddComponent<Slider>();
            // Changing the type makes the second slider the best-score view, which reads a
            // different value from the default current-score slider.
            bestDisplay.SliderType = Scoring_DisplayStatAsSlider.ESliderType.EST_BestScore;

            Scoring_StarScore starScore = Make<Scoring_StarScore>("Stars");
            stars = new Image[5];
            // Five Image children sit under the star component, one for each star tier.
            for (int i = 0; i < 5; i++)
            {
                stars[i] = Make<Image>("Star " + i, starScore.gameObject);
            }

            debug = Make<Scoring_DebugCanvas>("Debug", s.player);
            debug.accuracyBonusPointValue = Make<Text>("Value", debug.gameObject);
            debug.roundAccuracyBonus = Make<Text>("Accuracy", debug.gameObject);
            debug.roundScore = Make<Text>("Score", debug.gameObject);
            debug.levelHitStreakBonus = Make<Text>("Streak bonus", debug.gameObject);
            debug.accuracyStreak = Make<Text>("Streak", debug.gameObject);
        });
        // One more frame after the round lets the sliders, stars and debug texts refresh before
        // they are read.
        EngineHost.Step(0.02f);

        // A maximum of 800 and a value of 202 are the same numbers as the "202 of 800 XP" text in
        // the first test.
        Assert.Equal(800f, current.maxValue);
        Assert.Equal(202f, current.value);
        Assert.Equal(700f, best.value);
        // Star ranking 4 shows as four fully opaque stars and a fifth dimmed to alpha 0.25.
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0.25f }, System.Array.ConvertAll(stars, s => s.color.a));
        Assert.Equal("5", debug.accuracyBonusPointValue.text);
        // The value 15 matches the accuracy bonus in the text test, and the streak fields read 0
        // just as the hit streak bonus total does there.
        Assert.Equal("15", debug.roundAccuracyBonus.text);
        Assert.Equal("202", debug.roundScore.text);
        Assert.Equal("0", debug.levelHitStreakBonus.text);
        Assert.Equal("0", debug.accuracyStreak.text);
    }
}

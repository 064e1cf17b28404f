/*
 * Checks the game's numeric rules by calling the manager singletons directly and reading the
 * results back from the Fungus flowcharts: their variables and the names of their executed blocks.
 * The covered rules are proposal rounding and clamping, fund and cost scaling, random satisfaction
 * deltas, evaluation branching, timer formatting and ranking order. Each test starts from the
 * freshly booted scene that SceneTest provides. Within a test, the calls build on the state that
 * earlier calls left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;
using GS = GeneralManager.GameStatus;

public class RuleTests : SceneTest
{
    static DataManager Dm => DataManager.dManager;
    static ProposalControl Pc => ProposalControl.pControl;
    static GameplayControl Gc => GameplayControl.gpControl;
    static Flowchart Story => GeneralManager.gManager.fc_mainStory;
    static Flowchart Challenge => GeneralManager.gManager.fc_challenge;
    /// <summary>
    /// ProposalControl writes satfDelta into the story flowchart, so the tests observe it only by
    /// reading that variable back.
    /// </summary>
    static float SatfDelta => Story.GetFloatVariable("satfDelta");

    /// <summary>
    /// Only score matters for the challenge (sc) list and only height for the hc list, so the other
    /// field is left at zero.
    /// </summary>
    static PlayerBestRecordData Entry(string name, int score, float height) =>
        new PlayerBestRecordData { name = name, score = score, height = height };

    [Fact]
    public void SatfDeltaInFlowchartIsAtLeastAHundredthAndRoundedToTwoPlaces()
    {
        // Magnitudes below 0.01 become ±0.01 (0.004 → 0.01, -0.0149 → -0.01), zero stays zero, and
        // anything larger is rounded to two places (0.126 → 0.13, -1.237 → -1.24).
        var cases = new[] { (0.004f, 0.01f), (-0.003f, -0.01f), (0.126f, 0.13f), (-1.237f, -1.24f), (0f, 0f), (0.01f, 0.01f), (-0.0149f, -0.01f) };
        foreach (var (given, expected) in cases)
        {
            Pc.SetSatfDeltaInFlowchart(given);
            Assert.Equal(expected, SatfDelta, 5);
        }
    }

    [Fact]
    public void SatisfactionIsClampedToZeroAndHundred()
    {
        Dm.InitializeProposalValues();
        // The two adjustments together carry satisfaction past 100, so the result shows clamping
        // rather than a plain running sum.
        Dm.AdjustSatisfaction(49.5f);
        Dm.AdjustSatisfaction(1.237f);
        Assert.Equal(100f, Dm.currSatisfaction);
        Dm.AdjustSatisfaction(-150f);
        Assert.Equal(0f, Dm.currSatisfaction);
        Assert.Equal("0.00%", Dm.currSatisfactionText.text);
    }

    [Fact]
    public void EachCostIsRoundedAndAZeroFundFinishesTheProposal()
    {
        Dm.InitializeProposalValues();
        // The expected values fit an incoming fund of satisfaction × 2000 (1.23 → 2460), with each
        // cost a fixed share of it rounded to the nearest integer: 2460 × 0.36 = 885.6 → 886.
        Dm.currSatisfaction = 1.23f;
        Pc.SetIncomingFundAndCost();
        var costs = new Dictionary<string, int>
        {
            ["incomingFund"] = 2460, ["plasticContainerCost"] = 886, ["paperContainerCost"] = 1181, ["starchContainerCost"] = 1476,
            ["plasticSpoonForkCost"] = 517, ["woodenChopsticksCost"] = 590, ["edibleSpoonCost"] = 812,
            ["plasticBagCost"] = 443, ["paperBagCost"] = 738, ["toteBagCost"] = 1033,
        };
        foreach (var cost in costs) Assert.Equal(cost.Value, Story.GetIntegerVariable(cost.Key));

        // The fund text colour is checked before FundEvaluation runs, and only its red channel,
        // within four decimal places.
        Assert.Equal(50f / 255f, Dm.currFundText.color.r, 4);
        Pc.FundEvaluation();
        Assert.Equal("Proposal Finished", Story.executedBlocks.Last());
    }

    [Fact]
    public void SatfDeltaPullsBackFromTheMidpointAndTheTrueEndingBoostsOnlyFlaggedProducts()
    {
        Dm.InitializeProposalValues();
        // RandomizeSatfDelta draws random values, so twenty rounds make an out-of-range draw more
        // likely to show up.
        for (int i = 0; i < 20; i++)
        {
            // This resets the flag that the second half of the loop turns on, so that every round
            // starts without the true ending.
            Dm.SetTrueEndingLine(false);
            Dm.currSatisfaction = 62.49f;
            Pc.RandomizeSatfDelta("PaperContainer");
            Assert.InRange(Math.Abs(SatfDelta), 0.01f, 0.1f);
            // At exactly 62.5 the PaperContainer delta is a fixed -0.2, while just below it, at
            // 62.49, it is a small value of either sign.
            Dm.currSatisfaction = 62.5f;
            Pc.RandomizeSatfDelta("PaperContainer");
            Assert.Equal(-0.2f, SatfDelta, 5);
            Pc.RandomizeSatfDelta("PaperBag");
            Assert.InRange(SatfDelta, -1.3f, -1.1f);

            Dm.SetTrueEndingLine(true);
            Pc.RandomizeSatfDelta("PaperContainer");
            Assert.Equal(2.4f, SatfDelta, 5);
            Pc.RandomizeSatfDelta("EdibleSpoon");
            Assert.InRange(SatfDelta, 3.3f, 3.5f);
            Pc.RandomizeSatfDelta("PlasticContainer");
            Assert.InRange(SatfDelta, 2.23f, 2.77f);
            // The ToteBag range, 3.78 to 4.62, is 4.2 ± 10%, checked at a low satisfaction. An
            // unknown product name yields zero.
            Dm.currSatisfaction = 10f;
            Pc.RandomizeSatfDelta("ToteBag");
            Assert.InRange(SatfDelta, 3.78f, 4.62f);
            Pc.RandomizeSatfDelta("Unknown");
            Assert.Equal(0f, SatfDelta);
        }
    }

    [Fact]
    public void EvaluationsBranchOnTheirThresholdsYearsAndStates()
    {
        // This sets state, height and years, runs TotalHeightEvaluation, and then checks the last
        // block of the flowchart expected for that state.
        void Total(GS state, float height, int years, Flowchart fc, string block)
        {
            GeneralManager.gManager.SetCurrGS(state);
            Dm.totalHeight = height;
            Dm.numberOfYearPassed = years;
            Pc.TotalHeightEvaluation();
            Assert.Equal(block, fc.executedBlocks.Last());
        }
        // A height of exactly 30 does not count as exceeded. In the challenge state, 30.01 ends
        // the game at year 4 but reaches End Eval SC at year 5.
        Total(GS.Gameplay, 30f, 0, Story, "Delta Ht Eval");
        Total(GS.GameplaySC, 30.01f, 4, Challenge, "Game Over");
        Total(GS.GameplaySC, 30.01f, 5, Challenge, "End Eval SC");
        Total(GS.GameplaySC, 30f, 0, Challenge, "End Eval SC");
        // In the hc state, TotalHeightEvaluation runs no block on either flowchart, so the
        // combined block count must stay the same.
        int blocks = Story.executedBlocks.Count + Challenge.executedBlocks.Count;
        GeneralManager.gManager.SetCurrGS(GS.GameplayHC);
        Pc.TotalHeightEvaluation();
        Assert.Equal(blocks, Story.executedBlocks.Count + Challenge.executedBlocks.Count);

        Dm.deltaHeight = 5f;
        Pc.DeltaHeightEvaluation();
        Assert.Equal("End Eval", Story.executedBlocks.Last());
    }

    [Fact]
    public void TimerShowsWholeSecondsRoundedUp()
    {
        // Seconds are rounded up (59.2 → 1:00, 60.01 → 1:01, 0.01 → 0:01), and minutes are not
        // padded (600 → 10:00).
        var cases = new[] { (59.2f, "1:00"), (60f, "1:00"), (60.01f, "1:01"), (0.01f, "0:01"), (0f, "0:00"), (600f, "10:00") };
        foreach (var (seconds, text) in cases)
        {
            Gc.SetTotalTimeForTimer(seconds);
            Assert.Equal(text, Gc.timerText.text);
        }
    }

    [Fact]
    public void RankingsSortScoresHighestFirstHeightsLowestFirstAndATieDoesNotEnter()
    {
        Dm.scRankingEntry = new List<PlayerBestRecordData> { Entry("c", 1000, 0f), Entry("a", 3000, 0f), Entry("b", 2000, 0f) };
        Dm.hcRankingEntry = new List<PlayerBestRecordData> { Entry("f", 0, 12f), Entry("d", 0, 4f), Entry("e", 0, 8f) };
        Dm.SortRankings();
        Assert.Equal(new[] { "a", "b", "c" }, Dm.scRankingEntry.Select(e => e.name));
        Assert.Equal(new[] { "d", "e", "f" }, Dm.hcRankingEntry.Select(e => e.name));

        GeneralManager.gManager.SetCurrGS(GS.GameplaySC);
        // A total of 1000 ties the lowest challenge entry, "c", so the name field stays hidden and
        // "c" keeps the last place.
        Dm.totalScore = 1000;
        Pc.FinalJudgment();
        Assert.False(Gc.frNameInputField.gameObject.activeSelf);
        Assert.Equal("c", Dm.scRankingEntry[2].name);

        GeneralManager.gManager.SetCurrGS(GS.GameplayHC);
        // A height of 12 ties the worst hc entry, "f", and likewise does not enter the ranking.
        Dm.totalHeight = 12f;
        Pc.FinalJudgment();
        Assert.False(Gc.frNameInputField.gameObject.activeSelf);
        Assert.Equal("f", Dm.hcRankingEntry[2].name);
    }
}

/*
 * Drives the story mode through text commands, each one naming a member followed by its arguments,
 * and checks the UI texts, flowchart variables and executed blocks that result. Each test is one
 * ordered script, and every assertion depends on the commands run before it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests : JobTest
{
    static Fungus.Flowchart Story => Gm.fc_mainStory;

    [Fact]
    public void ProposalEconomyMovesFundSatisfactionYearAndAmounts()
    {
        Call("GeneralManager.SetCurrGS Proposal");
        Assert.True(Gm.proposalUI.activeSelf);
        Call("DataManager.InitializeProposalValues");
        // Two years passed show as 2020. The same call also stores the count in the flowchart and
        // leaves the add-on amount at 80.
        Call("DataManager.AdjustYear 2");
        Assert.Equal("2020", D.currYearText.text);
        Assert.Equal(2, Story.GetIntegerVariable("numberOfYearPassed"));
        Assert.Equal(80, Gp.totalAddOnAmount);

        Call("ProposalControl.SetIncomingFundAndCost");
        Assert.Equal(100000, Story.GetIntegerVariable("incomingFund"));
        // 36000 is 36% of the 100000 fund, the same share as in the rule tests.
        Assert.Equal(36000, Story.GetIntegerVariable("plasticContainerCost"));

        Call("GameplayControl.ResetNextAmountToFixed");
        // After the reset gives the fixed base of 30, this call adds 48 for a Container of type 1
        // with factor 1.5.
        Call("ProposalControl.AddNextAmountByProduct Container 1 1.5");
        Assert.Equal(30 + 48, Gp.nextAmountType_1);

        // These two calls leave the fund at -1000, and a negative fund is shown in pure red.
        Call("DataManager.AdjustFundByAbs true 1500");
        Call("DataManager.AdjustFund 500");
        Assert.Equal("-1000", D.currFundText.text);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), D.currFundText.color);
        Call("ProposalControl.FundEvaluation");
        Assert.Equal("Negative Fund", Story.executedBlocks.Last());
        // The negative fund branch sets a delta near -0.5.
        Assert.InRange(Story.GetFloatVariable("satfDelta"), -0.55f, -0.45f);

        Call("DataManager.AdjustSatisfaction 1.237");
        Assert.Equal("51.24%", D.currSatisfactionText.text);
        Call("DataManager.SetTrueEndingLine true");
        Call("ProposalControl.RandomizeSatfDelta PaperBag");
        Assert.InRange(Story.GetFloatVariable("satfDelta"), 3.6f, 4.4f);

        Call("ProposalControl.RevealExtraOptionRandomly");
        // Exactly one of the three extra-option flags must be turned on.
        Assert.Single(new[] { "StarchContainerOn", "EdibleSpoonOn", "ToteBagOn" }, Story.GetBooleanVariable);
    }

    [Fact]
    public void EvaluationsAndEndingsFollowHeightScoreAndSatisfaction()
    {
        Call("GeneralManager.SetCurrGS Gameplay");
        Call("DataManager.InitializeProposalValues");
        Call("DataManager.UpdateWasteHeight 31");
        // At year 0, height 31 gives Total Ht Exceeded. After five years the same evaluation goes
        // on to Delta Ht Eval, and the delta evaluation sets satfDelta to -28.6.
        Call("ProposalControl.TotalHeightEvaluation");
        Call("DataManager.AdjustYear 5");
        Call("ProposalControl.TotalHeightEvaluation");
        Call("ProposalControl.DeltaHeightEvaluation");
        Assert.Equal(-28.6f, Story.GetFloatVariable("satfDelta"));
        Call("DataManager.UpdateWasteHeight 34");
        Call("ProposalControl.DeltaHeightEvaluation");

        Call("DataManager.AdjustCurrScore 1500");
        Call("ProposalControl.SetRecycleIncomeByCurrScore");
        // A current score of 1500 yields a recycle income of 120.
        Assert.Equal(120, Story.GetIntegerVariable("recycleIncome"));
        Call("DataManager.UpdateTotalScore");
        Call("DataManager.CheckAndUpdateStoryTopScore");
        Assert.Equal(1500, D.storyTopScore);
        // Updating the top score also writes the save file under the persistent data path.
        Assert.True(File.Exists(Application.persistentDataPath + "/" + D.saveFileName));

        Call("ProposalControl.FinalJudgment");
        Call("DataManager.AdjustSatisfaction 25");
        Call("ProposalControl.FinalJudgment");
        // Skip(1) drops the first recorded block, which comes before this script. The two
        // FinalJudgment calls give Bad End, then Good End once satisfaction has risen by 25.
        Assert.Equal(new[] { "Total Ht Exceeded", "Delta Ht Eval", "Delta Ht Exceeded", "End Eval", "Bad End", "Good End" },
            Story.executedBlocks.Skip(1));

        Call("DataManager.AddBeatTimes");
        Assert.Equal(1, Story.GetIntegerVariable("currBeatTimes"));
    }
}

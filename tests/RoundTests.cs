/*
 * Plays whole rounds through the commands a player would give. It covers story rounds with chains,
 * timeout and report, both challenges through to the ranking, pausing and quitting, camera
 * control, and items that shake the pit. Chain picks real neighbouring shapes from the generated
 * pit, so expected sums are computed from the chain found, not fixed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests : JobTest
{
    [Fact]
    public void ChainsClearByTypeAndScoreWhileTheTimerCountsDown()
    {
        // With 62 s, fewer than 60 s remain after 2.5 s (59.5), so the one-minute reminder shows.
        // After 10 s the timer reads 0:52.
        StartRound("Gameplay", 62);
        Run("wait 2.5");
        Assert.True(Gp.oneMinReminder.activeSelf);
        Run("wait 7.5");
        Assert.Equal("0:52", Gp.timerText.text);

        // A type 99 shape cannot start a drag.
        Run("down " + At(Shapes().First(m => m.typeCode == 99)));
        Assert.False(Gp.isDragging);

        var ones = Chain(1, 3);
        Run("down " + At(ones[0]));
        Run("move " + At(ones[1]));
        // Two chained shapes give a two-point line. Cancel plays match_cancel, removes the line
        // and scores nothing.
        Assert.Equal(2, Object.FindObjectOfType<LineRenderer>().positionCount);
        Assert.Contains("♪ match_cancel", Capture(() => Run("key Cancel")));
        Assert.False(Gp.isDragging);
        Assert.Null(Object.FindObjectOfType<LineRenderer>());
        Run("up " + At(ones[1]));
        Assert.Equal(0, D.currScore);

        Assert.Contains("♪ vanish_type_01", Capture(() => Drag(ones)));
        // Each shape pays 200 plus 50 per position, e.g. three shapes give 200 + 250 + 300 = 750.
        Assert.Equal(ones.Select((m, i) => 200 + 50 * i).Sum(), D.currScore);
        Host.Frame();
        Assert.All(ones, m => Assert.True(m == null));

        Run("wait 1");
        int before = D.currScore;
        var elevens = Chain(11, 2);
        Drag(elevens);
        Run("wait 0.25");
        // The first type 11 shape vanishes for 100 within 0.25 s, and the second shrinks for 200
        // by 0.75 s.
        Assert.Equal(before + 100, D.currScore);
        Assert.True(elevens[0] == null);
        Run("wait 0.5");
        Assert.Equal(before + 300, D.currScore);
        Assert.True(elevens[1].transform.localScale.x < 0.9f);
        // Skips the first entry, then expects each type's info block once, in order of first use.
        Assert.Equal(new[] { "About Type_99", "About Type_01", "About Type_11" }, Gm.fc_mainStory.executedBlocks.Skip(1));
    }

    [Fact]
    public void TimeOutDropsTheDividerAndReportsTheRound()
    {
        StartRound("Gameplay", 16);
        Call("GameplayControl.StartBtnFinishCD");
        Assert.False(Gp.btnFinish.interactable);
        Run("wait 10");
        Assert.True(Gp.btnFinish.interactable);
        Drag(Chain(12, 2));
        Run("wait 5");
        // Both type 12 shapes are expected to be above minimum size, so 2 + 4 is paid five times,
        // giving 30.
        Assert.Equal(5 * (2 + 4), D.currScore);
        // Finds the top edge of the highest shape, taking each shape's height as its scale. The
        // reported height must land within -0.5..+0.3 of it.
        float top = Shapes().Max(m => m.transform.position.y + 0.5f * m.transform.localScale.y);

        WaitForReport();
        Assert.Equal("0:00", Gp.timerText.text);
        Assert.False(Gp.btnFinish.interactable);
        Assert.Equal("30", D.totalScoreText.text);
        Assert.InRange(D.totalHeight, top - 0.5f, top + 0.3f);
        Assert.Equal(D.totalHeight.ToString("0.00") + "m", D.totalHeightText.text);
        Assert.Equal(D.totalHeightText.text, D.deltaHeightText.text);
        Assert.Empty(Shapes());
        // The round's shapes are gone, and the one previous parent left holds no Rigidbody2D.
        Assert.Empty(Assert.Single(Gp.prevMatchableParent).GetComponentsInChildren<Rigidbody2D>());

        Call("ProposalControl.EndReport");
        Assert.Equal("End Report", Gm.fc_mainStory.executedBlocks.Last());
    }

    [Fact]
    public void ScoreChallengeAboveThirdPlaceEntersTheRanking()
    {
        Menu();
        Call("MainMenuControl.ScoreChallengeStart");
        Call("GeneralManager.SetCurrGS GameplaySC");
        Call("GameplayControl.ResetNextAmountInSc");
        Call("ProposalControl.ResetExtraMatchablePanel");
        // Extra type 13 shows three of the four colour buttons and hides the panel; after 10 s
        // there are 20 type 13 shapes.
        Call("ProposalControl.CallExtraMatchable 13");
        ProposalControl p = ProposalControl.pControl;
        Assert.Equal(new[] { true, true, true, false }, p.btnExtraColor.Select(b => b.gameObject.activeSelf));
        Assert.False(p.extraMatchablePanel.activeSelf);
        Call("GameplayControl.SetTotalTimeForTimer 90");
        Call("GameplayControl.StartCountdown");
        Call("GameplayControl.InitializeNextGameForChallenge");
        Run("wait 10");
        Assert.Equal(20, Shapes().Count(m => m.typeCode == 13));

        var bombs = Chain(13, 2);
        // Read before the drag, because destroyed shapes can no longer be inspected. Every non-13
        // neighbour must explode, adding 1000 for type 99 and 250 otherwise to the chain's two
        // 500s.
        var caught = bombs.SelectMany(b => b.neighborMatchable).Where(n => n && n.typeCode != 13).Distinct().ToList();
        Drag(bombs);
        Run("wait 1");
        Assert.All(bombs.Concat(caught), m => Assert.True(m == null));
        Assert.True(D.currScore >= 1000 + caught.Sum(m => m.typeCode == 99 ? 1000 : 250));

        Call("GameplayControl.FinishMatching");
        WaitForReport();
        Call("ProposalControl.EndReport");
        Call("ProposalControl.FinalJudgment");
        // The score challenge shows the score, hides the height and asks for a name.
        int total = D.totalScore;
        Assert.True(Gp.finalResultPanel.activeSelf);
        Assert.Equal(total.ToString(), D.frTotalScoreText.text);
        Assert.False(D.frTotalHeightText.gameObject.activeSelf);
        Assert.True(Gp.frNameInputField.gameObject.activeSelf);
        Assert.Equal(new[] { "New Game SC", "Gameplay", "End Report SC" }, Gm.fc_challenge.executedBlocks);

        Run("type Zed");
        Call("GameplayControl.FinalResultConfirm");
        MainMenuControl menu = Object.FindObjectOfType<MainMenuControl>();
        // Zed's total joins Ann and Ben, sorted highest first. Only the pit's SpriteRenderer
        // remains.
        var expected = new[] { ("Ann", 3000), ("Ben", 2000), ("Zed", total) }.OrderByDescending(e => e.Item2).ToArray();
        Assert.Equal(expected.Select(e => e.Item1), menu.scRankingNameText.Select(t => t.text));
        Assert.Equal(expected.Select(e => e.Item2.ToString()), menu.scRankingScoreText.Select(t => t.text));
        Assert.Equal(new[] { "Pit" }, Object.FindObjectsOfType<SpriteRenderer>().Select(s => s.name));
    }

    [Fact]
    public void HeightChallengeBelowThirdPlaceEntersTheRankingLowestFirst()
    {
        Menu();
        Call("MainMenuControl.HeightChallengeStart");
        Call("GeneralManager.SetCurrGS GameplayHC");
        Call("GameplayControl.SetTotalTimeForTimer 60");
        Call("GameplayControl.StartCountdown");
        Call("GameplayControl.FinishMatching");
        WaitForReport();
        float height = D.totalHeight;
        // Finishing at once leaves the height near 0.
        Assert.InRange(height, -0.3f, 0.2f);

        Call("ProposalControl.FinalJudgment");
        Assert.True(Gp.finalResultPanel.activeSelf);
        Assert.Equal(height.ToString("0.00") + "m", D.frTotalHeightText.text);
        Assert.False(D.frTotalScoreText.gameObject.activeSelf);
        Assert.True(Gp.frNameInputField.gameObject.activeSelf);

        Run("type Gus");
        Call("GameplayControl.FinalResultConfirm");
        MainMenuControl menu = Object.FindObjectOfType<MainMenuControl>();
        // Lowest height comes first, so Gus leads, Dee and Eli move down and Fay drops out.
        Assert.Equal(new[] { "Gus", "Dee", "Eli" }, menu.hcRankingNameText.Select(t => t.text));
        Assert.Equal(new[] { height.ToString("0.00") + "m", "4.00m", "8.00m" }, menu.hcRankingHeightText.Select(t => t.text));
        Assert.Equal(new[] { "New Game HC" }, Gm.fc_challenge.executedBlocks);
    }

    [Fact]
    public void CancelPausesTheRoundAndQuitClearsIt()
    {
        StartRound("Gameplay", 90);
        Run("wait 0.5");
        Run("key Cancel");
        // With timeScale at 0, the remaining seconds do not change over a 1 s wait.
        float left = Gp.secondsLeft;
        Assert.True(Gp.pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("wait 1");
        Assert.Equal(left, Gp.secondsLeft);

        Call("GameplayControl.TogglePauseMenu");
        Assert.False(Gp.pauseMenu.activeSelf);
        Assert.True(Gp.inCountdown);
        // Cancel reopens the pause. QuitCurrGame then restores timeScale 1, clears the shapes and
        // returns to the menu, and the camera reaches 20 within 2 s.
        Run("key Cancel");
        Call("GameplayControl.ShowQuitConfirm");
        Assert.True(Gp.quitConfirmPanel.activeSelf);
        Call("GameplayControl.HideQuitConfirm");
        Assert.False(Gp.quitConfirmPanel.activeSelf);

        Call("GameplayControl.QuitCurrGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Shapes());
        Assert.Equal(GeneralManager.GameStatus.Menu, Gm.currGS);
        Assert.NotNull(Object.FindObjectOfType<MainMenuControl>());
        Run("wait 2");
        Assert.Equal(20f, Camera.main.transform.position.y);
    }

    [Fact]
    public void CameraReturnsToItsDefaultTwoSecondsAfterBeingLeft()
    {
        Call("GeneralManager.SetCurrGS Gameplay");
        Call("GameplayControl.SetTotalTimeForTimer 90");
        Call("GameplayControl.StartCountdown");
        Call("GameplayControl.SetCameraSliderHeld");
        // While the slider is held the camera stays at 12 past 3 s. After release it is still at
        // 12 at 1.5 s and back at 5 by 2.5 s.
        Call("GameplayControl.SetCameraPosY 12");
        Run("wait 3");
        Assert.Equal(12f, Camera.main.transform.position.y);
        Call("GameplayControl.SetCameraSliderReleased");
        Run("wait 1.5");
        Assert.Equal(12f, Camera.main.transform.position.y);
        Run("wait 1");
        Assert.Equal(5f, Camera.main.transform.position.y);

        // Moves to 15 over 1 s, with the slider locked until it arrives.
        Call("GameplayControl.StartMovingCamera 15 1");
        Assert.False(Gp.cameraSlider.interactable);
        Run("wait 1");
        Assert.Equal(15f, Camera.main.transform.position.y);
        Assert.True(Gp.cameraSlider.interactable);
    }

    [Fact]
    public void ItemsEquipUnequipAndShakeThePit()
    {
        Call("GeneralManager.SetCurrGS GameplaySC");
        // Five equips followed by RefillItemsTemp give five buttons. Clearing hands all five back.
        for (int i = 0; i < 5; i++) Call("DataManager.EquipItem 0");
        Call("DataManager.RefillItemsTemp");
        Assert.Equal(5, Gm.itemPanel.GetComponentsInChildren<Button>().Length);
        Call("DataManager.ClearEquippedItems");
        Assert.Empty(Gm.itemPanel.GetComponentsInChildren<Button>());
        Assert.Equal(5, D.itemPossessedQty[0]);

        // Three equips take the count from 5 to 2, and unequipping one returns it, leaving 2
        // buttons and 3 possessed.
        for (int i = 0; i < 3; i++) Call("DataManager.EquipItem 0");
        Call("DataManager.UnequipItem 0");
        Assert.Equal(2, Gm.itemPanel.GetComponentsInChildren<Button>().Length);
        Assert.Equal(3, D.itemPossessedQty[0]);

        Transform pit = Gp.pitGt.transform;
        Button item = D.itemEquipped[0];
        // The shaking item button is disabled. Over 60 frames the pit swings up to 0.5 in x and
        // 0.25 in y, then settles at pitOriPos within another 0.2 s.
        item.GetComponent<ItemEffectControl>().StartShaking();
        Assert.False(item.interactable);
        float x = 0f, y = 0f;
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            x = System.Math.Max(x, Mathf.Abs(pit.position.x));
            y = System.Math.Max(y, Mathf.Abs(pit.position.y));
        }
        Assert.Equal(0.5f, x, 0.01f);
        Assert.Equal(0.25f, y, 0.01f);
        Run("wait 0.2");
        Assert.Equal(Gp.pitOriPos, pit.position);
    }
}

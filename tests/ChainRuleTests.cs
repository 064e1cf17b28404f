/*
 * Checks the chain rules of each shape type in a score-challenge round. The constructor starts a
 * 90-second countdown with the camera at 5. Put spawns one shape of a chosen type through the
 * challenge generator and places it by hand. Each test then drags chains with JobTest's mouse
 * commands and checks the score, which shapes are destroyed or shrunk, and which story blocks ran.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChainRuleTests : JobTest
{
    static int Score => D.currScore;

    public ChainRuleTests()
    {
        Gm.SetCurrGS(GeneralManager.GameStatus.GameplaySC);
        Gp.SetCameraPosY(5f);
        Gp.SetTotalTimeForTimer(90f);
        Gp.StartCountdown();
    }

    /// <summary>
    /// A count of 1 goes only into the slot for the given type (1, 11, 12, 13 or 99). The newest
    /// child shape is then moved so its y is half its scale, e.g. scale 0.8 puts it at y 0.4.
    /// </summary>
    static MatchableControl Put(int type, float x, float scale = 1f)
    {
        Gp.GenerateMatchablesForChallenge(type == 1 ? 1 : 0, type == 11 ? 1 : 0, type == 12 ? 1 : 0, type == 13 ? 1 : 0, type == 99 ? 1 : 0);
        MatchableControl shape = Gp.currMatchableParent.GetComponentsInChildren<MatchableControl>().Last();
        shape.transform.localScale = Vector3.one * scale;
        shape.transform.position = new Vector3(x, 0.5f * scale, 0f);
        return shape;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    [Fact]
    public void ScoreTablesFollowEachTypesRule()
    {
        // A full type-01 chain of eight pays 200+250+…+550 = 3000. Sizes are rounded to four
        // places so float error in the stored values cannot fail the comparison.
        Assert.Equal(new[] { 200, 250, 300, 350, 400, 450, 500, 550 }, Gp.scoreArray_Type01);
        Assert.Equal(new[] { 100, 200, 300, 400, 500, 600, 700, 800 }, Gp.scoreArray_Type11);
        Assert.Equal(new[] { 2, 4, 8, 16, 32, 64, 128, 256 }, Gp.scoreArray_Type12);
        Assert.Equal(Enumerable.Repeat(500, 8), Gp.scoreArray_Type13);
        Assert.Equal(new[] { 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2.0f }, Gp.sizeArray_Type13.Select(s => (float)System.Math.Round(s, 4)));
    }

    [Fact]
    public void ChainJoinsOnlyUnchainedTouchingShapesOfItsTypeNextToTheLastOne()
    {
        MatchableControl left = Put(1, -1f), a = Put(1, 0f), b = Put(1, 1f), other = Put(11, 2f), far = Put(1, 4f), grey = Put(99, -4f);
        Frames(5);

        // The drag starts on a. other is the wrong type, left touches a but not the last shape, a
        // is already chained and far touches nothing, so only b joins.
        Run("down " + At(a));
        Run("move " + At(other));
        Run("move " + At(b));
        Run("move " + At(left));
        Run("move " + At(a));
        Run("move " + At(far));
        Assert.Equal(new[] { a, b }, Gp.selectedMatchable);
        Assert.True(Gp.isDragging);

        // Cancel ends the drag and empties the chain without pausing. One frame after release, a's
        // outline and every line renderer are gone.
        Run("key Cancel");
        Assert.False(Gp.isDragging);
        Assert.Empty(Gp.selectedMatchable);
        Assert.False(Gp.isPaused);
        Run("up " + At(b));
        Host.Frame();
        Assert.Null(a.GetComponent<_2dxFX_EdgeColor>());
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());

        Run("down " + At(a));
        Run("up " + At(a));
        // A single tap, and chains started on a type 99 shape, score and destroy nothing. The type
        // 99 info block runs once despite two tries.
        Drag(new[] { grey, left });
        Drag(new[] { grey, left });
        Frames(3);
        Assert.Equal(0, Score);
        Assert.All(new[] { left, a, b, other, far, grey }, m => Assert.True(m != null));
        Assert.Single(Gm.fc_mainStory.executedBlocks, "About Type_99");
        Assert.DoesNotContain("About Type_01", Gm.fc_mainStory.executedBlocks);
    }

    [Fact]
    public void Type01ChainPastTheTableReusesItsLastEntryAndShowsTheCombo()
    {
        MatchableControl[] row = Enumerable.Range(-4, 9).Select(x => Put(1, x)).ToArray();
        Frames(5);

        // Nine shapes: the ninth reuses the last table entry, so the total is 3000 + 550.
        Drag(row);
        Assert.Equal(3000 + 550, Score);
        Frames(2);
        Assert.All(row, m => Assert.True(m == null));
        Assert.Single(Object.FindObjectsOfType<ComboFxControl>());
    }

    [Fact]
    public void Type11AlternatesVanishAndShrinkAndPaysAsEachHappens()
    {
        MatchableControl[] row = { Put(11, 0f), Put(11, 1f), Put(11, 2f) };
        Frames(5);

        // After 0.25 s the first shape has vanished for 100, and the second is mid-effect and
        // cannot start a drag. By 1.75 s the second has shrunk to 0.8 for 200 and the third has
        // vanished for 300.
        Drag(row);
        Run("wait 0.25");
        Assert.Equal(100, Score);
        Assert.True(row[0] == null);
        Assert.True(row[1].isScheduled);
        Run("down " + At(row[1]));
        Assert.False(Gp.isDragging);
        Run("up " + At(row[1]));

        Run("wait 1.5");
        Assert.Equal(100 + 200 + 300, Score);
        Assert.True(row[2] == null);
        Assert.Equal(0.8f, row[1].transform.localScale.x, 3);
        Assert.False(row[1].isScheduled || row[1].isTooSmall);
    }

    [Fact]
    public void Type12PaysFiveTimesOnlyForShapesAboveMinSizeAndShrinksThemTooSmall()
    {
        MatchableControl small = Put(12, 0f, 0.45f), big = Put(12, 0.62f, 0.8f);
        Frames(5);

        // Only big counts as above the minimum size, so only its index-1 entry (4) is paid, and
        // five times by 5.5 s (20). It shrinks from 0.8 to 0.48, becomes too small and dims to red
        // 0.5. Shape c shrinks from 1 to 0.6 and then to 0.36 over two chains.
        Drag(new[] { small, big });
        Assert.Equal(4, Score);
        Assert.Empty(Object.FindObjectsOfType<ComboFxControl>());
        Run("wait 5.5");
        Assert.Equal(4 * 5, Score);
        Assert.Equal(0.45f, small.transform.localScale.x, 3);
        Assert.Equal(0.48f, big.transform.localScale.x, 3);
        Assert.True(big.isTooSmall);
        Assert.False(small.isTooSmall);
        Assert.Equal(0.5f, big.GetComponent<SpriteRenderer>().color.r, 3);

        Run("down " + At(big));
        Assert.False(Gp.isDragging);
        Run("up " + At(big));

        MatchableControl c = Put(12, 3f), d = Put(12, 4f);
        Frames(5);
        Drag(new[] { c, d });
        Run("wait 5.1");
        MatchableControl e = Put(12, 3.6f, 0.6f);
        Frames(2);
        Drag(new[] { c, e });
        Run("wait 5.1");
        Assert.Equal(0.36f, c.transform.localScale.x, 3);
        Assert.True(c.isTooSmall);
    }

    [Fact]
    public void Type13GrowsThenExplodesTouchingShapesButNotOtherType13()
    {
        MatchableControl grey = Put(99, -1f), a = Put(13, 0f), b = Put(13, 1f), red = Put(1, 2f);
        Frames(5);

        // a explodes within 0.2 s and takes the touching grey shape; b survives that blast and
        // explodes by 0.7 s, taking red. The score is two 500 entries, plus 1000 for grey and 250
        // for red.
        Drag(new[] { a, b });
        Run("wait 0.2");
        Assert.True(a == null && grey == null);
        Assert.True(b != null && red != null);
        Run("wait 0.5");
        Assert.True(b == null && red == null);
        Assert.Equal(500 + 500 + 1000 + 250, Score);
    }
}

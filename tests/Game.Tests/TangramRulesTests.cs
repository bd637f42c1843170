using System.Linq;
using Pelvavik;
using UnityEngine;
using Xunit;
using static TangramCheckCollision;

// The rules a Tangram drop rests on: the geometry tests, the snap to the grid, and the guide in a
// level with obstacles.
public class TangramRulesTests
{
    static Vector3 V(float x, float y)
    {
        return new Vector3(x, y);
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Mathf.Abs(expected.x - actual.x) < 0.001f && Mathf.Abs(expected.y - actual.y) < 0.001f, actual + ", not " + expected);
    }

    [Fact]
    public void APointOnASegmentCountsWithItsEndsAndInsideATriangleMeansStrictlyInside()
    {
        Vector3 a = V(0, 0), b = V(4, 0), c = V(0, 4);
        Assert.True(IsPointOnLine(V(2, 0), a, b));
        Assert.True(IsPointOnLine(b, a, b));
        Assert.False(IsPointOnLine(V(5, 0), a, b));
        Assert.False(IsPointOnLine(V(2, 0.1f), a, b));
        Assert.True(IsPointEqual(V(1, 1), V(1.0001f, 1)));
        Assert.False(IsPointEqual(V(1, 1), V(1.01f, 1)));

        Assert.True(IsPointInTriangle(V(1, 1), a, b, c));
        Assert.True(IsPointInTriangle(V(1, 1), a, c, b));
        Assert.False(IsPointInTriangle(V(2, 0), a, b, c));
        Assert.False(IsPointInTriangle(V(2, 2), a, b, c));
        Assert.False(IsPointInTriangle(c, a, b, c));
        Assert.False(IsPointInTriangle(V(3, 3), a, b, c));
    }

    [Theory]
    // crossing in the middle
    [InlineData(0, 0, 2, 2, 0, 2, 2, 0, true, true)]
    // an end on the other's middle
    [InlineData(1, 0, 1, 2, 0, 0, 2, 0, false, true)]
    // a shared end
    [InlineData(0, 0, 1, 1, 1, 1, 2, 0, false, true)]
    // on one line, overlapping
    [InlineData(0, 0, 2, 0, 1, 0, 3, 0, false, true)]
    // apart, and on one line apart
    [InlineData(0, 0, 1, 0, 0, 1, 1, 1, false, false)]
    [InlineData(0, 0, 1, 0, 2, 0, 3, 0, false, false)]
    public void OnlyAProperCrossingCountsAsCrossingWhileTouchingSegmentsMeet(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy, bool crossing, bool meeting)
    {
        Assert.Equal(crossing, IsIntersectingAlternative(V(ax, ay), V(bx, by), V(cx, cy), V(dx, dy)));
        Assert.Equal(meeting, IsIntersecting(V(ax, ay), V(bx, by), V(cx, cy), V(dx, dy)));
    }

    [Fact]
    public void TrianglesCollideWhenTheyOverlapButNotWhenTheyOnlyShareAnEdge()
    {
        Vector3[] lower = { V(0, 0), V(2, 0), V(2, 2) };
        Assert.False(TangramChcekCollisionUtils.checkTrangleCollision(lower, new[] { V(0, 0), V(2, 2), V(0, 2) }));
        Assert.False(TangramChcekCollisionUtils.checkTrangleCollision(lower, new[] { V(2, 0), V(4, 0), V(2, 2) }));
        Assert.True(TangramChcekCollisionUtils.checkTrangleCollision(lower, lower));
        Assert.True(TangramChcekCollisionUtils.checkTrangleCollision(lower, new[] { V(1, 0.2f), V(1.8f, 0.2f), V(1.8f, 1) }));
        Assert.True(TangramChcekCollisionUtils.checkTrangleCollision(lower, new[] { V(1, -1), V(3, 1), V(1, 1) }));
    }

    [Fact]
    public void ADropSnapsToTheCentreOfTheCellItIsInAlsoOffTheBoard()
    {
        // level 1 of the first section has 2 x 2 cells; the scene's board is 6 units wide,
        // centred at (0, 1): it starts at (-3, -2), 3 units a cell
        var piece = TangramTests.Play(1)[2];
        var area = TangramAreaUtils.Instance;
        AssertNear(V(1.5f, -0.5f), area.adjustPosition(V(0.2f, 0.1f)));
        AssertNear(V(-1.5f, 2.5f), area.adjustPosition(V(-1.5f, 2.5f)));
        AssertNear(V(-4.5f, 2.5f), area.adjustPosition(V(-3.4f, 3.2f)));
        AssertNear(V(1.5f, -3.5f), area.adjustPosition(V(0.2f, -2.5f)));

        // the cells count by rows from the bottom
        Assert.True(area.checkPositionCorrect(V(1.5f, -0.5f), 1));
        Assert.True(area.checkPositionCorrect(V(-1.5f, 2.5f), 2));
        Assert.False(area.checkPositionCorrect(V(-1.5f, 2.5f), 3));
        Assert.False(area.checkPositionCorrect(V(-4.5f, 2.5f), 2));
        AssertNear(V(-1.5f, 2.5f), area.getCorrectPosition(new TangramPieceData { centerIndex = 2 }));

        // the board's edge mesh: two triangles over its four corners
        Assert.Equal(new[] { V(-3, -2), V(3, -2), V(3, 4), V(-3, 4) }, area.getGameAreaEdgeVertexs());
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, area.getGameAreaEdgeTriangles());

        // piece 2 fills the board's lower-right half at its place; turned half round it sticks out
        TangramTests.DragTo(piece, piece.getCorrectPos());
        Assert.False(TangramChcekCollisionUtils.checkOutSideEdge(piece));
        piece.transform.rotation = Quaternion.Euler(0, 0, 180);
        Assert.True(TangramChcekCollisionUtils.checkOutSideEdge(piece));
    }

    [Fact]
    public void AGuideLevelWithAnObstacleLeadsThroughItsTrayPiecesToTheEnd()
    {
        using var saved = new PlayerDataTests.Saved();
        // the first section's guide level made one with an obstacle for this test
        var levels = new TangramLevelManager().GetLevelList(GameConfig.GetFirstSection(GameType.TANGRAM).Id);
        var guideLevel = levels[0];
        levels[0] = levels.First(l => l.getObstaclePieces().Count > 0);
        try
        {
            var pieces = TangramTests.Play(0);
            Assert.True(LevelManager.isGuideLevel());
            Assert.Equal(pieces.Count + 1, Object.FindObjectsOfType<PieceController>().Length);
            foreach (var piece in pieces)
            {
                TangramTests.DragTo(piece, piece.getCorrectPos());
                TangramTests.AssertPlaced(piece);
            }
            Assert.Equal("LevelSettlement", GameRun.Top());
        }
        finally
        {
            levels[0] = guideLevel;
            GameRun.Home();
        }
    }
}

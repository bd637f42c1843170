using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The Tangram level tool: pieces drawn by clicking the grid's nodes, obstacles marked by a click
// in obstacle mode, levels saved into the list and the list into a section file.
public class TangramToolTests
{
    static TangramLevelGenerator2 Editor => TangramLevelGenerator2.instance;
    static TangramLevelSelector Selector => TangramLevelSelector.instance;

    static void Click(GameObject target, Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        EngineHost.SendMouse(target, "OnMouseDown", screen);
        Host.Frames(1);
        EngineHost.SendMouse(target, "OnMouseUp", screen);
        Host.Frames(1);
    }

    // Clicks the nodes (column, row) in turn; the first one again closes the piece.
    static void Draw(params (int col, int row)[] points)
    {
        foreach (var (col, row) in points)
        {
            var node = Editor.nodes[row][col];
            Click(node.gameObject, node.transform.position);
        }
    }

    // A click in obstacle mode at a point given in cells: the scene's grid starts at world
    // (-2.5, -2.5), half a unit a cell.
    static void MarkObstacle(float col, float row)
    {
        Editor.zhangai.isOn = true;
        Click(Editor.gameObject, new Vector3(-2.5f + col * 0.5f, -2.5f + row * 0.5f));
        Editor.zhangai.isOn = false;
    }

    // Writes the list as section file 5 and reads it back.
    static LevelData SaveAndLoadTheList()
    {
        Host.Call("TangramLevelGenerator2.back", new string[0]);
        Selector.chapterCount.text = "5";
        Host.Call("TangramLevelSelector.save", new string[0]);
        Assert.True(File.Exists(Path.Combine(GameRun.DataPath, "tangram_section_5.json")));
        Selector.levels = new List<LevelData>();
        Host.Call("TangramLevelSelector.loadData", new string[0]);
        Assert.Equal("1", Selector.selectedCount.text);
        return Assert.Single(Selector.levels);
    }

    static void AssertPiece(TangramPieceData piece, int centerIndex, params float[] xy)
    {
        Assert.Equal(centerIndex, piece.getCenterIndex());
        Assert.Equal(xy, piece.getVertexs().SelectMany(v => new[] { v.x, v.y }));
    }

    [Fact]
    public void DrawnPiecesAndAnObstacleAreSavedLoadedAndChanged()
    {
        GameRun.Home();
        Host.Command("scene " + Scenes.TangramTool);
        try
        {
            // a new level: the lower-right half of the 2x2 square at the grid's corner
            Host.Call("TangramLevelSelector.newItem", new string[0]);
            Draw((0, 0), (2, 0), (2, 2), (0, 0));
            Host.Call("TangramLevelGenerator2.save", new string[0]);
            Assert.Equal("保存成功", Editor.toast.text);
            var level = SaveAndLoadTheList();
            Assert.Equal(10, level.getCellCount());
            Assert.Empty(level.getObstaclePieces());
            // kept as offsets from the centre of cell (1, 1), the middle of its outline
            AssertPiece(Assert.Single(level.getPieces()), 11, -1.5f, -1.5f, 0.5f, -1.5f, 0.5f, 0.5f);

            // change it: a square, and the upper-left half as an obstacle
            Selector.ScrollList.GetComponentInChildren<TangramLevelSelectorItem>().modifyButtonClicked();
            Host.Frames(10);
            Assert.Empty(Editor.pieceDatas);
            Draw((4, 0), (6, 0), (6, 2), (4, 2), (4, 0));
            Draw((0, 0), (2, 2), (0, 2), (0, 0));
            // marked after a save, which turns the saved outlines into offsets
            Host.Call("TangramLevelGenerator2.save", new string[0]);
            MarkObstacle(0.5f, 1.5f);
            Assert.Equal(new[] { false, true }, Editor.pieceDatas.Select(p => p.getIsObstacle()));
            Host.Call("TangramLevelGenerator2.save", new string[0]);
            // a piece more and a second save: the obstacle stays
            Draw((0, 0), (2, 0), (2, 2), (0, 0));
            Host.Call("TangramLevelGenerator2.save", new string[0]);

            level = SaveAndLoadTheList();
            Assert.Equal(2, level.getPieces().Count);
            AssertPiece(level.getPieces()[0], 15, -1.5f, -1.5f, 0.5f, -1.5f, 0.5f, 0.5f, -1.5f, 0.5f);
            AssertPiece(Assert.Single(level.getObstaclePieces()), 11, -1.5f, -1.5f, 0.5f, 0.5f, -1.5f, 0.5f);
            Assert.True(level.getObstaclePieces()[0].getIsObstacle());
        }
        finally
        {
            GameRun.Home();
        }
    }
}

/*
 * Drives the Blocks level tool scene through the same fields and handlers its buttons use. A test
 * fills in text fields, calls generate, exchange, insert, save or load, then runs a couple of
 * frames so the list rows are rebuilt before it reads them. xUnit builds a new instance for each
 * test, and the constructor returns Home and reloads the tool scene each time. Dispose writes back
 * the cell count read at construction and returns Home, so a change to the static
 * BlocksAreaUtils.CELL_COUNT does not carry into other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The Blocks level tool (scene "BlocksLevelSelector"), driven through its buttons and list rows.
public class BlocksToolTests : IDisposable
{
    /// <summary>
    /// Read in a field initialiser, before the constructor loads the scene, because CELL_COUNT is a
    /// static that tool actions can change; Dispose writes it back.
    /// </summary>
    readonly int cellCount = BlocksAreaUtils.CELL_COUNT;
    readonly BlocksLevelSelector tool;

    public BlocksToolTests()
    {
        // Home first boots the game if needed and puts the scene manager in a known state before
        // the tool scene replaces it.
        GameRun.Home();
        SceneManager.LoadScene(Scenes.BlocksTool);
        // Five frames let the scene's objects start up and set the static instance read on the
        // next line.
        Host.Frames(5);
        tool = BlocksLevelSelector.instance;
    }

    public void Dispose()
    {
        BlocksAreaUtils.CELL_COUNT = cellCount;
        GameRun.Home();
    }

    /// <summary>
    /// Each press adds ten levels. In the first test, one press gives 10, and after the list is cut
    /// to 2 another press gives 12; Generate(5, 6) gives 60.
    /// </summary>
    void Generate(int pieceCount, int times = 1)
    {
        tool.pieceCount.text = pieceCount.ToString();
        for (int i = 0; i < times; i++) tool.generateNewData();
        Host.Frames(2);
    }

    // The list row showing the level at this 1-based number.
    static BlocksLevelSelectorItem Row(int number)
    {
        // Single throws if no row or more than one row shows the number, so this also checks that
        // row numbers are unique.
        return UnityEngine.Object.FindObjectsOfType<BlocksLevelSelectorItem>().Single(r => r.index.text == number.ToString());
    }

    /// <summary>
    /// Any action other than "swap" runs insert. Positions are typed 1-based as a user would, so
    /// Move("swap", 1, 3) exchanges levels[0] and levels[2].
    /// </summary>
    void Move(string action, int from, int to)
    {
        tool.oriIndexText.text = from.ToString();
        tool.newIndexText.text = to.ToString();
        if (action == "swap") tool.exchange(); else tool.insert();
        Host.Frames(2);
    }

    static string Cells(BlocksLevelData level)
    {
        // Flattens the cell grid into one string, rows joined by ';' and cells by ',', so levels
        // can be compared by content rather than by reference.
        return string.Join(";", level.getCellsStatus().Select(r => string.Join(",", r)));
    }

    [Fact]
    public void GeneratedLevelsCanBeTickedSwappedAndMovedUpOrDown()
    {
        Generate(4);
        Assert.Equal(10, tool.levels.Count);
        Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<BlocksLevelSelectorItem>().Length);
        // Each generated level must decode back into exactly the requested number of pieces.
        Assert.All(tool.levels, l => Assert.Equal(4, BlocksLevelGenerator.generatePieceData(l).Count));

        // ticking rows selects them; showing only the selected ones keeps them, in list order
        var l = tool.levels.ToList();
        // Rows are 1-based, so rows 5, 2 and 7 are l[4], l[1] and l[6]; unticking row 5 leaves
        // l[1] and l[6] selected.
        Row(5).toggle.isOn = true;
        Row(2).toggle.isOn = true;
        Assert.Equal("2", tool.selectedCount.text);
        Row(5).toggle.isOn = false;
        Row(7).toggle.isOn = true;
        tool.showOnlySelected();
        Host.Frames(2);
        Assert.Equal(new[] { l[1], l[6] }, tool.levels);
        // After the filter, the selection indexes refer to the new two-level list, so they become
        // 0 and 1.
        Assert.Equal(new List<int> { 0, 1 }, tool.selectedIndex);

        // Adds ten levels to the two that were kept, which gives the 12 checked after the moves.
        Generate(4);
        l = tool.levels.ToList();
        Move("swap", 1, 3);
        Assert.Equal(new[] { l[2], l[1], l[0], l[3] }, tool.levels.Take(4));
        // moving down lands at the asked place, the levels between move up one
        l = tool.levels.ToList();
        Move("move", 1, 3);
        Assert.Equal(new[] { l[1], l[2], l[0], l[3] }, tool.levels.Take(4));
        l = tool.levels.ToList();
        // Moving from 4 to 2 takes out l[3] and puts it at index 1, and l[1] and l[2] shift down
        // one.
        Move("move", 4, 2);
        Assert.Equal(new[] { l[0], l[3], l[1], l[2] }, tool.levels.Take(4));
        Assert.Equal(12, tool.levels.Count);
        // the rows show the new order
        var first = Row(2).grid.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        Assert.Equal(BlocksLevelSelectorItem.getColor(tool.levels[1].getCellsStatus()[0][0]), first.color);
    }

    [Fact]
    public void EditingALevelsCellsChangesItOnlyWhenSavedAndLaterEditsStayOut()
    {
        Generate(3);
        var level = tool.levels[2];
        string original = Cells(level);
        // Row 3 opens the editor on levels[2] and hides the selector panel.
        Row(3).modifyItem();
        Host.Frames(2);
        var editor = BlocksLevelModify.instance;
        Assert.True(editor.gameObject.activeSelf);
        Assert.False(tool.panelSelector.activeSelf);
        var cells = editor.grid.GetComponentsInChildren<BlocksLevelModifyCellStatusItem>();
        int size = level.getCellsStatus().Count;
        // The editor has one cell item per cell of the square grid; the save check below shows
        // that cells[0] maps to cell [0][0].
        Assert.Equal(size * size, cells.Length);

        // paint the first cell with the "edge" swatch, then the last with colour 2
        var swatches = editor.pieceColors.GetComponentsInChildren<BlocksLevelModifyColorItem>();
        swatches.Single(s => s.cellStatus == BlocksLevelGenerator.STATUS_NO_CELL).toggle.isOn = true;
        cells[0].onClicked();
        // A click paints only the editor's working copy, and the level does not change until save.
        Assert.Equal(original, Cells(level));
        editor.save();
        Assert.Equal(BlocksLevelGenerator.STATUS_NO_CELL, level.getCellsStatus()[0][0]);
        string saved = Cells(level);

        swatches.Single(s => s.cellStatus == 2).toggle.isOn = true;
        cells[size * size - 1].onClicked();
        // The second paint and the clear are never saved before back, so the level keeps its first
        // saved state.
        editor.clear();
        editor.back();
        Host.Frames(2);
        Assert.Equal(saved, Cells(level));
        Assert.False(editor.gameObject.activeSelf);
        // Row 3's first grid image shows the no-cell colour, so the list row was refreshed from
        // the saved level.
        Assert.Equal(BlocksLevelSelectorItem.getColor(BlocksLevelGenerator.STATUS_NO_CELL), Row(3).grid.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);
    }

    [Fact]
    public void AChapterOfFiftyOrAHundredLevelsIsSavedAndLoadsBack()
    {
        Generate(5, 6);
        tool.chapterCount.text = "7001";
        // only 50 or 100 levels make a chapter
        tool.selectedIndex.AddRange(Enumerable.Range(0, 49));
        tool.save();
        Assert.Equal("请选择50或者100个关卡", tool.toast.text);
        // The toast clears itself within 70 frames.
        Host.Frames(70);
        Assert.Equal("", tool.toast.text);
        // There is no local file for chapter 7001, so loading shows a toast and leaves the 60
        // generated levels in place.
        tool.loadData();
        Assert.Equal("本地没有该章节数据", tool.toast.text);
        Assert.Equal(60, tool.levels.Count);

        tool.selectFront50();
        Assert.Equal("50", tool.selectedCount.text);
        // The first 50 levels' cells are kept to compare after the chapter is reloaded.
        var chapter = tool.levels.Take(50).Select(Cells).ToList();
        tool.save();
        Assert.Equal("保存成功", tool.toast.text);

        tool.clear();
        Assert.Empty(tool.levels);
        tool.loadData();
        Host.Frames(2);
        // The reload gives the same 50 levels in the same order, all selected, with one row each.
        Assert.Equal(chapter, tool.levels.Select(Cells));
        Assert.Equal("50", tool.selectedCount.text);
        Assert.Equal(50, UnityEngine.Object.FindObjectsOfType<BlocksLevelSelectorItem>().Length);
    }
}

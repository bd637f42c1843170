using System;
using System.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The Blocks mode played through the game: its first level (the guide level, a 3x3 board) has
// Piece1 and Piece2 (2x2 boxes, three cells each, on rows 0-1) and Piece3 (a 1x3 bar on row 2).
public class BlocksTests : IDisposable
{
    readonly int coins, level;
    readonly long exp;
    readonly bool wasUnlocked;

    public BlocksTests()
    {
        GameRun.Home();
        var player = GameData.GetPlayerData();
        coins = player.Coin;
        level = player.Level;
        exp = player.Exp;
        wasUnlocked = GameData.GetGameUnLockData().IsUnlock("BLOCKS");
    }

    // Gives back what the test changed: the bought mode, coins and the exp of a finished level.
    public void Dispose()
    {
        GameRun.Home();
        var player = GameData.GetPlayerData();
        if (!wasUnlocked) GameData.GetGameUnLockData().RemoveUnlockGame("BLOCKS");
        if (player.Level == level && player.Exp != exp) player.AddExp((int)(exp - player.Exp), enXpChangeType.game);
        if (player.Coin != coins) player.AddCoin(coins - player.Coin, enCoinChangeType.shop);
    }

    // From Home as a player: a locked Blocks is bought with coins in its pop-up; a player with
    // Blocks progress gets the section list and opens the first level there.
    static void OpenFirstLevel()
    {
        GameRun.View<HomeView>().OnGameClicked("BLOCKS");
        Host.Frames(30);
        if (GameRun.Top() == "UnLockGame")
        {
            GameData.GetPlayerData().AddCoin(ServerConfig.GetInstance().ServerData.gameUnclock.GetUnlockGameCoin("BLOCKS"), enCoinChangeType.shop);
            GameRun.View<UnLockGameView>().OnBtnUnlockGameClicked();
            Host.Frames(30);
            GameRun.View<HomeView>().OnGameClicked("BLOCKS");
            Host.Frames(30);
        }
        if (GameRun.Top() == "SectionSelect")
        {
            LevelManager.playGame(GameType.BLOCKS, GameConfig.GetFirstSection(GameType.BLOCKS).Id, 0);
            Host.Frames(30);
        }
        Assert.Equal("Blocks", SceneManager.GetActiveScene().name);
        Assert.Equal("Game", GameRun.Top());
    }

    static BlocksPieceController Piece(int index)
    {
        return GameObject.Find("Piece" + index).GetComponent<BlocksPieceController>();
    }

    static void DragTo(BlocksPieceController piece, Vector3 world)
    {
        Host.Drag(piece.name, world.x, world.y);
    }

    // One board cell in world units.
    static float Cell()
    {
        var board = Piece(1).transform.parent;
        return (board.TransformPoint(new Vector3(BlocksAreaUtils.instance.getOneCellWidth(), 0, 0)) - board.TransformPoint(Vector3.zero)).x;
    }

    [Fact]
    public void PlayingEveryPieceIntoPlaceCompletesTheLevelSavesItAndOpensTheResultsThenTheNextLevel()
    {
        OpenFirstLevel();
        int section = LevelManager.currentSection;
        int before = LevelManager.getProgress(section);
        var pieces = UnityEngine.Object.FindObjectsOfType<BlocksPieceController>();
        Assert.Equal(3, pieces.Length);
        foreach (var piece in pieces)
        {
            Assert.Equal("Game", GameRun.Top());
            DragTo(piece, piece.getCorrectPos());
            Assert.Equal(piece.getCorrectPos(), piece.transform.position);
            Assert.True(piece.checkPositionCorrect());
        }
        Assert.Equal("LevelSettlement", GameRun.Top());
        Assert.Equal(Math.Max(before, 1), LevelManager.getProgress(section));
        Assert.Equal(Math.Max(before, 1), GameData.GetCompletedSectionCount(GameType.BLOCKS, section));

        // the next level is built in the same scene, with its own pieces in the tray
        GameRun.View<LevelSettleMentView>().OnBtnNextClicked();
        Host.Frames(30);
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal(1, LevelManager.currentLevel);
        pieces = UnityEngine.Object.FindObjectsOfType<BlocksPieceController>();
        Assert.Equal(BlocksLevelGenerator.generatePieceData(BlocksLevelManager.getLevel(section, 1)).Count, pieces.Length);
        Assert.All(pieces, p => Assert.False(p.checkPositionCorrect()));
    }

    [Fact]
    public void APieceDroppedWhereItDoesNotFitGoesBackToTheTray()
    {
        OpenFirstLevel();
        var first = Piece(1);
        var second = Piece(2);
        var bar = Piece(3);
        DragTo(first, first.getCorrectPos());

        // onto the first piece
        Vector3 tray = second.transform.position;
        DragTo(second, first.getCorrectPos());
        Assert.Equal(tray, second.transform.position);

        // the bar hanging 1.2 cells off the board's left edge: its shadow shows on the two cells
        // that are on the board (the cell is rounded to -1, not -2), and the drop is refused
        tray = bar.transform.position;
        Vector3 from = Camera.main.WorldToScreenPoint(tray);
        Vector3 to = Camera.main.WorldToScreenPoint(bar.getCorrectPos() - new Vector3(1.2f * Cell(), 0, 0));
        EngineHost.SendMouse(bar.gameObject, "OnMouseDown", from);
        Host.Frames(1);
        EngineHost.SendMouse(bar.gameObject, "OnMouseDrag", to);
        Host.Frames(1);
        Assert.Equal(new[] { false, true, true }, bar.getShadowCells()[0].Select(c => c.activeSelf));
        EngineHost.SendMouse(bar.gameObject, "OnMouseUp", to);
        Host.Frames(5);
        Assert.Equal(tray, bar.transform.position);

        // one cell off the right edge
        DragTo(bar, bar.getCorrectPos() + new Vector3(Cell(), 0, 0));
        Assert.Equal(tray, bar.transform.position);

        Assert.True(first.checkPositionCorrect());
        Assert.Equal("Game", GameRun.Top());
    }

    [Fact]
    public void HintPutsTheFirstTrayPieceInPlaceForItsCoinsAndPushesAsideAPieceInTheWay()
    {
        OpenFirstLevel();
        int hintCoin = ServerConfig.GetInstance().ServerData.global.hintCoin;
        var first = Piece(1);
        var bar = Piece(3);
        // the bar is first in the tray; Piece1 one row above its place covers part of the bar's row
        Assert.True(bar.transform.position.x < Piece(2).transform.position.x && bar.transform.position.x < first.transform.position.x);
        Vector3 tray = first.transform.position;
        DragTo(first, first.getCorrectPos() + new Vector3(0, Cell(), 0));
        Assert.NotEqual(tray, first.transform.position);

        GameData.GetPlayerData().AddCoin(hintCoin, enCoinChangeType.shop);
        int before = GameData.GetPlayerData().Coin;
        GameRun.View<GameView>().OnBtnHintClicked();
        Host.Frames(5);

        Assert.Equal(before - hintCoin, GameData.GetPlayerData().Coin);
        Assert.True(bar.checkPositionCorrect());
        Assert.Equal(bar.getCorrectPos(), bar.transform.position);
        Assert.Equal(tray, first.transform.position);
        Assert.False(Piece(2).checkPositionCorrect());
        // the pushed piece's cells were freed: it fits in its own place now
        DragTo(first, first.getCorrectPos());
        Assert.True(first.checkPositionCorrect());
        Assert.Equal("Game", GameRun.Top());
    }

    [Fact]
    public void ResetSendsPlayedPiecesBackToTheTrayButKeepsHintedOnes()
    {
        OpenFirstLevel();
        Vector3 tray = Piece(1).transform.position;
        GameData.GetPlayerData().AddCoin(ServerConfig.GetInstance().ServerData.global.hintCoin, enCoinChangeType.shop);
        GameRun.View<GameView>().OnBtnHintClicked();
        Host.Frames(5);
        DragTo(Piece(1), Piece(1).getCorrectPos());
        Assert.True(Piece(1).checkPositionCorrect());

        GameRun.View<GameView>().OnBtnResetClicked();
        Host.Frames(5);

        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<BlocksPieceController>().Length);
        Assert.Equal(tray, Piece(1).transform.position);
        Assert.False(Piece(1).checkPositionCorrect());
        Assert.True(Piece(3).checkPositionCorrect());
        // the board was cleared of the played piece, not of the hinted one
        DragTo(Piece(1), Piece(1).getCorrectPos());
        Assert.True(Piece(1).checkPositionCorrect());
        Vector3 back = Piece(2).transform.position;
        DragTo(Piece(2), Piece(3).getCorrectPos());
        Assert.Equal(back, Piece(2).transform.position);
    }

    [Fact]
    public void AHintMovesTheFingerOnAndSkippingTheGuideStopsItForTheRestOfTheLevel()
    {
        OpenFirstLevel();
        var guide = BlocksGuideManager.instance;
        Assert.True(guide.isInGuideLevel());
        Assert.True(guide.guideHand.IsAnimRunning());
        // picked up and dropped back in the tray, the finger shows again
        DragTo(Piece(2), Piece(2).transform.position);
        Assert.True(guide.guideHand.IsAnimRunning());
        // a hint places the finger's piece (the bar) and the finger moves on to the next, Piece2
        GameData.GetPlayerData().AddCoin(ServerConfig.GetInstance().ServerData.global.hintCoin, enCoinChangeType.shop);
        GameRun.View<GameView>().OnBtnHintClicked();
        Host.Frames(40);
        Assert.Equal((Vector2)Piece(2).getCorrectPos(), (Vector2)guide.guideHand.transform.position);

        GameRun.View<GameView>().OnBtnSkipGuideClicked();
        Host.Frames(5);
        Assert.False(guide.isInGuideLevel());
        Assert.False(guide.guideHand.IsAnimRunning());

        // a drop no longer starts the finger again
        DragTo(Piece(1), Piece(1).getCorrectPos());
        Assert.False(guide.guideHand.IsAnimRunning());
    }
}

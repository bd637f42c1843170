using System.Collections.Generic;
using System.Linq;
using Pelvavik;
using UnityEngine;
using Xunit;

// The Tangram mode played through the game: pieces dragged with the mouse messages, the game bar's
// buttons pressed.
public class TangramTests
{
    // Starts the level (of the first section by default) as the level list's button does; gives
    // the tray pieces in tray order. In the bundled first section level 0 is the guide level (two
    // triangles making a square) and level 1 has three pieces and no obstacle.
    public static List<PieceController> Play(int level, int sectionId = 0)
    {
        GameRun.Home();
        if (sectionId == 0) sectionId = GameConfig.GetFirstSection(GameType.TANGRAM).Id;
        LevelManager.playGame(GameType.TANGRAM, sectionId, level);
        Host.Frames(30);
        Assert.Equal("Game", GameRun.Top());
        return Pieces();
    }

    public static List<PieceController> Pieces()
    {
        return Object.FindObjectsOfType<PieceController>().Where(p => p.name.StartsWith("Piece")).OrderBy(p => p.name).ToList();
    }

    public static void DragTo(PieceController piece, Vector3 to)
    {
        Host.Drag(piece.name, to.x, to.y);
    }

    public static void AssertInTray(PieceController piece)
    {
        Assert.True(piece.isInSelectedArea(), piece.name + " should be in the tray");
        AssertAt(piece.getSelectAreaPos(), piece);
    }

    public static void AssertPlaced(PieceController piece)
    {
        Assert.False(piece.isInSelectedArea(), piece.name + " should be on the board");
        AssertAt(piece.getCorrectPos(), piece);
    }

    static void AssertAt(Vector3 expected, PieceController piece)
    {
        Vector3 at = piece.transform.position;
        Assert.True(Mathf.Abs(at.x - expected.x) < 0.001f && Mathf.Abs(at.y - expected.y) < 0.001f, piece.name + " at " + at + ", not " + expected);
    }

    // Sets the player's coins through the player's own API (tests put the old amount back).
    public static void SetCoins(int amount)
    {
        GameData.GetPlayerData().AddCoin(amount - GameData.GetPlayerData().Coin, enCoinChangeType.shop);
    }

    [Fact]
    public void PlayingEveryPieceToItsPlaceSavesTheLevelAndOpensTheResults()
    {
        using var saved = new PlayerDataTests.Saved();
        // a player new to the mode starts its guide level from Home
        int section = GameConfig.GetFirstSection(GameType.TANGRAM).Id;
        Saved.Progress(GameType.TANGRAM, section, 0);
        Host.Call("HomeView.OnGameClicked", new[] { "TANGRAM" });
        Host.Frames(30);
        Assert.Equal("Game", GameRun.Top());
        var pieces = Pieces();
        Assert.Equal(2, pieces.Count);

        foreach (var piece in pieces)
        {
            Assert.NotEqual("LevelSettlement", GameRun.Top());
            DragTo(piece, piece.getCorrectPos());
            AssertPlaced(piece);
        }

        Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.TANGRAM, section));
        Assert.Equal(1, HPrefs.GetValue<GameLevelData>("PUZZLEBOX_LEVEL_DATA").GetSectionCompletedCount(GameType.TANGRAM, section));
        Assert.Equal("LevelSettlement", GameRun.Top());
        Assert.NotNull(GameRun.View<LevelSettleMentView>());
    }

    [Fact]
    public void AWrongDropGoesBackToTheTrayAndPiecesSideBySideStay()
    {
        var pieces = Play(1);
        var first = pieces[0];
        var other = pieces.First(p => p.getCorrectPos() != first.getCorrectPos());
        var partner = pieces.First(p => p != first && p.getCorrectPos() == first.getCorrectPos());
        DragTo(first, first.getCorrectPos());
        AssertPlaced(first);

        // over a placed piece
        DragTo(other, first.getCorrectPos());
        AssertInTray(other);
        // one cell left of its place, off the board (the board is 6 units wide at x = 0, 3 units a cell)
        DragTo(other, other.getCorrectPos() - new Vector3(1.9f, 0));
        AssertInTray(other);

        // a piece sharing only edges with the placed one stays
        DragTo(partner, partner.getCorrectPos());
        AssertPlaced(partner);
        AssertPlaced(first);

        // over an obstacle (level 2 has one, fixed on the board)
        pieces = Play(2);
        var obstacle = Object.FindObjectsOfType<PieceController>().Single(p => p.name.StartsWith("obstacle"));
        other = pieces.First(p => p.getCorrectPos() != obstacle.getCorrectPos());
        DragTo(other, obstacle.getCorrectPos());
        AssertInTray(other);
        AssertAt(obstacle.getCorrectPos(), obstacle);
    }

    [Fact]
    public void AHintPlacesAPieceForCoinsOrOpensTheShopWithoutThem()
    {
        var pieces = Play(1);
        int hintCoin = MonoSingleton<ServerConfig>.GetInstance().ServerData.global.hintCoin;
        int coins = GameData.GetPlayerData().Coin;
        SetCoins(hintCoin + 5);
        try
        {
            Host.Call("GameView.OnBtnHintClicked", new string[0]);
            Assert.Equal(5, GameData.GetPlayerData().Coin);
            AssertPlaced(pieces[0]);
            AssertInTray(pieces[1]);

            Host.Call("GameView.OnBtnHintClicked", new string[0]);
            Assert.Equal("Shop", GameRun.Top());
            Assert.Equal(5, GameData.GetPlayerData().Coin);
            AssertInTray(pieces[1]);
            AssertInTray(pieces[2]);
        }
        finally
        {
            SetCoins(coins);
        }
    }

    [Fact]
    public void ResetSendsThePlayedPiecesBackAndKeepsTheHintedOnes()
    {
        var pieces = Play(1);
        DragTo(pieces[0], pieces[0].getCorrectPos());
        int coins = GameData.GetPlayerData().Coin;
        SetCoins(100);
        Host.Call("GameView.OnBtnHintClicked", new string[0]);
        SetCoins(coins);
        AssertPlaced(pieces[1]);

        Host.Call("GameView.OnBtnResetClicked", new string[0]);
        pieces = Pieces();
        Assert.Equal(3, pieces.Count);
        AssertInTray(pieces[0]);
        AssertPlaced(pieces[1]);
        AssertInTray(pieces[2]);
        Assert.Equal("Game", GameRun.Top());
    }

    [Fact]
    public void TheGuideLeadsPieceByPieceStartsAgainAfterAResetAndCanBeSkipped()
    {
        var pieces = Play(0);
        // the guide lets only its current piece move
        DragTo(pieces[1], pieces[1].getCorrectPos());
        AssertInTray(pieces[1]);
        DragTo(pieces[0], pieces[0].getCorrectPos());
        AssertPlaced(pieces[0]);

        // after a reset the guide points at the first piece again
        Host.Call("GameView.OnBtnResetClicked", new string[0]);
        pieces = Pieces();
        AssertInTray(pieces[0]);
        DragTo(pieces[1], pieces[1].getCorrectPos());
        AssertInTray(pieces[1]);

        Host.Call("GameView.OnBtnSkipGuideClicked", new string[0]);
        DragTo(pieces[1], pieces[1].getCorrectPos());
        AssertPlaced(pieces[1]);
        AssertInTray(pieces[0]);
    }

    [Fact]
    public void AHintedPieceCountsForTheGuideAsOnePlacedByHandAlsoAfterAReset()
    {
        using var saved = new Saved();
        Saved.Coins(100);
        foreach (bool reset in new[] { false, true })
        {
            Play(0);
            Host.Call("GameView.OnBtnHintClicked", new string[0]);
            if (reset) Host.Call("GameView.OnBtnResetClicked", new string[0]);
            var pieces = Pieces();
            AssertPlaced(pieces[0]);
            // the guide has gone on to the next piece, which moves
            DragTo(pieces[1], pieces[1].getCorrectPos());
            AssertPlaced(pieces[1]);
        }
    }
}

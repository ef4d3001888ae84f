/*
 * Checks the bomb that can be bought during play. SpawnBomb takes 100 coins from the saved
 * balance, sends the waiting piece down to y -6, and puts the bomb in its place. Dropping the bomb
 * clears the cells around it, and pressing SpawnBomb a second time cancels the bomb and refunds
 * the coins. Coin balances are checked after a reload from the save file, so they show what was
 * saved rather than what is held in memory.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BombTests : GameTest
{
    /// <summary>
    /// Returns null when no bomb exists; SingleOrDefault throws if there are two, so a duplicate
    /// bomb fails the test.
    /// </summary>
    static BombHolderScript Bomb() => Object.FindObjectsOfType<BombHolderScript>().SingleOrDefault();

    static void AssertSaved(int coins)
    {
        // The count is set to -1 first, so a Load that reads nothing leaves a value no test
        // expects instead of the old in-memory count.
        DataManagerScript.dataManager.coins = -1;
        DataManagerScript.dataManager.Load();
        Assert.Equal(coins, DataManagerScript.dataManager.coins);
    }

    [Fact]
    public void ABoughtBombClearsTheCellsAroundIt()
    {
        Start(7);
        Run("drag 1 3");
        BlockHolderScript piece = Piece();
        Run("click DataManager SetData coins 300");
        Run("click GameManager SpawnBomb");
        AssertSaved(200);
        Assert.Equal(-6f, piece.home.y);
        Assert.Same(Bomb(), Piece());

        Run("drag 2 4");
        // The drop cell (2,4) and the cell (1,4) beside it are emptied, while (1,3), filled by the
        // earlier drag, keeps its colour 4.
        Assert.Equal(new[] { 4, 0, 0 }, new[] { Cell(1, 3).GetColorInt(), Cell(1, 4).GetColorInt(), Cell(2, 4).GetColorInt() });
        Assert.Equal(Object.FindObjectsOfType<GridTriangleScript>().Count(c => c.GetColorInt() == 0), gm.numberOfEmptySquares);
        Assert.Equal(0, CoinsEarnt(gm));
        Assert.Contains(Engine.said, l => l.StartsWith("sound explode3"));
        // Compared with == so that Unity's check for destroyed objects applies.
        Assert.True(Bomb() == null);
        Assert.Same(piece, Piece());
        Run("click GameManager SpawnBomb");
        // 300 minus 100 for the first bomb and 100 for this one leaves 100, so a bomb that has
        // been used is not refunded.
        Assert.Equal(100, DataManagerScript.dataManager.coins);
    }

    [Fact]
    public void PressedAgainTheBombGoesAndTheCoinsComeBack()
    {
        Start(7);
        BlockHolderScript piece = Piece();
        Run("click DataManager SetData coins 300");
        Run("click GameManager SpawnBomb");
        Run("click GameManager SpawnBomb");
        AssertSaved(300);
        Assert.True(Bomb() == null);
        Assert.Same(piece, Piece());
    }

    [Fact]
    public void WithTooFewCoinsOrAfterGameOverNoBombComes()
    {
        Start(7);
        Run("click GameManager SpawnBomb");
        // With too few coins, the shop panel is sent to its shown spot instead of a bomb
        // appearing.
        Assert.True(gm.shopPanel.GetComponent<PositionScript>().target.Equals(gm.shopPanel.GetComponent<PositionScript>().position1));
        Assert.Equal(0, DataManagerScript.dataManager.coins);
        Assert.Null(Bomb());

        EndGame();
        Run("click DataManager SetData coins 300");
        Run("click GameManager SpawnBomb");
        Assert.Equal(300, DataManagerScript.dataManager.coins);
        Assert.Null(Bomb());
    }
}

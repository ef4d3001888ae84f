/*
 * Checks the clearing of triangles formed by tiles of one colour. Cells are coloured directly, the
 * waiting piece is dropped, and the test reads the number of triangles formed, the score, the
 * empty-cell count, the cleared cells and any achievement reported.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FormingTests : GameTest
{
    [Fact]
    public void FourTilesOfOneColourMakingATriangleClear()
    {
        Start(1874); // a three-triangle piece, then a single, all of one colour
        Run("drag 2 4");
        Run("tap");
        Run("drag 1 4");
        // All four tiles of the formed triangle are emptied, so the board returns to 25 empty
        // cells.
        Assert.All(new[] { Cell(2, 3), Cell(2, 4), Cell(2, 5), Cell(1, 4) }, c => Assert.Equal(0, c.GetColorInt()));
        Assert.Equal(25, gm.numberOfEmptySquares);
        Assert.Equal(1, gm.trianglesFormedThisGame);
        Assert.Equal(1, DataManagerScript.dataManager.trianglesFormed);
        // Forming this triangle earns 4 coins.
        Assert.Equal(4, CoinsEarnt(gm));
        Assert.Contains("sound Item1A from GameManager at pitch 1.00, volume 0.60", Engine.said);
        // The shown score of 14 also becomes the high score.
        Assert.Equal("14", gm.scoreText.text);
        Assert.Equal("14", gm.highScoreText.text);
    }

    // The waiting single of seed 1 is dropped on a cell; the other cells named are given its colour first.
    [Theory]
    [InlineData("2,3 2,4 3,3", 2, 2, 1, 10, "")] // a down triangle
    [InlineData("2,3 2,5", 2, 4, 0, 0, "")] // (1,4) is of another colour
    [InlineData("1,1 1,2 1,3", 2, 2, 1, 10, "")] // at the board's edge, beside the -1 border
    [InlineData("2,2 2,3 3,3 2,5 1,4", 2, 4, 2, 36, GPGSIds.achievement_double_triangle)]
    [InlineData("3,3 3,4 3,6 3,7 2,4 2,5 2,6 4,4 4,6", 3, 5, 4, 136, GPGSIds.achievement_quadruple_triangle)]
    public void CheckGridClearsEachTriangleThatTheLastTileCompletes(string same, int row, int col, int formed, int multiplied, string achievement)
    {
        Start(1);
        int colour = Colours(Piece())[0];
        string[] cells = same.Split(' ');
        foreach (string cell in cells)
            Cell(int.Parse(cell.Split(',')[0]), int.Parse(cell.Split(',')[1])).SetColorInt(colour);
        // For colours 1 to 4, colour % 4 + 1 always gives a different one (1→2, 2→3, 3→4, 4→1), so
        // (1,4) cannot complete the triangle.
        if (formed == 0) Cell(1, 4).SetColorInt(colour % 4 + 1);
        // The game's count is reset from the board so that it matches the cells coloured directly
        // above before the drop.
        gm.numberOfEmptySquares = Object.FindObjectsOfType<GridTriangleScript>().Count(c => c.GetColorInt() == 0);
        Run("drag " + row + " " + col);

        Assert.Equal(formed, gm.trianglesFormedThisGame);
        // The score is 1 for the placed tile plus the multiplied score for what it formed; for
        // example, 1 + 36 for two triangles.
        Assert.Equal(1 + multiplied, gm.score);
        Assert.Equal(Object.FindObjectsOfType<GridTriangleScript>().Count(c => c.GetColorInt() == 0), gm.numberOfEmptySquares);
        // The drop cell is emptied only when a triangle formed; otherwise it keeps the piece's
        // colour.
        Assert.Equal(formed == 0 ? colour : 0, Cell(row, col).GetColorInt());
        // An empty achievement id means that no achievement line is expected.
        Assert.Equal(achievement != "", Engine.said.Contains("Play Games achievement " + achievement + " 100"));
    }
}

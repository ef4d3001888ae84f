/*
 * Checks how a piece is placed. It covers which cells its triangles land on, sending the piece
 * home when it does not fit, and the colour preview while the piece is held. It also covers
 * turning by tap and offering only single pieces once every free cell is cut off. Board snapshots
 * taken with Board() show that a failed drop changes nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PieceTests : GameTest
{
    /// <summary>
    /// Joins the colours of the whole board into one string, so two snapshots can be compared for
    /// any change.
    /// </summary>
    static string Board() => string.Join(",", Object.FindObjectsOfType<GridTriangleScript>().Select(c => c.GetColorInt()));

    static Color Shown(int row, int col) => Cell(row, col).GetComponent<SpriteRenderer>().color;

    [Fact]
    public void AThreeTrianglePieceLandsOnAnUpCellAndItsNeighbours()
    {
        Start(2);
        int[] colours = Colours(Piece());
        Assert.Equal(3, colours.Length);
        Run("drag 1 3");
        // The piece's colours, in order, fill the up cell (1,3), then (1,4), then (1,2).
        Assert.Equal(colours, new[] { Cell(1, 3).GetColorInt(), Cell(1, 4).GetColorInt(), Cell(1, 2).GetColorInt() });
        // 25 cells less the three filled leaves 22 empty.
        Assert.Equal(22, gm.numberOfEmptySquares);
    }

    [Fact]
    public void APieceThatDoesNotFitGoesBackHome()
    {
        Start(1);
        Run("drag 1 3");
        string board = Board();
        BlockHolderScript piece = Piece();
        Assert.Equal(3, piece.GetNumberOfTriangles());

        Run("drag 1 1"); // its left triangle is beside the board
        Run("drag 1 3"); // its first triangle is over a cell that holds a block
        Run("press 540 346");
        Run("move 540 760"); // lifted over cells that it fits
        Run("move 60 700"); // and dropped beside it
        Run("release");
        Assert.Equal(board, Board());
        Assert.Equal(3, piece.transform.childCount);
        // After each failed drop, the piece is back at its home with all three of its triangles
        // still attached.
        Assert.True(Vector2.Distance(piece.transform.position, piece.home) < 0.01f);
        Assert.Equal(6, piece.rotate);
    }

    [Fact]
    public void CellsShowTheColoursOfAFittingPieceHeldOverThem()
    {
        Start(7);
        int[] colours = Colours(Piece());
        Run("press 540 346");
        Run("move 492 955");
        // Held over (4,4) and (4,5), those cells show the colours of the piece's first and second
        // triangles, looked up in TriangleBlockScript.colours.
        Assert.Equal(TriangleBlockScript.colours[colours[0]], Shown(4, 4));
        Assert.Equal(TriangleBlockScript.colours[colours[1]], Shown(4, 5));

        Run("move 684 955"); // the second triangle leaves the board
        // Once a triangle is off the board the piece no longer fits, and the whole preview is
        // withdrawn back to colour 0.
        Assert.Equal(TriangleBlockScript.colours[0], Shown(4, 6));
        Assert.Equal(TriangleBlockScript.colours[0], Shown(4, 4));
        Run("move 492 955");
        Run("move 540 346");
        Run("release");
        // Taken back to its home and released, the piece leaves no preview behind.
        Assert.Equal(TriangleBlockScript.colours[0], Shown(4, 4));
        Assert.Equal(TriangleBlockScript.colours[0], Shown(4, 5));
    }

    [Fact]
    public void ATapTurnsARestingPieceBySixtyDegrees()
    {
        Start(7);
        BlockHolderScript piece = Piece();
        int[] colours = Colours(piece);
        Run("tap");
        Assert.Equal(1, piece.rotate);
        // Each tap adds one to rotate and 60 degrees to the z angle.
        Assert.Equal(60f, Mathf.Round(piece.transform.eulerAngles.z));
        Run("press 540 346");
        Run("move 540 900");
        Run("move 540 40");
        Run("release"); // lifted, so not turned though it is dropped at the bottom
        // A lift that ends at the bottom does not count as a tap, so rotate stays at 1.
        Assert.Equal(1, piece.rotate);
        Run("tap");
        Assert.Equal(120f, Mathf.Round(piece.transform.eulerAngles.z));

        Run("drag 1 3"); // the down triangle now sits left of the up one
        // At 120 degrees the order is swapped, with the first colour on (1,3) and the second on
        // (1,2).
        Assert.Equal(colours, new[] { Cell(1, 3).GetColorInt(), Cell(1, 2).GetColorInt() });
    }

    [Fact]
    public void OnlySinglesComeOnceEveryFreeCellIsIsolated()
    {
        Start(1);
        foreach (GridTriangleScript cell in Object.FindObjectsOfType<GridTriangleScript>())
            if (!(cell.GetGridY() == 1 && (cell.GetGridX() == 1 || cell.GetGridX() == 5)))
                cell.SetColorInt((cell.GetGridX() + cell.GetGridY()) % 4 + 1);
        gm.numberOfEmptySquares = 2;
        // Seed 1's single fills (1,1), leaving (1,5) as the only free cell.
        Run("drag 1 1");
        Assert.True(gm.OnlySinglesLeft());
        // With only a cut-off cell free, the next piece has one triangle.
        Assert.Equal(1, Piece().GetNumberOfTriangles());
    }
}

/*
 * Checks a fresh start and the first move: the defaults written on a first run, their reload on a
 * second Start in the same data folder, and a two-triangle piece dragged onto the board.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests : GameTest
{
    [Fact]
    public void FirstRunWritesDefaultsAndASecondStartLoadsThem()
    {
        Start(1);
        Assert.True(File.Exists(Path.Combine(data, "playerInfo.dat")));
        Assert.Equal(1, PlayerPrefs.GetInt("soundOn"));
        Assert.Equal(0, DataManagerScript.dataManager.coins);
        Assert.Equal(25, Object.FindObjectsOfType<GridTriangleScript>().Count(c => c.GetColorInt() == 0));
        // The first piece waits at its home, (0, -3.2).
        Assert.True(Vector2.Distance(Piece().transform.position, new Vector3(0f, -3.2f, 0f)) < 0.01f);
        Assert.True(gm.tutorialCanvas.enabled);

        Run("click DataManager SetData coins 42");
        Run("click GameManager CloseTutorial");
        // Starting again on the same folder shows the saved 42 coins and keeps the tutorial
        // closed.
        Start(1);
        Assert.Equal(42, DataManagerScript.dataManager.coins);
        Assert.Equal("42", Find<UnityEngine.UI.Text>("Coin Text").text);
        Assert.False(gm.tutorialCanvas.enabled);
    }

    [Fact]
    public void ADraggedPieceFillsTheCellsUnderIt()
    {
        Start(7);
        BlockHolderScript pair = Piece();
        int[] colours = Colours(pair);
        Assert.Equal(2, colours.Length);
        Run("drag 1 3");
        Assert.Equal(colours, new[] { Cell(1, 3).GetColorInt(), Cell(1, 4).GetColorInt() });
        // Placing two triangles scores 2, and the empty cells fall from 25 to 23.
        Assert.Equal(2, gm.score);
        Assert.Equal(23, gm.numberOfEmptySquares);
        Assert.Equal("2", gm.scoreText.text);
        // Compared with == so that Unity's check for destroyed objects applies; the placed piece
        // is gone and a new one waits.
        Assert.True(pair == null);
        Assert.NotNull(Piece());
    }
}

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
        Assert.Equal(new Vector3(0f, -3.2f, 0f).ToString(), Piece().transform.position.ToString());
        Assert.True(gm.tutorialCanvas.enabled);

        Run("click DataManager SetData coins 42");
        Run("click GameManager CloseTutorial");
        Start(1);
        Assert.Equal(42, DataManagerScript.dataManager.coins);
        Assert.Equal("42", Find<UnityEngine.UI.Text>("Coin Text").text);
        Assert.False(gm.tutorialCanvas.enabled);
    }

    [Fact]
    public void DraggedPiecesFillTheCellsUnderThem()
    {
        Start(1);
        BlockHolderScript single = Piece();
        int colour = Colours(single)[0];
        Run("drag 1 1");
        Assert.Equal(colour, Cell(1, 1).GetColorInt());
        Assert.True(single == null);

        int[] pair = Colours(Piece());
        Assert.Equal(2, pair.Length);
        Run("drag 1 3");
        Assert.Equal(pair, new[] { Cell(1, 3).GetColorInt(), Cell(1, 4).GetColorInt() });
        Assert.Equal(3, gm.score);
        Assert.Equal(22, gm.numberOfEmptySquares);
        Assert.Equal("3", gm.scoreText.text);
        Assert.NotNull(Piece());
    }
}

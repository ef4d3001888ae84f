using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh on a data folder of its own, through play/'s scene and commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;
    protected GameManagerScript gm;

    protected GameTest() => UnityEngine.Purchasing.StoreStandIn.Reset();

    protected void Start(int seed)
    {
        Scene.Start(data, seed);
        gm = Find<GameManagerScript>("GameManager");
    }

    protected static string Run(string command) => Commands.Run(command);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static GridTriangleScript Cell(int row, int col) => Object.FindObjectsOfType<GridTriangleScript>().Single(c => c.GetGridY() == row && c.GetGridX() == col);

    protected static BlockHolderScript Piece() => Object.FindObjectsOfType<BlockHolderScript>().SingleOrDefault(h => h.home.y == -3.2f);

    protected static int[] Colours(BlockHolderScript piece) => piece.GetComponentsInChildren<TriangleBlockScript>().Select(t => t.colour).ToArray();

    /// <summary>Seed 1's single fills the last free cell, (1, 1), of a board of colours that form no triangle,
    /// in a game that has earnt these coins and this score.</summary>
    protected void EndGame(int coins = 0, int score = 0)
    {
        Start(1);
        foreach (GridTriangleScript cell in Object.FindObjectsOfType<GridTriangleScript>())
            if (cell != Cell(1, 1)) cell.SetColorInt((cell.GetGridX() + cell.GetGridY()) % 4 + 1);
        gm.numberOfEmptySquares = 1;
        for (int i = 0; i < coins; i++) gm.AddCoin();
        gm.score = score;
        Run("drag 1 1");
    }

    protected static int CoinsEarnt(GameManagerScript gm) => (int)typeof(GameManagerScript).GetField("coinsEarnt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm);

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
        Directory.Delete(data, true);
    }
}

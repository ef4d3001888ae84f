using System;
using System.IO;
using System.Linq;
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

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
        Directory.Delete(data, true);
    }
}

/*
 * Exercises the menus and the feel of the game. It covers tutorial paging and closing, and pause
 * sending the piece or the bomb off to y -6 and back to -3.2. It also covers sounds with sound on
 * and off, the rate button, and panels and tutorial dots that ease over several frames. Results
 * are read from scene objects, from PlayerPrefs and from the lines the engine records in
 * Engine.said.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
    /// <summary>
    /// Scales of the four tutorial dots, rounded to two places; the dot for the current page reads
    /// 1.5 and the others read 1.
    /// </summary>
    float[] DotScales() => new[] { gm.circle1, gm.circle2, gm.circle3, gm.circle4 }.Select(c => (float)System.Math.Round(c.transform.localScale.x, 2)).ToArray();

    [Fact]
    public void SwipesTurnTheTutorialsPagesAndClosingItKeepsTheData()
    {
        Start(1);
        Run("click DataManager SetData coins 42");
        Run("click DataManager SetData score 17");
        // A short swipe of 0.1 still moves a whole page; with four pages, the second page sits at
        // about 1/3, or 0.333.
        Run("swipe 0.1");
        Assert.Equal(0.333f, gm.tutScrollView.horizontalNormalizedPosition, 0.001f);
        Assert.Equal(new[] { 1f, 1.5f, 1f, 1f }, DotScales());
        Run("swipe 0.1");
        // Swiping forward and then back returns to the same page and the same dot.
        Run("swipe -0.1");
        Assert.Equal(0.333f, gm.tutScrollView.horizontalNormalizedPosition, 0.001f);
        Assert.Equal(new[] { 1f, 1.5f, 1f, 1f }, DotScales());

        DataManagerScript kept = DataManagerScript.dataManager;
        Run("click GameManager CloseTutorial");
        // Fetched again after the tutorial closes, so the checks below read the GameManager that
        // is now in the scene; they expect the earlier DataManager to be the only one.
        gm = Find<GameManagerScript>("GameManager");
        Assert.Equal(1, PlayerPrefs.GetInt("hasCompletedTutorial"));
        Assert.False(gm.tutorialCanvas.enabled);
        Assert.Same(kept, DataManagerScript.dataManager);
        Assert.Single(Object.FindObjectsOfType<DataManagerScript>());
        Assert.Equal(("42", "17"), (gm.coinText.text, gm.highScoreText.text));
        Assert.NotNull(Piece());
    }

    [Fact]
    public void PauseSendsThePieceOrTheBombAwayAndBringsItBack()
    {
        Start(1);
        BlockHolderScript piece = Piece();
        PositionScript pause = gm.pausePanel.GetComponent<PositionScript>(), bombButton = gm.bombButtonPanel.GetComponent<PositionScript>();
        Run("click GameManager Pause");
        // While paused, the piece sits at y -6, away from its home at -3.2, and the bomb button
        // panel heads off to the right.
        Assert.Equal(-6f, piece.transform.position.y, 0.01f);
        Assert.Equal((pause.position1, bombButton.offScreenRight), (pause.target, bombButton.target));
        Run("click GameManager Pause");
        Assert.Equal(-3.2f, piece.transform.position.y, 0.01f);
        Assert.Equal(bombButton.onScreenRight, bombButton.target);
        Assert.NotEqual(pause.position1, pause.target);

        Run("click DataManager SetData coins 100");
        Run("click GameManager SpawnBomb");
        BombHolderScript bomb = Object.FindObjectsOfType<BombHolderScript>().Single();
        Run("click GameManager Pause");
        Assert.Equal(-6f, bomb.transform.position.y, 0.01f);
        Run("click GameManager Pause");
        Assert.Equal(-3.2f, bomb.transform.position.y, 0.01f);
        // While a bomb is out, unpausing brings back the bomb rather than the piece, which stays
        // at -6.
        Assert.Equal(-6f, piece.transform.position.y, 0.01f);

        // Restarting from the pause panel cancels the bomb and refunds it.
        Run("click GameManager Pause");
        Run("click GameManager Reset");
        Run("click GameManager Pause");
        Run("click GameManager Pause");
        Assert.Empty(Object.FindObjectsOfType<BombHolderScript>());
        Assert.Equal(-3.2f, Piece().transform.position.y, 0.01f);
        // 100 coins were set, 100 were spent on the bomb, and the 100 were refunded.
        Assert.Equal(100, DataManagerScript.dataManager.coins);
    }

    [Fact]
    public void SoundsPlayOnlyWhileSoundIsOn()
    {
        Start(7);
        Run("tap");
        Run("drag 1 2");
        Run("click GameManager PlayButtonSound");
        // Each sound line is cut to its name and its source: the text before " at ", with the
        // six-character "sound " prefix removed.
        Assert.Equal(new[] { "droplet from Block Holder(Clone)", "click2 from Sound Player", "tap2 from GameManager" },
            Engine.said.Where(l => l.StartsWith("sound")).Select(l => l.Split(" at ")[0].Substring(6)));

        // With soundOn at 0, the same tap, drop and button press produce no sound lines, although
        // the drop still fills (2,5).
        PlayerPrefs.SetInt("soundOn", 0);
        Engine.said.Clear();
        Run("tap");
        Run("drag 2 5");
        Run("click GameManager PlayButtonSound");
        Assert.NotEqual(0, Cell(2, 5).GetColorInt());
        Assert.DoesNotContain(Engine.said, l => l.StartsWith("sound"));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Start(1);
        Run("click GameManager RateButtonPress");
        Assert.Contains("open url market://details?id=com.example.trifull", Engine.said);
    }

    [Fact]
    public void PanelsAndDotsEaseOverFrames()
    {
        Start(1);
        PositionScript shop = gm.shopPanel.GetComponent<PositionScript>();
        gm.ShowShop();
        gm.tutScrollView.horizontalNormalizedPosition = 0.1f;
        // After two frames, the shop sits between its start and 0 and the second dot between 1 and
        // 1.5, which shows gradual easing; Commands.Settle then runs the easing to its end.
        Engine.Frame();
        Engine.Frame();
        Assert.InRange(shop.transform.localPosition.x, -1499f, -1f);
        Assert.InRange(gm.circle2.transform.localScale.x, 1.01f, 1.49f);
        Commands.Settle();
        Assert.Equal(0f, shop.transform.localPosition.x, 0.01f);
    }
}

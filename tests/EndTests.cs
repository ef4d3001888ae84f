/*
 * Drives the game to its end through GameTest.EndGame, which fills the last free cell. It then
 * checks the end panels, the halved coin award and its doubling by the rewarded ad, and the Play
 * Games reports. It also checks the payout, the share picture and the share text, and Replay.
 * Panels are judged by the PositionScript target they head for, since their movement eases over
 * several frames.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EndTests : GameTest
{
    /// <summary>
    /// Compares the target rather than the current position, so the check holds before the panel
    /// has finished moving.
    /// </summary>
    static bool Heads(GameObject panel, Vector3 spot) => panel.GetComponent<PositionScript>().target.Equals(spot);

    [Fact]
    public void FillingTheLastCellEndsTheGameWithHalfTheCoins()
    {
        EndGame(coins: 7);
        Assert.Null(Piece());
        // The 7 coins earnt are halved and rounded down to give 3.
        Assert.Equal("Well Done!\nYou earnt 3 coins!\nDo you want to watch an ad to double your coins?", gm.coinsEarntText.text);
        Assert.True(gm.acceptButton.gameObject.activeSelf && gm.declineButton.gameObject.activeSelf);
        Assert.False(gm.acceptButton2.gameObject.activeSelf);
        Assert.True(Heads(gm.coinsEarntPanel, gm.coinsEarntPanel.GetComponent<PositionScript>().position1));
        Assert.True(Heads(gm.bombButtonPanel, gm.bombButtonPanel.GetComponent<PositionScript>().position1));
    }

    [Fact]
    public void GameOverReportsToPlayGames()
    {
        // The placing drag adds 1 to the set score of 260, so 261 is reported; one tile placed and
        // no triangle formed give the totals 1 and 0.
        EndGame(score: 260);
        Assert.Contains("Play Games leaderboard " + GPGSIds.leaderboard_high_scores + " 261", Engine.said);
        Assert.Contains("Play Games leaderboard " + GPGSIds.leaderboard_total_tiles_placed + " 1", Engine.said);
        Assert.Contains("Play Games leaderboard " + GPGSIds.leaderboard_total_triangles_formed + " 0", Engine.said);
        foreach (string n in new[] { "100", "500", "1000", "5000", "10000" })
        {
            // Each tile-placing achievement advances by one step for the single tile, while each
            // triangle achievement stays at 0 steps.
            Assert.Equal(1, PlayGamesPlatform.Instance.steps["ACHIEVEMENT_PLACE_" + n + "_TILES_ID"]);
            Assert.Equal(0, PlayGamesPlatform.Instance.steps["ACHIEVEMENT_FORM_" + n + "_TRIANGLES_ID"]);
        }
        // Exactly these five score achievements, all at or below 261, are reported at 100, in this
        // order; no score achievement line beyond them appears.
        Assert.Equal(new[] { 50, 100, 150, 200, 250 }.Select(s => "Play Games achievement ACHIEVEMENT_SCORE_" + s + "_ID 100"),
            Engine.said.Where(l => l.Contains("_SCORE_")));
    }

    [Fact]
    public void WatchingTheRewardedAdDoublesTheCoins()
    {
        EndGame(coins: 7);
        Run("click GameManager ShowRewardedAd");
        // Doubling the halved 3 gives 6.
        Assert.Equal("Thanks!\nYou get 6 coins!", gm.coinsEarntText.text);
        Assert.True(gm.acceptButton2.gameObject.activeSelf);
        Assert.False(gm.acceptButton.gameObject.activeSelf || gm.declineButton.gameObject.activeSelf);
        // By this point the rewarded ad is expected to have been reported loaded twice.
        Assert.Equal(2, Engine.said.Count(l => l.StartsWith("rewarded ad") && l.EndsWith("loaded")));
    }

    [Fact]
    public void AcceptingPaysOutAndMakesTheSharePicture()
    {
        EndGame(coins: 7, score: 40);
        Run("click GameManager ShowEnd");
        DataManagerScript.dataManager.Load();
        // After ShowEnd the save holds the 3 halved coins, and a score of 41, which is the set 40
        // plus 1 for the placing drag.
        Assert.Equal(3, DataManagerScript.dataManager.coins);
        Assert.Equal(41, DataManagerScript.dataManager.score);
        StbImageSharp.ImageResult png = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(data, "screenshot.png")));
        // The picture written to the data folder is 865 by 445 pixels, and the sprite shown for
        // sharing has the same width.
        Assert.Equal((865, 445), (png.Width, png.Height));
        Assert.Equal(865, gm.shareImage.sprite.texture.width);
        Assert.True(Heads(gm.coinsEarntPanel, gm.coinsEarntPanel.GetComponent<PositionScript>().offScreenRight));
        Assert.True(gm.replayButton.gameObject.activeSelf);
        Assert.True(Heads(gm.buttonPanel, gm.buttonPanel.GetComponent<PositionScript>().position1));

        // The textures of one capture are released by the next.
        ulong held = Texture.currentTextureMemory;
        Run("click GameManager ShowEnd");
        Assert.Equal(held, Texture.currentTextureMemory);
    }

    [Fact]
    public void SharingHandsTheScoreAndPictureToTheShareSheet()
    {
        EndGame();
        Run("click GameManager ShowEnd");
        Run("click GameManager ShareButton");
        Assert.True(Heads(gm.sharePanel, gm.sharePanel.GetComponent<PositionScript>().position1));
        Run("click GameManager ConfirmShare");
        long size = new FileInfo(Path.Combine(data, "screenshot.png")).Length;
        // The share text begins with the score, 1 from the single drag, and ends with the
        // picture's path and its size on disk, so the file handed over is the one that was
        // written.
        Assert.Contains(Engine.said, l => l.StartsWith("share sheet: I got a score of 1 on") && l.EndsWith("screenshot.png (" + size + " bytes)"));
        Assert.True(Heads(gm.sharePanel, gm.sharePanel.GetComponent<PositionScript>().offScreenRight));
    }

    [Fact]
    public void ReplayClearsTheBoardAndTheGame()
    {
        EndGame(coins: 7);
        Run("click GameManager ShowEnd");
        Run("click GameManager Reset");
        Assert.All(Object.FindObjectsOfType<GridTriangleScript>(), c => Assert.Equal(0, c.GetColorInt()));
        // 25 empty cells is the whole board, the same as at a fresh start.
        Assert.Equal((0, 25, 0, 0), (gm.score, gm.numberOfEmptySquares, gm.tilesPlacedThisGame, CoinsEarnt(gm)));
        Assert.Equal("0", gm.scoreText.text);
        Assert.NotNull(Piece());
        Assert.False(gm.replayButton.gameObject.activeSelf);
    }
}

/*
 * Runs one round of a triangle-tile puzzle in a Unity scene, along with the menus around it.
 * Placed tiles are GridTriangleScript children of gameGrid. UpdateGrid copies their colour values
 * into the grid array. CheckGrid then clears and scores any centre cell that matches its three
 * edge neighbours, or blasts the cells around a bomb value. CheckGameOver ends the round once
 * numberOfEmptySquares reaches zero. The end then passes through the coin panel, DoubleCoins when
 * chosen, and ShowEnd, which saves to the shared DataManagerScript.dataManager; Reset starts the
 * next round. Bomb buying, pausing, the tutorial pager, share-image capture, shop purchases
 * through Purchaser, and Google Play Games leaderboards and achievements all run from the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using System.IO;

public class GameManagerScript : MonoBehaviour {

	/// <summary>
	/// Indexed [row, column], using each tile's GetGridY and GetGridX as UpdateGrid writes them.
	/// CheckGrid reads rows 1 to 5 and columns 1 to 9 as centres, so row 0, row 6 and columns 0 and
	/// 10 are only read there as neighbours.
	/// </summary>
	private int[,] grid = new int[7, 11];
	/// <summary>
	/// Open squares left this round. AddTriangle lowers it by one per tile placed, RemoveTriangle
	/// raises it by one per coloured tile cleared, and CheckGameOver ends the round at zero or
	/// below. Reset puts it back to 25.
	/// </summary>
	public int numberOfEmptySquares = 25;



	public Text scoreText;
	private GameObject triangle;
	private GameObject bomb;
	public GameObject gameGrid;
	public int numberOfSingles;
	public int score;
	public int numberOfTriangles;
	/// <summary>
	/// Displayed score that Update eases toward score; the text labels show this value rounded, not
	/// score itself.
	/// </summary>
	public float visibleScore;

	private float scoreVelocity;
	private float coinsVelocity;

	/// <summary>
	/// Backs the sprite shown in shareImage, so it outlives CaptureShare and is destroyed only by
	/// the next capture.
	/// </summary>
	Texture2D tex;

	private bool gameOver;
	public bool paused;
	private bool bombSpawned;
	private AudioClip pop;
	public RewardAdScript adManager;
	private AudioClip dropletReverse;
	private AudioClip explode;
	private AudioClip tap;
	private AudioClip item1b;
	public Button replayButton;

	public Canvas tutorialCanvas;

	// Share Methods
	public Camera shareCamera;
	public GameObject sharePanel;
	private Sprite shareSprite;
	public Image shareImage;
	private float lerp;
	public Button acceptButton;
	public Button acceptButton2;
	public Button declineButton;
	/// <summary>
	/// Coins collected this round through AddCoin. CheckGameOver halves it unless double coins was
	/// bought, DoubleCoins doubles it, and ShowEnd adds it to the saved total.
	/// </summary>
	private int coinsEarnt;
	private float visibleCoins;
	public Text coinText;
	public NativeShare shareManager;
	public Text highScoreText;
	public GameObject coinsEarntPanel;
	public GameObject shopPanel;
	public GameObject buttonPanel;
	public GameObject pausePanel;
	public GameObject bombButtonPanel;

	// Panel Circles
	public GameObject circle1;
	public GameObject circle2;
	public GameObject circle3;
	public GameObject circle4;

	public Text coinsEarntText;
	public ScrollRect tutScrollView;
	private float oldNormalizedPos;
	private float tutScrollVelocity;
	/// <summary>
	/// Target horizontal position of the tutorial pager, stepped in thirds, so 0, 0.33333, 0.66666
	/// and 0.99999 are its four pages.
	/// </summary>
	public float tutfloat2;
	public int trianglesFormedThisGame;
	public int tilesPlacedThisGame;
	public Text removeAdsPrice;
	public Text doubleCoinsPrice;
	public Text coinsPrice450;
	public Text coinsPrice1100;
	public Text coinsPrice3500;

	Purchaser purchaser;

	GameObject shareGrid;

	public Button removeAdsButton;
	public Button doubleCoinsButton;

	public Text shareScoreText;

    // Use this for initialization
    void Start () {

		// GameObject.Find returns null when no active object has that name, so the scene must hold
		// one called Purchaser for this line and the price lines below to run.
		purchaser = GameObject.Find ("Purchaser").GetComponent<Purchaser>();

		// PlayerPrefs.GetInt gives 0 for a missing key, so on a first launch the tutorial stays
		// visible and Update keeps driving TutorialUpdate.
		if (PlayerPrefs.GetInt ("hasCompletedTutorial") == 1) {
			this.tutorialCanvas.enabled = false;
		}
		
		tutScrollView.horizontalNormalizedPosition = 0.0f;

		acceptButton2.gameObject.SetActive (false);
		replayButton.gameObject.SetActive (false);
		pop = Resources.Load ("Sound Effects/pop") as AudioClip;
		dropletReverse = Resources.Load ("Sound Effects/Item1A") as AudioClip;
		explode = Resources.Load ("Sound Effects/explode3") as AudioClip;
		item1b = Resources.Load ("Sound Effects/Item1B") as AudioClip;
		tap = Resources.Load ("Sound Effects/tap2") as AudioClip;
		SpawnTriangle ();
		CreateGrid ();
		UpdateScoreText ();
		highScoreText.text = DataManagerScript.dataManager.score.ToString ();
		visibleCoins = DataManagerScript.dataManager.coins;
		UpdateCoinText ();

		this.removeAdsPrice.text = this.purchaser.GetRemoveAdsProductCost ();
		this.doubleCoinsPrice.text = this.purchaser.GetDoubleCoinsProductCost ();
		this.coinsPrice450.text = this.purchaser.Get450Cost ();
		this.coinsPrice1100.text = this.purchaser.Get1100Cost ();
		this.coinsPrice3500.text = this.purchaser.Get3500Cost ();

		// Products already bought stay visible but cannot be pressed.
		if (DataManagerScript.dataManager.hasPurchasedRemoveAds == true) {
			removeAdsButton.interactable = false;
		}

		if (DataManagerScript.dataManager.hasPurchasedDoubleCoins == true) {
			doubleCoinsButton.interactable = false;
		}
	}

	// Update is called once per frame
	void Update () {

		// SmoothDamp moves the shown values toward the real ones, the score over roughly one
		// second and the coins over roughly 0.3 seconds. The velocity fields carry its state from
		// frame to frame.
		visibleScore = Mathf.SmoothDamp (visibleScore, score, ref scoreVelocity, 1.0f);
		visibleCoins = Mathf.SmoothDamp (visibleCoins, DataManagerScript.dataManager.coins, ref coinsVelocity, 0.3f);

		// SmoothDamp only approaches its target, so once the rounded value matches, it snaps to
		// the exact value. IncreaseScore relies on that exact equality to tell a resting score
		// from a moving one.
		if (Mathf.Round (visibleScore) == score) {
			visibleScore = score;
		}
		if (Mathf.Round (visibleCoins) == DataManagerScript.dataManager.coins) {
			visibleCoins = DataManagerScript.dataManager.coins;
		}
		UpdateCoinText ();
		UpdateScoreText ();
		if (PlayerPrefs.GetInt ("hasCompletedTutorial") == 0) {
			TutorialUpdate ();
		}
    }

	/// <summary>
	/// Makes the tutorial scroll view move a page at a time. A drag of more than 0.02 past the
	/// current target, while still moving more than 0.01 that way since the last frame, shifts the
	/// target one page, and the view then eases to it. For example, with the target at 0.33333, a
	/// view at 0.36 that was at 0.34 last frame passes both tests (0.36 &gt; 0.35333 and 0.34 &lt;
	/// 0.35), so the target becomes 0.66666.
	/// </summary>
	public void TutorialUpdate() {

		if (tutScrollView.horizontalNormalizedPosition > this.tutfloat2 + 0.02f && oldNormalizedPos < tutScrollView.horizontalNormalizedPosition - 0.01f) {
			tutfloat2 = tutfloat2 + 0.33333f;
		} else if (tutScrollView.horizontalNormalizedPosition < this.tutfloat2 - 0.02f && oldNormalizedPos > tutScrollView.horizontalNormalizedPosition + 0.01f) {
			tutfloat2 = tutfloat2 - 0.33333f;
		}


		tutScrollView.horizontalNormalizedPosition = Mathf.SmoothDamp (tutScrollView.horizontalNormalizedPosition, tutfloat2, ref tutScrollVelocity, 0.2f);

		// Recorded after the easing step, so the next frame's direction test compares against
		// where the easing left the view.
		oldNormalizedPos = tutScrollView.horizontalNormalizedPosition;

		// Exactly one circle is put in Position1 and the other three go back to InitialPos, chosen
		// by which 0.3-wide band the target falls in.
		if (this.tutfloat2 < 0.3f) {
			circle1.GetComponent<ScaleScript> ().Position1 ();
			circle2.GetComponent<ScaleScript> ().InitialPos ();
			circle3.GetComponent<ScaleScript> ().InitialPos ();
			circle4.GetComponent<ScaleScript> ().InitialPos ();
		}
		if (this.tutfloat2 >= 0.3f && this.tutfloat2 < 0.6f) {
			circle1.GetComponent<ScaleScript> ().InitialPos ();
			circle2.GetComponent<ScaleScript> ().Position1 ();
			circle3.GetComponent<ScaleScript> ().InitialPos ();
			circle4.GetComponent<ScaleScript> ().InitialPos ();
		}
		if (this.tutfloat2 >= 0.6f && this.tutfloat2 < 0.9f) {
			circle1.GetComponent<ScaleScript> ().InitialPos ();
			circle2.GetComponent<ScaleScript> ().InitialPos ();
			circle3.GetComponent<ScaleScript> ().Position1 ();
			circle4.GetComponent<ScaleScript> ().InitialPos ();
		}
		if (this.tutfloat2 >= 0.9f) {
			circle1.GetComponent<ScaleScript> ().InitialPos ();
			circle2.GetComponent<ScaleScript> ().InitialPos ();
			circle3.GetComponent<ScaleScript> ().InitialPos ();
			circle4.GetComponent<ScaleScript> ().Position1 ();
		}
	}

	/// <summary>
	/// The flag is stored before the scene loads, so later Start calls hide the tutorial canvas.
	/// </summary>
	public void CloseTutorial() {
		PlayerPrefs.SetInt ("hasCompletedTutorial", 1);
		ChangeScene (2);
	}

	public void UpdateScoreText () {
		scoreText.text = ((int)Mathf.Round (visibleScore)).ToString();
		// The best-score label follows the climbing score once it reaches the stored best; the
		// stored best itself changes only in ShowEnd.
		if (visibleScore >= DataManagerScript.dataManager.score) {
			highScoreText.text = ((int)Mathf.Round (visibleScore)).ToString ();
		}
	}

	public void UpdateCoinText () {
		coinText.text = ((int)Mathf.Round (visibleCoins)).ToString();
	}

	public void ChangeScene(int sceneIndex) {
		SceneManager.LoadScene (sceneIndex);

	}

	public void AddTriangle () {
		// Each placed tile takes one open square and counts toward this round's tile achievements.
		this.numberOfEmptySquares = this.numberOfEmptySquares - 1;
		this.tilesPlacedThisGame = this.tilesPlacedThisGame + 1;
	}

	public void RemoveTriangle () {
		this.numberOfEmptySquares = this.numberOfEmptySquares + 1;
	}

	public void HideSuccessPanel () {
		DataManagerScript.dataManager.HideSuccessPanel ();
	}

	public void CheckGameOver () {
		// Reports the round and opens the coin panel. Every tier achievement gets the same
		// per-round count, so placing 40 tiles adds 40 toward all five tile tiers, and the same
		// holds for triangles.
		if (this.numberOfEmptySquares <= 0) {
			this.gameOver = true;
			// The two total leaderboards read the saved running totals in dataManager, not this
			// round's counts.
			Social.ReportScore (this.score, GPGSIds.leaderboard_high_scores, (bool success) => {});
			Social.ReportScore (DataManagerScript.dataManager.tilesPlaced, GPGSIds.leaderboard_total_tiles_placed, (bool success) => {});
			Social.ReportScore (DataManagerScript.dataManager.trianglesFormed, GPGSIds.leaderboard_total_triangles_formed, (bool success) => {});
			// Tiles Placed Achievements
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_place_100_tiles, this.tilesPlacedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_place_500_tiles, this.tilesPlacedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_place_1000_tiles, this.tilesPlacedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_place_5000_tiles, this.tilesPlacedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_place_10000_tiles, this.tilesPlacedThisGame, (bool success) => {});


			// Triangles Formed Achievements
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_form_100_triangles, this.trianglesFormedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_form_500_triangles, this.trianglesFormedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_form_1000_triangles, this.trianglesFormedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_form_5000_triangles, this.trianglesFormedThisGame, (bool success) => {});
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_form_10000_triangles, this.trianglesFormedThisGame, (bool success) => {});

			CheckScoreAchievements ();
			this.acceptButton2.gameObject.SetActive (false);
			this.acceptButton.gameObject.SetActive (true);
			this.declineButton.gameObject.SetActive (true);
			// Without the double coins purchase the round pays half, using integer division: 31
			// coins earned become 15, and DoubleCoins after the ad then gives 30.
			if (DataManagerScript.dataManager.hasPurchasedDoubleCoins == false) {
				this.coinsEarnt = this.coinsEarnt / 2;
			}
			this.coinsEarntText.text = "Well Done!\nYou earnt " + this.coinsEarnt + " coins!\nDo you want to watch an ad to double your coins?";

			this.coinsEarntPanel.GetComponent<PositionScript> ().Position1 ();
			this.bombButtonPanel.GetComponent<PositionScript> ().Position1 ();
		}
	}

	/// <summary>
	/// Builds the share picture. A copy of gameGrid is parented to shareCamera at a fixed offset
	/// and scale, and SetColour is called on each copied tile. The camera renders into an 865 by
	/// 445 RenderTexture, the pixels are read back and encoded as PNG, and that PNG feeds both
	/// shareImage and a file. All temporaries are destroyed before returning; only tex is kept.
	/// </summary>
	public void CaptureShare () {

		this.shareScoreText.text = this.score.ToString ();

		shareGrid = Instantiate (gameGrid);
		shareGrid.transform.SetParent (shareCamera.transform);
		shareGrid.transform.localPosition = new Vector3 (-2.25f, -0.05f, 3.5f);
		shareGrid.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);

		GridTriangleScript[] grids = shareGrid.GetComponentsInChildren<GridTriangleScript>();

		foreach (GridTriangleScript grid in grids)
		{
			grid.SetColour ();
		}

		// The previous capture's texture is released before a new one replaces it.
		if (tex != null) {
			Destroy (tex);
		}
		tex = new Texture2D (865, 445, TextureFormat.RGB24, false);

		RenderTexture rt = new RenderTexture (865, 445, 24);

		shareCamera.targetTexture = rt;
		shareCamera.Render ();

		// ReadPixels copies from whichever RenderTexture is active, so rt must be made active
		// first and the active target cleared afterwards.
		RenderTexture.active = rt;

		Texture2D screenShot = new Texture2D (865, 445, TextureFormat.RGB24, false);
		screenShot.ReadPixels (new Rect (0, 0, 865, 445), 0, 0);
		RenderTexture.active = null;

		// The camera stops targeting rt before rt is destroyed.
		shareCamera.targetTexture = null;
		Destroy (rt);

		byte[] png = screenShot.EncodeToPNG ();
		Destroy (screenShot);

		Destroy (shareGrid);

		// LoadImage resizes tex to the decoded PNG, which is why the sprite rectangle is taken
		// from tex after this call.
		tex.LoadImage (png);
		shareSprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
		shareImage.sprite = shareSprite;

		// WriteAllBytes replaces any screenshot saved by an earlier round.
		File.WriteAllBytes (Application.persistentDataPath + "/screenshot.png", png);
	}

	public void ShareButton () {
		// The share panel and the main button panel swap places; CloseShare swaps them back.
		this.sharePanel.GetComponent<PositionScript> ().Position1 ();
		this.buttonPanel.GetComponent<PositionScript> ().InitialPos ();
	}

	public void CloseShare () {
		this.sharePanel.GetComponent<PositionScript> ().OffScreenRight ();
		this.buttonPanel.GetComponent<PositionScript> ().Position1 ();
	}

	public void ConfirmShare () {
		this.shareManager.ShareScreenshotWithText ("I got a score of " + score + " on Trifull. Can you do better? https://game.example/trifull #TrifullGame");
		CloseShare ();
	}

	/// <summary>
	/// Finishes the round after the coin panel. It captures the share picture, adds coinsEarnt to
	/// the saved coins, and raises the saved best score only when it is beaten. It saves before the
	/// replay button appears.
	/// </summary>
	public void ShowEnd () {

		CaptureShare ();
		this.coinsEarntPanel.GetComponent<PositionScript> ().OffScreenRight ();
		DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins + coinsEarnt;
		if (DataManagerScript.dataManager.score < score) {
			DataManagerScript.dataManager.score = score;
		}
		DataManagerScript.dataManager.Save ();
		replayButton.gameObject.SetActive (true);
		buttonPanel.GetComponent<PositionScript> ().Position1 ();

	}

	public void HideShop () {
		this.shopPanel.GetComponent<PositionScript> ().OffScreenLeft ();
	}

	public void ShowShop () {
		this.shopPanel.GetComponent<PositionScript> ().Position1 ();
	}

	/// <summary>
	/// Toggles the pause state. Pausing hides the block holder, and also the bomb holder when one
	/// is out. Resuming reveals only the bomb holder if a bomb is out, otherwise the block holder;
	/// this matches SpawnBomb, which keeps the block holder hidden while a bomb is out.
	/// </summary>
	public void Pause() {
		// unpaused
		if (paused == false) {
			paused = true;
			if (bombSpawned) {
				bomb.GetComponent<BombHolderScript> ().Hide ();
			}
			triangle.GetComponent<BlockHolderScript> ().Hide ();
			bombButtonPanel.GetComponent<PositionScript> ().OffScreenRight ();
			pausePanel.GetComponent<PositionScript> ().Position1 ();
		} else {
			paused = false;
			if (bombSpawned) {
				bomb.GetComponent<BombHolderScript> ().Reveal ();
			} else {
				Reveal ();
			}
			bombButtonPanel.GetComponent<PositionScript> ().OnScreenRight ();
			pausePanel.GetComponent<PositionScript> ().InitialPos ();
		}

	}

	public void ShowRewardedAd() {
		adManager.ShowRewardedAd ();
	}

	public void RateButtonPress () {
		Application.OpenURL ("market://details?id=com.example.trifull");
	}

	public void DoubleCoins () {
		this.acceptButton.gameObject.SetActive (false);
		this.acceptButton2.gameObject.SetActive (true);
		this.declineButton.gameObject.SetActive (false);
		this.coinsEarnt = this.coinsEarnt * 2;
		this.coinsEarntText.text = "Thanks!\nYou get " + this.coinsEarnt + " coins!";
	}

	/// <summary>
	/// Every sound goes through this object's single AudioSource, so a new clip replaces one still
	/// playing. PlayerPrefs gives 0 for a missing soundOn key, so sound stays off until that key
	/// holds 1.
	/// </summary>
	public void PlaySound (AudioClip sound, float pitch, float volume) {
		if (PlayerPrefs.GetInt ("soundOn") == 1) {
			this.GetComponent<AudioSource> ().clip = sound;
			GetComponent<AudioSource> ().pitch = pitch;
			GetComponent<AudioSource> ().volume = volume;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void PlayButtonSound () {
		if (PlayerPrefs.GetInt ("soundOn") == 1) {
			this.GetComponent<AudioSource> ().clip = tap;
			GetComponent<AudioSource> ().pitch = 1.2f;
			GetComponent<AudioSource> ().volume = 0.6f;
			GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Loads the prefab on every call and destroys the instance one second later.
	/// </summary>
	public void MoveAndEmitParticle (Vector3 position) {
		GameObject particle = Instantiate (Resources.Load ("Prefabs/Particle") as GameObject);
		particle.transform.position = position;
		Destroy (particle, 1.0f);
	}

	public void MoveAndEmitBombParticle (Vector3 position) {
		GameObject particle = Instantiate (Resources.Load ("Prefabs/Bomb Particle") as GameObject);
		particle.transform.position = position;
		Destroy (particle, 1.0f);
	}

	/// <summary>
	/// Does nothing once the round is over, which is why Reset clears gameOver before calling it.
	/// Each call replaces the reference held in triangle.
	/// </summary>
	public void SpawnTriangle () {
		if (gameOver == false) {
			triangle = Instantiate (Resources.Load ("Prefabs/Block Holder") as GameObject);
		}
	}

	/// <summary>
	/// The bomb button works as a toggle. With no bomb out, it costs 100 coins, hides the block
	/// holder and spawns a bomb holder, or opens the shop if fewer than 100 coins are held. With a
	/// bomb out, it refunds the 100 coins and reveals the block holder. Both paths save at once, so
	/// 250 coins become 150 on spawning and 250 again on cancelling, whether or not the round ends.
	/// </summary>
	public void SpawnBomb () {
		if (gameOver == false) {
			// Spawn Bomb
			if (bombSpawned == false) {
				if (DataManagerScript.dataManager.coins >= 100) {
					triangle.GetComponent<BlockHolderScript>().Hide();
					DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins - 100;
					DataManagerScript.dataManager.Save ();
					UpdateCoinText ();
					bomb = Instantiate (Resources.Load ("Prefabs/Bomb Holder") as GameObject);
					bombSpawned = true;
				} else {
					ShowShop ();
				}
			} else {
				DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins + 100;
				DataManagerScript.dataManager.Save ();
				UpdateCoinText ();
				bomb.GetComponent<BombHolderScript>().Hide();

				triangle.GetComponent<BlockHolderScript>().Reveal();
				// The bomb holder is hidden at once and destroyed 0.3 seconds later.
				Destroy(bomb, 0.3f);
				bombSpawned = false;
			}
		}
	}

	/// <summary>
	/// Clears the flag without a refund, unlike the cancel path in SpawnBomb.
	/// </summary>
	public void BombDestroyed () {
		bombSpawned = false;
	}

	public void Reveal () {
		triangle.GetComponent<BlockHolderScript>().Reveal();
	}

	/// <summary>
	/// True when the open squares are no more than the isolated ones, for example 3 singles and 3
	/// open squares. It also returns true with no open squares and no singles.
	/// </summary>
	public bool OnlySinglesLeft () {
		if (numberOfSingles >= numberOfEmptySquares) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Marks rows 0 to 5 of every column with -1. UpdateGrid then overwrites each cell that has a
	/// tile with that tile's colour and runs the usual checks.
	/// </summary>
	public void CreateGrid () {

		int xLimit = 5;
		int yLimit = 10;

		for (int x = 0; x <= xLimit; x++) {
			for (int y = 0; y <= yLimit; y++) {
				grid [x, y] = -1;
			}
		}
		UpdateGrid ();
	}

	public void Reset () {

		// A bomb still out is cancelled and refunded, as pressing the bomb button again does.
		if (bombSpawned) {
			// The refund branch of SpawnBomb runs only while gameOver is false.
			SpawnBomb ();
		}
		if (triangle != null) {
			Destroy (triangle);
		}

		replayButton.gameObject.SetActive (false);
		buttonPanel.GetComponent<PositionScript> ().InitialPos ();
		bombButtonPanel.GetComponent<PositionScript> ().OnScreenRight ();
		pausePanel.GetComponent<PositionScript> ().InitialPos ();
		GridTriangleScript[] grids = gameGrid.GetComponentsInChildren<GridTriangleScript>();


		foreach (GridTriangleScript grid in grids)
		{
			// deleteBlock(false) is the call CheckGrid uses for matched tiles, as opposed to
			// deleteBlock(true) for bomb blasts.
			grid.deleteBlock(false);
		}
		this.coinsEarnt = 0;
		this.score = 0;
		// Counters are reset before UpdateGrid, so its CheckGameOver call sees 25 open squares and
		// does not end the new round.
		this.numberOfEmptySquares = 25;
		this.numberOfSingles = 0;
		this.trianglesFormedThisGame = 0;
		this.tilesPlacedThisGame = 0;
		this.gameOver = false;
		this.paused = false;
		this.UpdateCoinText ();
		this.UpdateGrid ();
		// Spawned last, after gameOver is cleared, since SpawnTriangle does nothing while it is
		// true.
		SpawnTriangle ();
	}

	public void AddCoin () {
		coinsEarnt = coinsEarnt + 1;
	}

	/// <summary>
	/// Copies tile colours into grid and clears matches, then copies again before counting singles.
	/// CheckGrid deletes tiles while scanning the array as it stood at the start, so the second
	/// copy lets the singles count see the board after those deletions.
	/// </summary>
	public void UpdateGrid () {
		GridTriangleScript[] grids = gameGrid.GetComponentsInChildren<GridTriangleScript>();


		foreach (GridTriangleScript gridTriangle in grids) {
			grid [ gridTriangle.GetGridY() , gridTriangle.GetGridX() ] = gridTriangle.GetColorInt();
		}

		CheckGrid ();

		foreach (GridTriangleScript gridTriangle in grids) {
			grid [ gridTriangle.GetGridY() , gridTriangle.GetGridX() ] = gridTriangle.GetColorInt();
		}

		CheckGridForSingles ();
	}

	/// <summary>
	/// Scans centre cells in rows 1 to 5 and columns 1 to 9. When the row and column have the same
	/// parity, the cell pairs with columns y - 1 and y + 1 and with row x - 1; otherwise it pairs
	/// with row x + 1. Four equal values above 0 are a match and their tiles are deleted and
	/// scored. A centre holding 10 instead deletes its four tiles with deleteBlock(true) and scores
	/// nothing.
	/// </summary>
	public void CheckGrid () {

		int xLimit = 5;
		int yLimit = 9;

		// Shared by every match in one call, rising by 1 per scored tile. With one tile per cell,
		// a first match scores 1 + 2 + 3 + 4 = 10 and a second in the same pass scores 5 + 6 + 7 +
		// 8 = 26.
		float multiplier = 1;

		int trianglesFormed = 0;

		for (int x = 1; x <= xLimit; x++) {
			for (int y = 1; y <= yLimit; y++) {

				//Triangle points up

				if ((x % 2 == 0 && y % 2 == 0) || (x % 2 != 0 && y % 2 != 0)) {

					// Requiring a value above 0 keeps cells holding -1 or 0 from ever matching
					// each other.
					if (grid [x,y] > 0 && (grid [x,y] == grid [x , y - 1]) && (grid [x,y] == grid [x , y + 1]) && (grid [x,y] == grid [x - 1 , y])) {

						GridTriangleScript[] triangles = gameGrid.GetComponentsInChildren<GridTriangleScript>();

						foreach (GridTriangleScript triangle in triangles) {
							if (((triangle.GetGridY () == x) && (triangle.GetGridX () == y)) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y - 1))) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y + 1))) || ((triangle.GetGridY () == (x - 1)) && (triangle.GetGridX () == y))) {
								// Only tiles whose colour is neither 0 nor -1 hand a square back
								// through RemoveTriangle; every matched tile is deleted either
								// way.
								if (triangle.GetColorInt () != 0 && triangle.GetColorInt () != -1) {
									Debug.Log ("Remove1");
									RemoveTriangle ();
								}
								triangle.deleteBlock (false);
								score = score + 1 * (int)multiplier;
								multiplier += 1;
							}
						}
						PlaySound (dropletReverse, 1, 0.6f);

						DataManagerScript.dataManager.trianglesFormed = DataManagerScript.dataManager.trianglesFormed + 1;
						trianglesFormed++;
						trianglesFormedThisGame = trianglesFormedThisGame + 1;
					} else if (grid [x,y] == 10) {

						// Reached only when the cell is not part of a coloured match. A 10 deletes
						// itself and its three neighbours, and each coloured one among them frees
						// a square.
						GridTriangleScript[] triangles = gameGrid.GetComponentsInChildren<GridTriangleScript>();

						foreach (GridTriangleScript triangle in triangles) {
							if (((triangle.GetGridY () == x) && (triangle.GetGridX () == y)) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y - 1))) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y + 1))) || ((triangle.GetGridY () == (x - 1)) && (triangle.GetGridX () == y))) {
								if (triangle.GetColorInt () != 0 && triangle.GetColorInt () != -1) {
									Debug.Log ("Remove2");
									RemoveTriangle ();
								}
								triangle.deleteBlock (true);
							}
						}
						PlaySound (explode, 1, 1);
					}
					//Triangle points down
				} else if ((grid [x,y] > 0) && (grid [x,y] == grid [x , y - 1]) && (grid [x,y] == grid [x , y + 1]) && (grid [x,y] == grid [x + 1 , y])) {

					// Same match as the upward case, but the third neighbour is taken from row x +
					// 1.
					GridTriangleScript[] triangles = gameGrid.GetComponentsInChildren<GridTriangleScript>();

					foreach (GridTriangleScript triangle in triangles) {
						if (((triangle.GetGridY () == x) && (triangle.GetGridX () == y)) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y - 1))) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y + 1))) || ((triangle.GetGridY () == (x + 1)) && (triangle.GetGridX () == y))) {
							if (triangle.GetColorInt () != 0 && triangle.GetColorInt () != -1) {
								Debug.Log ("Remove3");
								RemoveTriangle ();
							}
							triangle.deleteBlock (false);
							score = score + 1 * (int)multiplier;
							multiplier += 1;
						}
					}
					PlaySound (dropletReverse, 1, 0.6f);

					DataManagerScript.dataManager.trianglesFormed = DataManagerScript.dataManager.trianglesFormed + 1;
					trianglesFormed++;
					trianglesFormedThisGame = trianglesFormedThisGame + 1;
				} else if (grid [x, y] == 10) {

					GridTriangleScript[] triangles = gameGrid.GetComponentsInChildren<GridTriangleScript>();

					foreach (GridTriangleScript triangle in triangles) {
						if (((triangle.GetGridY () == x) && (triangle.GetGridX () == y)) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y - 1))) || ((triangle.GetGridY () == x) && (triangle.GetGridX () == (y + 1))) || ((triangle.GetGridY () == (x + 1)) && (triangle.GetGridX () == y))) {
							if (triangle.GetColorInt () != 0 && triangle.GetColorInt () != -1) {
								Debug.Log ("Remove4");
								RemoveTriangle ();
							}
							triangle.deleteBlock (true);
						}
					}
					PlaySound (explode, 1, 1);
				}
			}
		}

		// Only a pass with exactly 2 or exactly 4 matches reports one of these; a pass with 3
		// reports neither.
		if (trianglesFormed == 2) {
			Social.ReportProgress (GPGSIds.achievement_double_triangle, 100, (bool success) => {});
		} else if (trianglesFormed == 4) {
			Social.ReportProgress (GPGSIds.achievement_quadruple_triangle, 100, (bool success) => {});
		}
		// Runs after every pass, so a board filled without a clearing match still ends the round.
		CheckGameOver ();
	}

	/// <summary>
	/// Counts cells holding 0 where none of the three neighbours CheckGrid would use also holds 0,
	/// using the same parity rule. It logs the board row by row, row 6 first, before and after
	/// counting. OnlySinglesLeft compares the result with numberOfEmptySquares.
	/// </summary>
	public void CheckGridForSingles () {

		Debug.Log ("Before: " + numberOfSingles);
		numberOfSingles = 0;

		int xLimit = 5;
		int yLimit = 10;

		for (int x = 6; x >= 0; x--) {
			Debug.Log ("" + grid [x,0] + grid [x,1] + grid [x,2] + grid [x,3] + grid [x,4] + grid [x,5] + grid [x,6] + grid [x,7] + grid [x,8] + grid [x,9] + grid [x,10]);
		}

		for (int x = 1; x <= xLimit; x++) {
			for (int y = 1; y <= yLimit; y++) {

				//Triangle points up

				if ((x % 2 == 0 && y % 2 == 0) || (x % 2 != 0 && y % 2 != 0)) {

					if ((grid [x,y] == 0) && (grid [x,y] != grid [x , y - 1]) && (grid [x,y] != grid [x , y + 1]) && (grid [x,y] != grid [x - 1 , y])) {
						numberOfSingles += 1;
					}
					//Triangle points down
				} else if ((grid [x,y] == 0) && (grid [x,y] != grid [x , y - 1]) && (grid [x,y] != grid [x , y + 1]) && (grid [x,y] != grid [x + 1 , y])) {

					numberOfSingles += 1;
				}
			}
		}
		Debug.Log ("After: " + numberOfSingles);
		for (int x = 6; x >= 0; x--) {
			Debug.Log ("" + grid [x,0] + grid [x,1] + grid [x,2] + grid [x,3] + grid [x,4] + grid [x,5] + grid [x,6] + grid [x,7] + grid [x,8] + grid [x,9] + grid [x,10]);
		}
	}

	/// <summary>
	/// If the shown score has caught up, it jumps along with the score, so the label changes at
	/// once. If it is still moving, only score changes and Update keeps easing toward the new
	/// total.
	/// </summary>
	public void IncreaseScore (int increase) {
		if (score == visibleScore) {
			score = score + increase;
			visibleScore = score;
		} else {
			score = score + increase;
		}
	}

	/// <summary>
	/// Reports every tier at or below the score, not only the highest: a score of 260 reports the
	/// 50, 100, 150, 200 and 250 tiers.
	/// </summary>
	public void CheckScoreAchievements () {
		if (score >= 50) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_50, 100, (bool success) => {});
		} if (score >= 100) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_100, 100, (bool success) => {});
		} if (score >= 150) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_150, 100, (bool success) => {});
		} if (score >= 200) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_200, 100, (bool success) => {});
		} if (score >= 250) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_250, 100, (bool success) => {});
		} if (score >= 300) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_300, 100, (bool success) => {});
		} if (score >= 350) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_350, 100, (bool success) => {});
		} if (score >= 400) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_400, 100, (bool success) => {});
		} if (score >= 450) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_450, 100, (bool success) => {});
		} if (score >= 500) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_500, 100, (bool success) => {});
		} if (score >= 600) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_600, 100, (bool success) => {});
		} if (score >= 700) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_700, 100, (bool success) => {});
		} if (score >= 800) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_800, 100, (bool success) => {});
		} if (score >= 900) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_900, 100, (bool success) => {});
		} if (score >= 1000) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_1000, 100, (bool success) => {});
		} if (score >= 2000) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_2000, 100, (bool success) => {});
		} if (score >= 3000) {
			Social.ReportProgress (GPGSIds.achievement_get_a_score_of_3000, 100, (bool success) => {});
		}
	}

	/// <summary>
	/// The shop buttons only forward to Purchaser.
	/// </summary>
	public void BuyRemoveAds () {
		this.purchaser.BuyRemoveAds ();
	}

	public void BuyDoubleCoins () {
		this.purchaser.BuyDoubleCoins ();
	}

	public void Buy450Coins () {
		this.purchaser.Buy450Coins ();
	}

	public void Buy1100Coins () {
		this.purchaser.Buy1100Coins ();
	}

	public void Buy3500Coins () {
		this.purchaser.Buy3500Coins ();
	}

}

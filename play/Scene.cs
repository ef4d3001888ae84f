// The start program's part of the engine: it builds what Unity's scene and prefab assets hold.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Starts the game afresh: the prefabs and the kept objects (scene 0), then the game scene (2).</summary>
    public static void Start(string dataFolder, int? seed)
    {
        // The data folder and seed are set before anything is built, so scripts that start during
        // building already see them. TriangleBlockScript.Start draws each tile's colour from
        // UnityEngine.Random, and a given seed starts the same sequence of draws; with no seed,
        // Random is left as it is.
        Engine.Reset();
        Engine.DataFolder = dataFolder;
        if (seed != null) Random.InitState(seed.Value);
        // Build is set as the scene builder and scene 0 is built directly, both before scene 2 is
        // loaded, so the kept objects and the registered prefabs are already there when the game
        // scene's scripts start.
        Engine.Scenes = Build;
        Engine.Build(() => Build(0));
        SceneManager.LoadScene(2);
        // Start returns only once the game has come to rest or 20 seconds of frames have run.
        Commands.Settle();
    }

    static void Build(int index)
    {
        // Only indices 0 and 2 build anything; any other index builds nothing.
        if (index == 0)
        {
            Prefabs();
            // Purchaser and the Sound Player get a DontDestroyOnLoad component. This DataManager
            // gets none, and Game makes another DataManager for scene 2.
            Make<Purchaser>("Purchaser").gameObject.AddComponent<DontDestroyOnLoad>();
            Make<DataManagerScript>("DataManager");
            GameObject sound = Make<SoundScript>("Sound Player").gameObject;
            sound.AddComponent<AudioSource>();
            sound.AddComponent<DontDestroyOnLoad>();
        }
        else if (index == 2)
        {
            Game();
        }
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent, or world
    /// coordinates when there is none. The added component is returned so callers can fill in its
    /// fields.
    /// </summary>
    static T Make<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Each call makes its own 1 × 1 texture with a centred pivot, giving a SpriteRenderer a sprite
    /// whose colour the scripts then set.
    /// </summary>
    static Sprite Blank() => Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    static void Prefabs()
    {
        // Each clip is an empty AudioClip named after the last part of its key and registered
        // under Sound Effects/.
        foreach (string clip in new[] { "pop", "Item1A", "explode3", "Item1B", "tap2", "click2", "droplet" })
            Engine.Register("Sound Effects/" + clip, new AudioClip { name = clip });
        Engine.Register("Prefabs/Particle", new GameObject("Particle"));
        Engine.Register("Prefabs/Bomb Particle", new GameObject("Bomb Particle"));
        // The constraints on Piece mean BombHolderScript derives from BlockHolderScript and
        // BombScript from TriangleBlockScript, so the bomb is built exactly like a tile piece.
        Piece<BlockHolderScript, TriangleBlockScript>("Block Holder", "TriangleBlock");
        Piece<BombHolderScript, BombScript>("Bomb Holder", "Bomb");
    }

    // A holder that takes the pointer and slides up from below the screen, and its triangle.
    static void Piece<THolder, TTriangle>(string holderName, string triangleName) where THolder : BlockHolderScript where TTriangle : TriangleBlockScript
    {
        // The holder starts 6 units below the centre. Its radius-1 collider is the area that takes
        // a press. The triangle's 0.1 collider is what meets a cell's 0.15 one, so the two touch
        // only while their centres are under 0.25 apart.
        THolder holder = Make<THolder>(holderName, null, 0f, -6f);
        holder.gameObject.AddComponent<AudioSource>();
        holder.gameObject.AddComponent<CircleCollider2D>().radius = 1f;
        Engine.Register("Prefabs/" + holderName, holder.gameObject);
        // The triangle is made with no parent and is registered on its own, beside its holder.
        TTriangle triangle = Make<TTriangle>(triangleName);
        triangle.gameObject.AddComponent<SpriteRenderer>().sprite = Blank();
        triangle.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        triangle.gameObject.AddComponent<DropShadow>();
        Engine.Register("Prefabs/" + triangleName, triangle.gameObject);
    }

    // A panel that PositionScript slides between where it is put and the spots it is given.
    static GameObject Panel(string name, Transform parent, float x, float y, float x1, float y1)
    {
        // The panel's starting spot is its InitialPos. The off-screen spots keep its own y at x
        // ±1500, and onScreenRight stays at zero unless it is set later, as the Bomb Button
        // Panel's is.
        PositionScript panel = Make<PositionScript>(name, parent, x, y);
        panel.position1 = new Vector3(x1, y1, 0f);
        panel.offScreenLeft = new Vector3(-1500f, y, 0f);
        panel.offScreenRight = new Vector3(1500f, y, 0f);
        return panel.gameObject;
    }

    static void Game()
    {
        Make<DataManagerScript>("DataManager");
        Camera main = Make<Camera>("Main Camera");
        main.gameObject.tag = "MainCamera";
        main.transform.position = new Vector3(0f, 0f, -10f);
        Camera shareCamera = Make<Camera>("Share Camera", null, 100f, 0f);

        // Cells of edge 1: row r (bottom up) holds columns r to 10 - r; a cell points up where r and c have
        // the same parity, and its centre sits a third (up) or two thirds (down) of the row's height up.
        var grid = new GameObject("Game Grid");
        for (int row = 1; row <= 5; row++)
            for (int col = row; col <= 10 - row; col++)
            {
                // Row plus column even means the cell points up: row 1 column 1 points up, and
                // column 2 points down.
                bool up = (row + col) % 2 == 0;
                // x steps half an edge per column, with column 5 at 0, and y uses 0.866, the
                // height of an edge-1 triangle. Row 1 column 1 sits at about (-2, -1.21), column 2
                // at (-1.5, -0.92), and row 5's one cell at (0, 2.25).
                GridTriangleScript cell = Make<GridTriangleScript>("Cell_" + row + "_" + col, grid.transform, (col - 5) * 0.5f, -1.5f + (row - 1 + (up ? 1f : 2f) / 3f) * 0.866f);
                cell.gridX = col;
                cell.gridY = row;
                // The grid tag is what TriangleBlockScript.OnTriggerStay2D looks for, and 0 or 180
                // is the z angle that its Fits accepts.
                cell.gameObject.tag = "grid";
                cell.transform.localRotation = Quaternion.Euler(0f, 0f, up ? 0f : 180f);
                cell.gameObject.AddComponent<SpriteRenderer>().sprite = Blank();
                // GridTriangleScript turns this collider off while the cell holds a block and back
                // on when the block is deleted.
                cell.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
            }

        Transform canvas = Make<Canvas>("Canvas").transform;
        Make<Text>("Debug Text", canvas);
        // Objects are found by these names: TriangleBlockScript and RewardAdScript look up
        // GameManager, and click commands reach any object by its name.
        GameManagerScript gm = Make<GameManagerScript>("GameManager");
        gm.gameObject.AddComponent<AudioSource>();
        gm.gameGrid = grid;
        gm.shareCamera = shareCamera;
        // Text and button positions are relative to their parent, the canvas or a panel.
        gm.scoreText = Make<Text>("Score Text", canvas, -300f, 850f);
        gm.highScoreText = Make<Text>("Best Text", canvas, 300f, 850f);
        gm.coinText = Make<Text>("Coin Text", canvas, 0f, 750f);

        // The Coins Earnt Panel starts 2000 below, and its Position1 is the canvas centre. The
        // shop, share and purchase complete panels start 1500 to one side, the pause panel 2000
        // above, and all of them come to the centre at Position1.
        gm.coinsEarntPanel = Panel("Coins Earnt Panel", canvas, 0f, -2000f, 0f, 0f);
        Transform coins = gm.coinsEarntPanel.transform;
        gm.coinsEarntText = Make<Text>("Coins Earnt Text", coins, 0f, 100f);
        gm.acceptButton = Make<Button>("Accept Button", coins, -200f, -200f);
        gm.acceptButton2 = Make<Button>("Accept Button 2", coins, 0f, -200f);
        gm.declineButton = Make<Button>("Decline Button", coins, 200f, -200f);

        gm.shopPanel = Panel("Shop Panel", canvas, -1500f, 0f, 0f, 0f);
        Transform shop = gm.shopPanel.transform;
        gm.removeAdsPrice = Make<Text>("Remove Ads Price", shop, 0f, 400f);
        gm.doubleCoinsPrice = Make<Text>("Double Coins Price", shop, 0f, 200f);
        gm.coinsPrice450 = Make<Text>("450 Coins Price", shop, 0f, 0f);
        gm.coinsPrice1100 = Make<Text>("1100 Coins Price", shop, 0f, -200f);
        gm.coinsPrice3500 = Make<Text>("3500 Coins Price", shop, 0f, -400f);
        gm.removeAdsButton = Make<Button>("Remove Ads Button", shop, 300f, 400f);
        gm.doubleCoinsButton = Make<Button>("Double Coins Button", shop, 300f, 200f);

        // The Button Panel starts at y -1200, and Position1 brings it up to -600.
        gm.buttonPanel = Panel("Button Panel", canvas, 0f, -1200f, 0f, -600f);
        gm.replayButton = Make<Button>("Replay Button", gm.buttonPanel.transform);
        gm.pausePanel = Panel("Pause Panel", canvas, 0f, 2000f, 0f, 0f);
        // The Bomb Button Panel starts on screen at (440, -820). Position1 sends it 380 lower, and
        // onScreenRight is its starting spot again.
        gm.bombButtonPanel = Panel("Bomb Button Panel", canvas, 440f, -820f, 440f, -1200f);
        gm.bombButtonPanel.GetComponent<PositionScript>().onScreenRight = new Vector3(440f, -820f, 0f);
        Make<Button>("Bomb Button", gm.bombButtonPanel.transform);
        gm.sharePanel = Panel("Share Panel", canvas, 1500f, 0f, 0f, 0f);
        gm.shareImage = Make<Image>("Share Image", gm.sharePanel.transform, 0f, 200f);
        gm.shareScoreText = Make<Text>("Share Score Text", gm.sharePanel.transform, 0f, -200f);
        GameObject done = Panel("purchase complete panel", canvas, -1500f, 0f, 0f, 0f);
        // The purchase complete panel is held by no field of gm, and its text is set here at build
        // time.
        Make<Text>("Purchase Complete Text", done.transform).text = "Purchase Complete";

        // The tutorial has a Canvas of its own, with four dots 60 apart, centred on x 0 at y -800.
        gm.tutorialCanvas = Make<Canvas>("Tutorial Canvas");
        gm.tutScrollView = Make<ScrollRect>("Tutorial Scroll View", gm.tutorialCanvas.transform);
        gm.circle1 = Make<ScaleScript>("Circle 1", gm.tutorialCanvas.transform, -90f, -800f).gameObject;
        gm.circle2 = Make<ScaleScript>("Circle 2", gm.tutorialCanvas.transform, -30f, -800f).gameObject;
        gm.circle3 = Make<ScaleScript>("Circle 3", gm.tutorialCanvas.transform, 30f, -800f).gameObject;
        gm.circle4 = Make<ScaleScript>("Circle 4", gm.tutorialCanvas.transform, 90f, -800f).gameObject;

        gm.adManager = Make<RewardAdScript>("Ad Manager");
        gm.shareManager = Make<NativeShare>("Share Manager");
    }
}

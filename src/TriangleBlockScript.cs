using UnityEngine;

/// <summary>
/// One triangle of a piece: it takes a random colour, fits a grid cell at a matching angle, is placed into
/// that cell and is deleted from it when a triangle forms or a bomb goes off. BombScript derives from it.
/// </summary>
public class TriangleBlockScript : MonoBehaviour
{
    /// <summary>
    /// Indexed by colour int: 0 is a free cell, 1 to 4 the tile colours. GridTriangleScript.SetColour uses it too.
    /// </summary>
    public static readonly Color[] colours = {
        new Color(0.9f, 0.9f, 0.9f, 1f), new Color(0.94f, 0.33f, 0.31f, 1f), new Color(0.26f, 0.65f, 0.96f, 1f),
        new Color(0.4f, 0.73f, 0.42f, 1f), new Color(1f, 0.79f, 0.16f, 1f) };

    public int colour;
    public bool canHighlight;
    public bool mouseUp;
    public bool delete;
    public bool placed;

    //the grid cell under this triangle
    public bool isOverGrid;
    public GameObject currentGridTriangle;
    public Vector3 position;
    public float rotation;

    public Vector3 velocity2;
    public GameManagerScript gameManager;

    // Use this for initialization
    public virtual void Start()
    {
        // The collider starts off and is switched on only while the holder is held.
        SetColliderActive(false);
        canHighlight = false;

        colour = Random.Range(1, 5);
        GetComponent<SpriteRenderer>().color = colours[colour];
        mouseUp = true;

        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (delete)
        {
            DeleteEffect();
        }
    }

    public virtual void DeleteEffect()
    {
        // The tile shrinks away until it is destroyed.
        transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.zero, ref velocity2, 0.1f);
    }

    public virtual void Delete(bool bomb)
    {
        // A tile cleared by a formed triangle earns a coin; one cleared by a bomb earns none.
        if (bomb)
        {
            gameManager.MoveAndEmitBombParticle(transform.position);
        }
        else
        {
            gameManager.MoveAndEmitParticle(transform.position);
            gameManager.AddCoin();
        }
        delete = true;
        Destroy(gameObject, 0.5f);
    }

    public virtual int Check()
    {
        if (isOverGrid && Fits())
        {
            return 1;
        }
        return 0;
    }

    // The angle rule of BombScript.Check: an upright cell takes 0, 120 or 240 degrees (360 read back as 0),
    // a cell flipped by 180 takes 60, 180 or 300, each within 5 degrees.
    bool Fits()
    {
        if (rotation != 0 && rotation != 180)
        {
            return false;
        }
        float angle = gameObject.transform.eulerAngles.z;
        for (float fit = rotation == 0 ? 0f : 60f; fit <= 360f; fit += 120f)
        {
            if (angle >= fit - 5 && angle <= fit + 5)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void Place()
    {
        // The shadow is dropped, and unparenting empties the holder, which then asks for a new piece.
        Destroy(gameObject.GetComponent<DropShadow>());
        gameObject.transform.parent = null;

        currentGridTriangle.GetComponent<GridTriangleScript>().SetColorInt(colour);
        currentGridTriangle.GetComponent<GridTriangleScript>().SetCurrentBlock(gameObject);

        //moves block into the grid
        gameObject.transform.position = this.position;
        placed = true;

        gameManager.AddTriangle();
        gameManager.IncreaseScore(1);
        // The lifetime total that the tiles-placed leaderboard reads.
        DataManagerScript.dataManager.tilesPlaced = DataManagerScript.dataManager.tilesPlaced + 1;
    }

    //triggered when the triangle is over a grid tile, remembers it and highlights it
    public virtual void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "grid")
        {
            isOverGrid = true;
            currentGridTriangle = col.gameObject;
            position = col.gameObject.transform.position;
            rotation = col.gameObject.transform.localEulerAngles.z;

            if (Fits() && canHighlight == true)
            {
                col.gameObject.GetComponent<GridTriangleScript>().Highlight(gameObject.GetComponent<SpriteRenderer>().color);
                col.gameObject.GetComponent<GridTriangleScript>().HighlightBlock(gameObject.GetComponent<SpriteRenderer>().color);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
        // Leaving the remembered cell forgets it, so a piece dropped away from the board does not go into a
        // cell that it passed over.
        if (col.gameObject == currentGridTriangle)
        {
            ForgetGridTriangle();
        }
    }

    public void SetColliderActive(bool active)
    {
        gameObject.GetComponent<CircleCollider2D>().enabled = active;
    }

    public void SetCanHighlight(bool highlight)
    {
        canHighlight = highlight;
    }

    public void Unhighlight()
    {
        canHighlight = false;
    }

    public void ForgetGridTriangle()
    {
        isOverGrid = false;
        currentGridTriangle = null;
    }
}

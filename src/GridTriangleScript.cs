using UnityEngine;

/// <summary>
/// One of the board's 25 cells. gridX is its column (1 to 9) and gridY its row (1 to 5, row 1 the widest, at
/// the bottom). colorInt is 0 while the cell is free, 1 to 4 for a tile's colour and 10 for a bomb.
/// </summary>
public class GridTriangleScript : MonoBehaviour {

	public int gridX;
	public int gridY;
	public int colorInt;
	public GameObject currentBlock;
	private bool highlighted;

	// Update is called once per frame
	void Update () {
		// A highlight lasts while a fitting piece is held over the cell, so the cell looks plain again in the
		// frame after none is.
		if (highlighted == false) {
			SetColour ();
		}
		highlighted = false;
	}

	public int GetGridX () {
		return gridX;
	}

	public int GetGridY () {
		return gridY;
	}

	public int GetColorInt () {
		return colorInt;
	}

	public void SetColorInt (int colour) {
		colorInt = colour;
	}

	public void SetCurrentBlock (GameObject block) {
		currentBlock = block;
		// A cell that holds a block takes no piece.
		GetComponent<CircleCollider2D> ().enabled = false;
	}

	public void deleteBlock (bool bomb) {
		if (currentBlock != null) {
			currentBlock.GetComponent<TriangleBlockScript> ().Delete (bomb);
			currentBlock = null;
		}
		colorInt = 0;
		GetComponent<CircleCollider2D> ().enabled = true;
	}

	public void Highlight (Color colour) {
		highlighted = true;
	}

	public void HighlightBlock (Color colour) {
		GetComponent<SpriteRenderer> ().color = colour;
	}

	/// <summary>
	/// The cell takes the colour of what it holds, so the board's copy in the share picture shows the tiles.
	/// </summary>
	public void SetColour () {
		if (colorInt == 10) {
			GetComponent<SpriteRenderer> ().color = new Color (0f, 0f, 0f, 1f);
		} else {
			GetComponent<SpriteRenderer> ().color = TriangleBlockScript.colours [colorInt];
		}
	}
}

using UnityEngine;

/// <summary>
/// Slides a panel to one of its spots: where the scene put it (InitialPos), or the spots that the scene sets.
/// </summary>
public class PositionScript : MonoBehaviour {

	public Vector3 position1;
	public Vector3 offScreenLeft;
	public Vector3 offScreenRight;
	public Vector3 onScreenRight;
	public Vector3 target;
	private Vector3 initialPos;
	private Vector3 velocity;

	void Awake () {
		initialPos = transform.localPosition;
		target = initialPos;
	}

	// Update is called once per frame
	void Update () {
		transform.localPosition = Vector3.SmoothDamp (transform.localPosition, target, ref velocity, 0.2f);
	}

	public void InitialPos () {
		target = initialPos;
	}

	public void Position1 () {
		target = position1;
	}

	public void OffScreenLeft () {
		target = offScreenLeft;
	}

	public void OffScreenRight () {
		target = offScreenRight;
	}

	public void OnScreenRight () {
		target = onScreenRight;
	}
}

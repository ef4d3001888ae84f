using UnityEngine;

/// <summary>
/// Eases a tutorial page dot to the scale that the scene gave it (InitialPos) or to a larger one (Position1).
/// </summary>
public class ScaleScript : MonoBehaviour {

	private Vector3 initialScale;
	private Vector3 target;
	private Vector3 velocity;

	void Awake () {
		initialScale = transform.localScale;
		target = initialScale;
	}

	// Update is called once per frame
	void Update () {
		transform.localScale = Vector3.SmoothDamp (transform.localScale, target, ref velocity, 0.1f);
	}

	public void InitialPos () {
		target = initialScale;
	}

	public void Position1 () {
		target = initialScale * 1.5f;
	}
}

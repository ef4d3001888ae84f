using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class DontDestroyOnLoad : MonoBehaviour {
	/// <summary>
	/// Keeps this object alive across scene changes.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update () {

	}
}

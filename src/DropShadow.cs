using UnityEngine;

public class DropShadow : MonoBehaviour {

    GameObject shadow;
    Sprite sprite;
    SpriteRenderer sr;
    SpriteRenderer shadowSR;

    // Use this for initialization
    void Start () {
        shadow = new GameObject();
        shadow.transform.SetParent(gameObject.transform);

        sr = gameObject.GetComponent<SpriteRenderer>();
        sprite = sr.sprite;
        shadowSR = shadow.AddComponent<SpriteRenderer>();
        shadowSR.sprite = sprite;
        shadowSR.color = new Color(0f, 0f, 0f, 0.25f);
        shadowSR.sortingLayerName = "Shadows";

        // The shadow keeps no rotation of its own relative to its parent.
        shadow.transform.localRotation = Quaternion.identity;

        shadow.transform.position = gameObject.transform.position + new Vector3(0.1f, -0.1f, 0f);


    }

    // Update is called once per frame
    void Update () {
        // Set every frame in world space so the shadow stays offset down-right however the parent
        // is rotated.
        shadow.transform.position = gameObject.transform.position + new Vector3(0.1f, -0.1f, 0f);
    }

    void OnDestroy(){
        // Destroys the shadow with its owner, which also covers Place removing this component from
        // a placed bomb.
        Destroy(shadow);
    }
}

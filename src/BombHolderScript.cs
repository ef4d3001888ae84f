/*
 * Holder variant for a single bomb piece. It reuses the base Awake and the base press, drag,
 * release and rotate handling, but builds one Bomb child in Start and overrides Update. Update
 * matches the base behaviour except when the holder empties: it then plays no sound and calls the
 * game manager's UpdateGrid and Reveal instead of spawning a new piece.
 */
using UnityEngine;

public class BombHolderScript : BlockHolderScript
{
    // Use this for initialization
    public override void Start()
    {

        home = new Vector3(0, -3.2f, 0);
        // The inherited Awake may have picked 1 to 3, so the count is forced to 1 to match the
        // single child. The base all-or-nothing placement test then becomes 1 of 1.
        numberOfTriangles = 1;

        rotate = 6;
        // base.Start is not called, so this is the only setup of home, rotate and the child.
        triangle = Resources.Load("Prefabs/Bomb") as GameObject;

        // The child gets no local rotation, so its world angle follows the holder's.
        triangle1 = Instantiate(triangle);
        triangle1.transform.parent = transform;
        triangle1.transform.localPosition = new Vector3(0f, 0f, 0f);

        mouseUp = true;

    }




    public override void Update()
    {

        if (rotate == 1)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 60f, ref v2, 0.1f));
        }

        else if (rotate == 2)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 120f, ref v3, 0.1f));

        }
        else if (rotate == 3)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 180f, ref v4, 0.1f));
        }
        else if (rotate == 4)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 240f, ref v5, 0.1f));
        }
        else if (rotate == 5)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 300f, ref v6, 0.1f));
        }
        else if (rotate == 6)
        {

            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 360f, ref v7, 0.1f));


        }
        difference = y2 - yShiftOffset;

        if (mouseUp == false)
        {
            if (Camera.main.ScreenToWorldPoint(new Vector3(0, Input.mousePosition.y, 0)).y > -2.4)
            {
                yOffset = Mathf.SmoothDamp(yOffset, 300 + (y2 - yShiftOffset), ref v8, 0.1f);
                xOffset = Mathf.SmoothDamp(xOffset, x2 - xShiftOffset, ref v9, 0.1f);
                //set canRotate to false
                canRotate = false;
            }
            pickupTimer += Time.deltaTime;
        }

        if (mouseUp == true)
        {
            canRotate = true;
            yOffset = 0;
            pickupTimer = 0;



            gameObject.transform.position = Vector3.SmoothDamp(gameObject.transform.position, home, ref velocity, 0.1f);


        }

        // The holder empties when the bomb unparents itself in Place; no click plays, and Reveal
        // runs in place of SpawnTriangle.
        if (transform.childCount == 0)
        {

            Destroy(gameObject);
            gameManager.UpdateGrid();
            gameManager.Reveal();
        }


        x = Input.mousePosition.x + xOffset;
        y = Input.mousePosition.y + yOffset;
    }
}

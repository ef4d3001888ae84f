/*
 * Runs one draggable piece of one to three triangle children that rests at a home point low on
 * screen. A press records pointer and piece positions and enables the children's colliders. While
 * held, Update eases offsets that lift the piece above the pointer, and OnMouseDrag moves it and
 * sums each child's Check to decide highlighting. On release every child is placed if all of them
 * fit, a tap at the bottom turns the piece 60 degrees, and the piece eases back home. When no
 * children remain, the holder destroys itself and calls the game manager's UpdateGrid and
 * SpawnTriangle.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockHolderScript : MonoBehaviour
{
    //prefabs
    public GameObject triangle;
    public GameObject triangle1;
    GameObject triangle2, triangle3;
    Text testText;

    //positon stuff
    public float x;
    public float y;
    /// <summary>
    /// Pointer position at the moment of the press, in screen pixels; Update's offset targets are
    /// measured from it.
    /// </summary>
    public float x2;
    public float y2;
    /// <summary>
    /// Screen-pixel shifts added to the pointer in Update; they stay 0 until the held piece is
    /// dragged above world y -2.4.
    /// </summary>
    public float yOffset;
    public float xOffset;
    public float difference;

    //rotation stuff
    float zRotation;

    //movement stuff
    public Vector3 velocity;
    Vector3 offset;
    /// <summary>
    /// Turn state from 1 to 6; Update eases the z angle toward 60 times this value, so 6 aims at
    /// 360, the same as 0.
    /// </summary>
    public int rotate;

    //flags
    bool hidden;
    public bool mouseUp;
    public bool canRotate;

    //timers
    public float pickupTimer;

    //smoothDamp references
    public float v2, v3, v4, v5, v6, v7, v8, v9;

    /// <summary>
    /// Screen position of the piece's centre at the moment of the press.
    /// </summary>
    public float yShiftOffset;
    public float xShiftOffset;

    /// <summary>
    /// How many triangle children Start builds; OnMouseDrag and OnMouseUp compare the sum of the
    /// children's Check results against it.
    /// </summary>
    public int numberOfTriangles;
    int numberOfPlaceableTriangles;
    int numberOfHighlightableTriangles;


    //sound variables
    public AudioClip click2;
    public AudioClip droplet;

    /// <summary>
    /// Point the piece eases back to while not held; Hide and Reveal move it.
    /// </summary>
    public Vector3 home;
    Vector3 oldPosition;
    public GameManagerScript gameManager;
    public SoundScript sound;


    public virtual void Awake(){
       // Clips are loaded from a Resources folder, so these paths must match assets there.
       click2 = Resources.Load("Sound Effects/click2") as AudioClip;
        droplet = Resources.Load("Sound Effects/droplet") as AudioClip;

        //debug
        testText = GameObject.Find("Canvas").GetComponentInChildren<Text>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
        sound = GameObject.Find("Sound Player").GetComponent<SoundScript>();

        // When the game manager's OnlySinglesLeft returns true, the piece is limited to one
        // triangle.
        if(gameManager.OnlySinglesLeft()){
            numberOfTriangles = 1;
        } else{
          // The int overload of Random.Range excludes the upper bound, so this yields 1, 2 or 3.
          numberOfTriangles = Random.Range(1,4);
        }


    }

    // Use this for initialization
    public virtual void Start()
    {

        home = new Vector3(0, -3.2f, 0);

        // Starting at 6 makes the first Update hold the piece at 0 degrees rather than swing it.
        rotate = 6;
        triangle = Resources.Load("Prefabs/TriangleBlock") as GameObject;

        // Children are laid out in the holder's local space; in the two- and three-triangle shapes
        // the outer triangles are turned 180 degrees so they point the other way from their
        // neighbour.
        if (numberOfTriangles == 1)
        {
            triangle1 = Instantiate(triangle);
            triangle1.transform.parent = transform;
            triangle1.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (numberOfTriangles == 2)
        {
            triangle1 = Instantiate(triangle);
            triangle1.transform.parent = transform;
            triangle1.transform.localPosition = new Vector3(-0.25f, -0.15f, 0f);


            triangle2 = Instantiate(triangle);
            triangle2.transform.parent = transform;
            triangle2.transform.localPosition = new Vector3(0.25f, 0.15f, 0f);
            triangle2.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        }


        else if (numberOfTriangles == 3)
        {
            triangle1 = Instantiate(triangle);
            triangle1.transform.parent = transform;
            triangle1.transform.localPosition = new Vector3(0f, 0f, 0f);

            triangle2 = Instantiate(triangle);
            triangle2.transform.parent = transform;
            triangle2.transform.localPosition = new Vector3(0.5f, 0.3f, 0f);
            triangle2.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);

            triangle3 = Instantiate(triangle);
            triangle3.transform.parent = transform;
            triangle3.transform.localPosition = new Vector3(-0.5f, 0.3f, 0f);
            triangle3.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);


        }




        // Treat the piece as released so Update draws it toward home from wherever it spawned.
        mouseUp = true;

    }




    public virtual void Update()
    {

        // Each case uses its own velocity field for SmoothDampAngle; a value outside 1 to 6 leaves
        // the angle alone.
        if (rotate == 1){
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 60f, ref v2, 0.1f));
        }

        else if (rotate == 2){
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 120f, ref v3, 0.1f));

        }
        else if (rotate == 3){
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 180f, ref v4, 0.1f));
        }
        else if (rotate == 4){
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 240f, ref v5, 0.1f));
        }
        else if (rotate == 5){
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 300f, ref v6, 0.1f));
        }
        else if (rotate == 6){

            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.SmoothDampAngle(gameObject.transform.localEulerAngles.z, 360f, ref v7, 0.1f));


        }
        difference = y2 - yShiftOffset;

        // Worked case for a linear screen-to-world map: pressing at x2 while the centre sits at
        // screen xShiftOffset makes xOffset settle at x2 - xShiftOffset, which puts the centre
        // straight under the pointer; yOffset likewise settles so the centre sits 300 pixels above
        // it.
        if (mouseUp == false)
        {
            // The offsets lift the piece only once the pointer is above world y -2.4. From then on
            // canRotate stays false until release, so a drag is never taken for a tap-to-rotate.
            if (Camera.main.ScreenToWorldPoint(new Vector3(0, Input.mousePosition.y, 0)).y > -2.4)
            {
                yOffset = Mathf.SmoothDamp(yOffset, 300 + (y2 - yShiftOffset), ref v8, 0.1f);
                xOffset = Mathf.SmoothDamp(xOffset, x2 - xShiftOffset, ref v9, 0.1f);
                //set canRotate to false
                canRotate = false;
            }
            pickupTimer += Time.deltaTime;
        }

        // While released, yOffset and the timer are zeroed each frame and the position eases
        // toward home with a 0.1 second smoothing time.
        if (mouseUp == true)
        {
            canRotate = true;
            yOffset = 0;
            pickupTimer = 0;



            gameObject.transform.position = Vector3.SmoothDamp(gameObject.transform.position, home, ref velocity, 0.1f);


        }

        // Zero children means every triangle has left the holder. Destroy takes effect at the end
        // of the frame, so the calls after it still run.
        if (transform.childCount == 0)
        {

            Destroy(gameObject);
            sound.PlaySound(click2, Random.Range(0.9f,1.1f), 1f);
            gameManager.UpdateGrid();
            gameManager.SpawnTriangle();
        }


        // These target screen coordinates are what OnMouseDrag converts to a world position.
        x = Input.mousePosition.x + xOffset;
        y = Input.mousePosition.y + yOffset;
    }

    public void PlaySound(AudioClip sound, float pitch, float volume)
    {
        // Plays only when the soundOn preference is 1, on this object's own AudioSource, replacing
        // whatever clip that source held.
        if (PlayerPrefs.GetInt("soundOn") == 1)
        {
            GetComponent<AudioSource>().clip = sound;
            GetComponent<AudioSource>().pitch = pitch;
            GetComponent<AudioSource>().volume = volume;
            GetComponent<AudioSource>().Play();
        }
    }

    public int GetNumberOfTriangles(){
        return numberOfTriangles;
    }

    //DRAGGING

    void OnMouseDrag()
    {
        //move block when on gameboard

        if (hidden == false)
        {
            // Subtracting offset (the world point of the press) and 3.2 puts the piece exactly at
            // home, (0, -3.2), while the pointer has not moved and both screen offsets are 0.
            // After that it follows the pointer's displacement. Hidden pieces are not moved.
            transform.position = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10)) - new Vector3(offset.x, 3.2f + offset.y, 0);
        }

        //get number of highlightable blocks
        TriangleBlockScript[] triangles = GetComponentsInChildren<TriangleBlockScript>();

        // Check returns 1 for each triangle that fits; the field is reset to 0 at the end so every
        // drag frame counts afresh.
        foreach (TriangleBlockScript script in triangles)
        {
            numberOfHighlightableTriangles += script.Check();

        }

        // Highlighting is allowed only when every triangle fits. With 2 of 3 fitting, 2 != 3, so
        // the whole piece is unhighlighted.
        if (numberOfHighlightableTriangles == numberOfTriangles)
        {
            foreach (TriangleBlockScript script in triangles)
            {
                script.SetCanHighlight(true);
            }
        }
        else
        {
            foreach (TriangleBlockScript script in triangles)
            {
                script.Unhighlight();
            }
        }

        numberOfHighlightableTriangles = 0;
    }

    //RELEASE

    void OnMouseUp()
    {
        //find number of blocks hovering over grid

        TriangleBlockScript[] triangles = GetComponentsInChildren<TriangleBlockScript>();
        // Same all-or-nothing rule as dragging: every child must fit before any is placed.
        foreach (TriangleBlockScript script in triangles)
        {
            numberOfPlaceableTriangles += script.Check();

        }

        if (numberOfPlaceableTriangles == numberOfTriangles)
        {
            foreach (TriangleBlockScript script in triangles)
            {
                script.Place();
            }
        }
        else
        {
            numberOfPlaceableTriangles = 0;
        }



        //if on bottom, rotate block

        if (gameObject.transform.position.y <= -3 && canRotate == true)
        {
            // A release at or below world y -3 with canRotate still true means the piece never
            // rose past the -2.4 line, so it is turned one step.
            Rotate();
        }

        //set position for block returning after mouse up
        oldPosition = gameObject.transform.position;
        //set mouse up order for block

        mouseUp = true;

        //reset pickup timer
        pickupTimer = 0;

        //set colliders to false

        foreach (TriangleBlockScript script in triangles)
        {
            // Colliders are on only between press and release, so the children make trigger
            // contacts only while held.
            script.SetColliderActive(false);
        }

        //reset Offsets, placeable triangles, and highlight state
        xOffset = 0f;
        numberOfPlaceableTriangles = 0;

        foreach (TriangleBlockScript script in triangles)
        {
            // Clearing the remembered grid cells means the next press starts with no leftover
            // target.
            script.ForgetGridTriangle();
        }




    }

    void OnMouseDown()
    {
        //get mouse position on mouse down. Used to offset block from mouse pointer
        y2 = Input.mousePosition.y;
        x2 = Input.mousePosition.x;

        //get offset for when the block appears above the pointer
        yShiftOffset = Camera.main.WorldToScreenPoint(transform.position).y;
        xShiftOffset = Camera.main.WorldToScreenPoint(transform.position).x;

        //get offset of pointer and centre
        offset = Camera.main.ScreenToWorldPoint(new Vector3(x2, y2, 10));

        // Hands control to the held branch of Update.
        mouseUp = false;

        //activate colliders

        TriangleBlockScript[] triangles = GetComponentsInChildren<TriangleBlockScript>();

        foreach (TriangleBlockScript script in triangles)
        {
            script.SetColliderActive(true);

        }

    }

    //hides the block at the bottom
    public void Hide()
    {
        // A lower home sends the piece below its usual rest point; hidden stops OnMouseDrag from
        // moving it.
        home = new Vector3(0, -6f, 0);
        hidden = true;
    }

    //reveals the block, brings it back up
    public void Reveal()
    {
        home = new Vector3(0, -3.2f, 0);
        hidden = false;
    }

    //rotates the block in incremenets of 60 degrees
    void Rotate()
    {
        // Sound goes through this object's PlaySound rather than the shared sound player.
        PlaySound(droplet, Random.Range(0.8f,1.2f), 0.6f);
        // Steps 1 to 6 and wraps 6 back to 1, so each tap adds 60 degrees; from 6 the target
        // becomes 60.
        if (rotate == 1){
            rotate = 2;
        }
        else if (rotate == 2)
        {
            rotate = 3;
        }
        else if (rotate == 3)
        {
            rotate = 4;
        }
        else if (rotate == 4)
        {
            rotate = 5;
        }
        else if (rotate == 5)
        {
            rotate = 6;
        }
        else if (rotate == 6)
        {
            rotate = 1;
        }

    }
}

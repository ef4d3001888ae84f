/*
 * Bomb piece that fits, highlights and is placed only when its world angle matches the orientation
 * of the grid triangle it touches. While held, OnTriggerStay2D keeps recording the touched cell,
 * its position and its angle. Check turns that into the holder's fit count, and Place snaps the
 * bomb onto the cell, detaches it from the holder and notifies the game manager. Delete and
 * DeleteEffect give it a delayed fade and shrink before removal.
 */
using UnityEngine;

public class BombScript : TriangleBlockScript
{
    float fadeDelay = 0.3f;

    // Use this for initialization
    public override void Start()
    {

        // The collider starts off; the holder's press calls SetColliderActive(true) on its
        // children.
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        canHighlight = false;


        // Colour code that Place passes on to the grid cell.
        colour = 10;
        
        GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
        mouseUp = true;

        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();

    }

    public override void DeleteEffect(){
        // The delay drops by frame time on each call, so the fade starts once 0.3 seconds of calls
        // have passed. After that, alpha moves 5 percent of the remaining way to 0 per call, while
        // the scale eases toward its target on every call.
        fadeDelay -= Time.deltaTime;

        if(fadeDelay<0){
            GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, 0f), 0.05f);

        }

            transform.localScale = Vector3.SmoothDamp(transform.localScale, new Vector3(-2.4f, -2.4f, -2.1f), ref velocity2, 0.1f);

    }

    public override void Delete(bool bomb)
    {

        // Destruction is deferred 2 seconds; delete marks the bomb as being removed.
        Destroy(gameObject, 2f);
        delete = true;

    }


    public override int Check(){
        if(isOverGrid){
            
            
            // rotation is the touched cell's local z angle, so only cells at exactly 0 or 180 can
            // match. Because eulerAngles.z lies in [0, 360), the -5 and 365 bounds only pad the
            // wrap-around. An upright cell accepts angles within 5 degrees of 0, 120, 240 and 360;
            // a flipped one accepts 60, 180 and 300. Holder rotate 2 eases to 120, which fits
            // upright cells.
            if(rotation == 0){
                
                if((gameObject.transform.eulerAngles.z >= -5 && gameObject.transform.eulerAngles.z <= 5)
                   || (gameObject.transform.eulerAngles.z >= 115 && gameObject.transform.eulerAngles.z <= 125)
                   || (gameObject.transform.eulerAngles.z >= 235 && gameObject.transform.eulerAngles.z <= 245)
                   || (gameObject.transform.eulerAngles.z >= 355 && gameObject.transform.eulerAngles.z <= 365))
                {return 1;}
                else return 0;
            }

                else if(rotation ==180){
                    if((gameObject.transform.eulerAngles.z >= 55 && gameObject.transform.eulerAngles.z <= 65)
                       || (gameObject.transform.eulerAngles.z >= 175 && gameObject.transform.eulerAngles.z <= 185)
                       || (gameObject.transform.eulerAngles.z >= 295 && gameObject.transform.eulerAngles.z <= 305))
                    {
                        return 1;
                    }

                    else return 0;
                } else return 0;
            
        }
        else return 0;
    }


    public override void Place()
    {
        // The sprite moves to the particles layer and the DropShadow component is removed before
        // the bomb is detached; DropShadow's OnDestroy destroys its shadow object.
        GetComponent<SpriteRenderer>().sortingLayerName = "particles";

        Destroy(gameObject.GetComponent<DropShadow>());
        // Unparenting drops the holder's child count to 0, so the holder destroys itself on its
        // next Update.
        gameObject.transform.parent = null;

        // currentGridTriangle is the last cell recorded by OnTriggerStay2D.
        currentGridTriangle.GetComponent<GridTriangleScript>().SetColorInt(colour);

        currentGridTriangle.GetComponent<GridTriangleScript>().SetCurrentBlock(gameObject);


        //moves block into the grid
        gameObject.transform.position = this.position;
        placed = true;

        Debug.Log("Add1");
        gameManager.AddTriangle();

        // The manager hears AddTriangle first, then BombDestroyed.
        gameManager.BombDestroyed();
    }

    //triggered when the bomb is over a grid tile, checks position and highlights grid
    public override void OnTriggerStay2D(Collider2D col)
    {
        // Runs on every physics step while the bomb overlaps, so the last grid cell touched
        // overwrites the recorded one.
        if (col.gameObject.tag == "grid")
        {




            isOverGrid = true;
            currentGridTriangle = col.gameObject;
            position = col.gameObject.transform.position;
            rotation = col.gameObject.transform.localEulerAngles.z;


            // Same angle windows as Check; highlighting also needs canHighlight, which Start sets
            // false and the holder sets true only when every child fits.
            if(rotation == 0){


                
                if((gameObject.transform.eulerAngles.z >= -5 && gameObject.transform.eulerAngles.z <= 5)
                   || (gameObject.transform.eulerAngles.z >= 115 && gameObject.transform.eulerAngles.z <= 125)
                   || (gameObject.transform.eulerAngles.z >= 235 && gameObject.transform.eulerAngles.z <= 245)
                   || (gameObject.transform.eulerAngles.z >= 355 && gameObject.transform.eulerAngles.z <= 365))
                {
                    if (canHighlight == true)
                    {
                        col.gameObject.GetComponent<GridTriangleScript>().Highlight(gameObject.GetComponent<SpriteRenderer>().color);
                        col.gameObject.GetComponent<GridTriangleScript>().HighlightBlock(gameObject.GetComponent<SpriteRenderer>().color);
                    }
                } 

            }

            else if(rotation ==180){
                if((gameObject.transform.eulerAngles.z >= 55 && gameObject.transform.eulerAngles.z <= 65)
                   || (gameObject.transform.eulerAngles.z >= 175 && gameObject.transform.eulerAngles.z <= 185)
                   || (gameObject.transform.eulerAngles.z >= 295 && gameObject.transform.eulerAngles.z <= 305))
                {
                    if (canHighlight == true)
                    {
                        col.gameObject.GetComponent<GridTriangleScript>().Highlight(gameObject.GetComponent<SpriteRenderer>().color);
                        col.gameObject.GetComponent<GridTriangleScript>().HighlightBlock(gameObject.GetComponent<SpriteRenderer>().color);
                    }
                }
            }


        }
    }


}

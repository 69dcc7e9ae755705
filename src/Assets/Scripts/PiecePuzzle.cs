/*
 * Drag-and-drop puzzle piece. A press on its collider starts a drag that moves the piece under the
 * mouse. Releasing over the piece drops it, snapping it to OriginPosition and disabling its
 * collider when it is within 0.2 units, and then asks the controller to check the whole puzzle.
 */
using UnityEngine;

public class PiecePuzzle : MonoBehaviour
{
    bool is_drag;
    float zPosition;

    Vector3 originPosition;
    public Vector3 OriginPosition { set { originPosition = value; } }

    private PuzzleController controller;
    public PuzzleController Controller
    {
        set
        {
            controller = value;
        }
    }
    
    /// <summary>
    /// Placement is read from the collider, which is turned off only when a piece snaps into place.
    /// </summary>
    public bool IsOnPosition{
        get{
            return !GetComponent<Collider2D>().enabled;
        }
    }

    // Use this for initialization
    void Start()
    {
        is_drag = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0) && !is_drag){
            // OverlapPoint returns a single collider, so only one of several stacked pieces starts
            // dragging.
            if(Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)) == GetComponent<Collider2D>()){
                is_drag = true;
                zPosition = transform.position.z;                
            }
        }else if(Input.GetMouseButtonUp(0) && is_drag){
            // On release, all colliders under the cursor are checked, and the drop counts if this
            // piece is among them.
            if(System.Array.FindIndex(Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition)), s=>s==GetComponent<Collider2D>())>=0){
                is_drag = false;

                Vector3 pos = transform.position;
                pos.z = zPosition;
                print(Vector2.Distance(originPosition, pos));
                // The distance uses x and y only; e.g. a piece 0.15 units away snaps, while one
                // 0.25 away stays where it was dropped.
                if(Vector2.Distance(originPosition, pos) < 0.2f)
                {
                    pos = originPosition;
                    GetComponent<Collider2D>().enabled = false;
                    SoundMaster.Instance.playSfx("itemfound");
                }
                transform.position = pos;

                controller.CheckAllPuzzle();
            }
            
        }

        if(is_drag){
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The piece sits 0.1 below its stored z while dragged, and the drop restores the
            // stored z.
            position.z = zPosition-0.1f;
            transform.position = position;
        }
    }
}

/*
 * Lets the player drag a game piece along one of two axes and snaps it to a grid point of that
 * axis when it touches something or is released. The axes are the diagonal on which x grows 84
 * units for every 145.5 units of y, and the horizontal row the piece starts on. OnMouseDown runs
 * as a coroutine: it locks the axis from the first drag slope beyond AllData.hand, then advances
 * once per physics step while the button is held, reading the touch flag kept by the collision
 * callbacks. When Game.load is set and Game.exitnum differs from Game.lnum[Game.oldlevelnum],
 * Update turns the piece into a falling, rotating trigger and dragging is refused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Move_4_5 : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Set by the collision callbacks; while true the drag loop stops following the cursor and
    /// snaps the piece to the grid instead.
    /// </summary>
    private bool touch;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Rotation stays frozen so dragging and contacts cannot spin the piece; Update releases it
        // once the level ends.
        rigidbody.freezeRotation = true;
    }

    void Update()
    {
        // Runs every frame while this holds, so the Slerp eases the rotation a fraction
        // AllData.rspeed of the remaining way toward 180 degrees each frame, while gravity
        // AllData.gnum pulls the piece and its trigger collider no longer blocks other bodies.
        if(Game.load && Game.exitnum!=Game.lnum[Game.oldlevelnum]){
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            p2d.isTrigger = true;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f,0f,180f), AllData.rspeed);
        }
    }

    /// <summary>
    /// touch follows the latest enter or exit event; it is a flag, not a count of contacts.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other){
        touch = true;
    }
    void OnCollisionExit2D(Collision2D other){
        touch = false;
    }

    /// <summary>
    /// Unity runs an IEnumerator OnMouseDown as a coroutine, so the drag spans many frames until
    /// the left button is released; nothing happens once Game.load is set.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if(!Game.load){
            rigidbody.isKinematic = false;
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // Keeps the gap between the grab point and the pivot so the piece does not jump onto
            // the cursor; the piece's screen depth is reused for every later conversion.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c[0] is the x where the rising diagonal through the start crosses y = 0, and c[1]
            // the same for the mirrored diagonal, so row r of axis i lies at x = a[i]*r*84 + c[i].
            // Example: start (84, 145.5) gives c[0] = 0 and c[1] = 168.
            float[] c =new float[] {this_x-(this_y/145.5f*84),this_x+(this_y/145.5f*84),0.0f};
            int[] a =new int[] {1,-1,0};
            // i is the locked axis: -1 not chosen yet, 0 the rising diagonal, 2 the start row;
            // once set it does not change for the rest of this drag.
            int i = -1;
            float k = (0.0f);
            // Each pass waits for the next physics step, so MovePosition and the collision
            // callbacks have run before touch is read again.
            while(Input.GetMouseButton(0))
            {
                if(!touch){
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    if(CurPosition.x-transform.position.x != 0){
                        // Until the cursor leaves a square of half-width AllData.hand around the
                        // start, no axis is chosen and the body is held kinematic.
                        if(Mathf.Abs(CurPosition.y-this_y) > AllData.hand || Mathf.Abs(CurPosition.x-this_x) > AllData.hand){
                        // Slope from the start point: k from -1 to 0.5 picks the row, steeper
                        // slopes the diagonal. Example: 20 right and 5 up gives 0.25, the row; 10
                        // right and 30 up gives 3, the diagonal. A zero x difference with a
                        // nonzero y difference gives an infinite slope, which selects the
                        // diagonal.
                        k = (CurPosition.y-this_y)/(CurPosition.x-this_x);
                        if(k >= -1.0f &&k <= 0.5 && i == -1){
                            i = 2;
                        }else if((k > 0.5 ||k < -1.0f)){
                            if(i == -1){
                                i = 0;
                            }
                        }
                        }else{
                            rigidbody.isKinematic = true;
                        }
                    }else{
                        rigidbody.isKinematic = true;
                    }
                    if(i == 0){
                        // Places the piece on the diagonal at the cursor's height; x = y/145.5*84
                        // + c[0] equals this_x when y equals this_y.
                        rigidbody.MovePosition(new Vector3((CurPosition.y/145.5f)*84+c[i],CurPosition.y,transform.position.z));
                    }else if(i == 2){
                        // Slides along the start row, keeping y fixed at this_y.
                        rigidbody.MovePosition(new Vector3(CurPosition.x,this_y,transform.position.z));
                    }
                }else if(i != -1){
                    if(i != 2){
                        float that_y = (transform.position.y);
                        // The branches below round y/145.5 to the nearest row, clamped to -2..3,
                        // with each half-row boundary going to the upper row. Example: y = 200
                        // gives 1.37, row 1, so the piece goes to (84 + c[0], 145.5).
                        that_y = that_y/145.5f;
                        // up upper
                        if(that_y >= (2.5)){
                            transform.position = new Vector3(a[i]*3*84+c[i],145.5f*3,transform.position.z);
                        // up second
                        }else if(that_y >= (1.5) && that_y < (2.5)){
                            transform.position = new Vector3(a[i]*2*84+c[i],145.5f*2,transform.position.z);
                        // up first
                        }else if(that_y >= (0.5) && that_y < (1.5)){
                            transform.position = new Vector3(a[i]*84+c[i],145.5f,transform.position.z);
                        // middle
                        }else if(that_y >= (-0.5) && that_y < (0.5)){
                            transform.position = new Vector3(c[i],0.0f,transform.position.z);
                        // down first
                        }else if(that_y >= (-1.5) && that_y < (-0.5)){
                            transform.position = new Vector3(a[i]*-84+c[i],-145.5f,transform.position.z);
                        // down second
                        }else if(that_y < (-1.5)){
                            transform.position = new Vector3(a[i]*-2*84+c[i],-145.5f*2,transform.position.z);
                        }
                    }else{
                        rigidbody.isKinematic = true;
                        float that_x = (transform.position.x);
                        that_x = that_x/84.0f;
                        // yu is the parity of the start row's index; even rows (yu 0) get a
                        // one-column offset of 84, so their slots are 84 + 168n and odd rows'
                        // slots are 168n.
                        int yu = (((int)(Mathf.Abs(this_y)/145.5f))%2);
                        int[] yu_a = new int[] {1,0};
                        // x/84 is rounded to the nearest slot and clamped to five slots: even rows
                        // -252..420, odd rows -336..336. Example: x = 150 on row 0 gives 1.79,
                        // which falls in [0, 2), so x becomes 84.
                        if(that_x >= (3.0f+yu_a[yu])){
                            transform.position = new Vector3(336+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (1.0f+yu_a[yu]) && that_x < (3.0f+yu_a[yu])){
                            transform.position = new Vector3(168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-1.0f+yu_a[yu]) && that_x < (1.0f+yu_a[yu])){
                            transform.position = new Vector3(0+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-3.0f+yu_a[yu]) && that_x < (-1.0f+yu_a[yu])){
                            transform.position = new Vector3(-168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x < (-3.0f+yu_a[yu])){
                            transform.position = new Vector3(-336+yu_a[yu]*84,this_y,transform.position.z);
                        }
                    }
                }
                yield return new WaitForFixedUpdate();
            }
            // A release before any axis was chosen only makes the body kinematic again where it
            // stands.
            if(i == -1){
                rigidbody.isKinematic = true;
                yield break;
            }
            // The same snap runs once more after release, so a drag that chose an axis always ends
            // on a grid point whether or not it touched anything.
            if(i != 2){
                        float that_y = (transform.position.y);
                        that_y = that_y/145.5f;
                        // up upper
                        if(that_y >= (2.5)){
                            transform.position = new Vector3(a[i]*3*84+c[i],145.5f*3,transform.position.z);
                        // up second
                        }else if(that_y >= (1.5) && that_y < (2.5)){
                            transform.position = new Vector3(a[i]*2*84+c[i],145.5f*2,transform.position.z);
                        // up first
                        }else if(that_y >= (0.5) && that_y < (1.5)){
                            transform.position = new Vector3(a[i]*84+c[i],145.5f,transform.position.z);
                        // middle
                        }else if(that_y >= (-0.5) && that_y < (0.5)){
                            transform.position = new Vector3(c[i],0.0f,transform.position.z);
                        // down first
                        }else if(that_y >= (-1.5) && that_y < (-0.5)){
                            transform.position = new Vector3(a[i]*-84+c[i],-145.5f,transform.position.z);
                        // down second
                        }else if(that_y < (-1.5)){
                            transform.position = new Vector3(a[i]*-2*84+c[i],-145.5f*2,transform.position.z);
                        }
                    }else{
                        rigidbody.isKinematic = true;
                        float that_x = (transform.position.x);
                        that_x = that_x/84.0f;
                        int yu = (((int)(Mathf.Abs(this_y)/145.5f))%2);
                        int[] yu_a = new int[] {1,0};
                        if(that_x >= (3.0f+yu_a[yu])){
                            transform.position = new Vector3(336+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (1.0f+yu_a[yu]) && that_x < (3.0f+yu_a[yu])){
                            transform.position = new Vector3(168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-1.0f+yu_a[yu]) && that_x < (1.0f+yu_a[yu])){
                            transform.position = new Vector3(0+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-3.0f+yu_a[yu]) && that_x < (-1.0f+yu_a[yu])){
                            transform.position = new Vector3(-168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x < (-3.0f+yu_a[yu])){
                            transform.position = new Vector3(-336+yu_a[yu]*84,this_y,transform.position.z);
                        }
                    }
            // The body is left kinematic so physics does not move it until the next drag or until
            // Update releases it; MoveSE.move is reached only after a drag that chose an axis.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

/*
 * Lets the player drag a game piece along one of two axes and snaps it to a grid point of that
 * axis on contact or release. The axes are the diagonal on which x falls 84 units for every 145.5
 * units y rises, and the horizontal row it starts on. OnMouseDown is a coroutine that fixes the
 * axis from the first drag slope beyond AllData.hand, then advances once per physics step while
 * the button is held, reading the touch flag that the collision callbacks maintain. When Game.load
 * is set and Game.exitnum differs from Game.lnum[Game.oldlevelnum], Update makes the piece a
 * falling, turning trigger and dragging is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Move_4_6 : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Written by the collision callbacks; while true the drag loop snaps the piece to the grid
    /// instead of moving it with the cursor.
    /// </summary>
    private bool touch;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Frozen so the drag and contacts cannot rotate the piece; Update unfreezes it when the
        // level is over.
        rigidbody.freezeRotation = true;
    }

    void Update()
    {
        // Holds on every frame after the level ends, so the Slerp moves the rotation a fraction
        // AllData.rspeed of the way still left toward 180 degrees each frame, while gravity
        // AllData.gnum acts and the trigger collider lets the piece pass other bodies.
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
    /// touch reflects only the most recent enter or exit event, not how many contacts exist.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other){
        touch = true;
    }
    void OnCollisionExit2D(Collision2D other){
        touch = false;
    }

    /// <summary>
    /// Returning IEnumerator makes Unity run this as a coroutine, so one press drives the whole
    /// drag until the left button is let go; it does nothing once Game.load is set.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if(!Game.load){
            rigidbody.isKinematic = false;
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // offset holds the grab point's distance from the pivot so the piece does not snap
            // onto the cursor; ScreenSpace.z keeps every conversion at the piece's depth.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c[1] is the x where the falling diagonal through the start meets y = 0, so row r
            // lies at x = a[1]*r*84 + c[1] = -r*84 + c[1]. Example: start (84, 145.5) gives c[1] =
            // 168, and row 1 maps back to x = 84.
            float[] c =new float[] {this_x-(this_y/145.5f*84),this_x+(this_y/145.5f*84),0.0f};
            int[] a =new int[] {1,-1,0};
            // i is the locked axis: -1 undecided, 1 the falling diagonal, 2 the start row; once
            // chosen it stays for the rest of this drag.
            int i = -1;
            float k = (0.0f);
            // Yielding for the next physics step lets MovePosition and the collision callbacks run
            // before touch is checked again.
            while(Input.GetMouseButton(0))
            {
                if(!touch){
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    if(CurPosition.x-transform.position.x != 0){
                        // No axis is chosen while the cursor stays within AllData.hand of the
                        // start on both axes; the body is kept kinematic meanwhile.
                        if(Mathf.Abs(CurPosition.y-this_y) > AllData.hand || Mathf.Abs(CurPosition.x-this_x) > AllData.hand){
                        // Slope from the start point: k from -0.5 to 1 picks the row, anything
                        // else the falling diagonal. Example: 20 right and 15 up gives 0.75, the
                        // row; 20 right and 15 down gives -0.75, the diagonal. A zero x difference
                        // with a nonzero y difference gives an infinite slope, so the diagonal.
                        k = (CurPosition.y-this_y)/(CurPosition.x-this_x);
                        if(k >= -0.5 &&k <= 1.0f && i == -1){
                            i = 2;
                        }else if((k < -0.5 ||k > 1.0f)){
                            if(i == -1){
                                i = 1;
                            }
                        }
                        }else{
                            rigidbody.isKinematic = true;
                        }
                    }else{
                        rigidbody.isKinematic = true;
                    }
                    if(i == 1){
                        // Keeps the piece on the falling diagonal at the cursor's height; x =
                        // -(y/145.5)*84 + c[1] equals this_x when y equals this_y.
                        rigidbody.MovePosition(new Vector3(-(CurPosition.y/145.5f)*84+c[i],CurPosition.y,transform.position.z));
                    }else if(i == 2){
                        // Moves along the start row with y held at this_y.
                        rigidbody.MovePosition(new Vector3(CurPosition.x,this_y,transform.position.z));
                    }
                }else if(i != -1){
                    if(i != 2){
                        float that_y = (transform.position.y);
                        // The branches round y/145.5 to the nearest row, clamped to -2..3, and a
                        // half-row boundary goes to the upper row. Example: start (0, 0) gives
                        // c[1] = 0; y = 200 gives 1.37, row 1, so the piece goes to (-84, 145.5).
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
                        float that_x = (transform.position.x);
                        that_x = that_x/84.0f;
                        // yu is the parity of the start row's index; even rows (yu 0) shift every
                        // slot by one 84-unit column.
                        int yu = (((int)(Mathf.Abs(this_y)/145.5f))%2);
                        int[] yu_a = new int[] {1,0};
                        // Six slots per row: odd rows 336, 168, 0, -168, -336, -504; even rows
                        // 420, 252, 84, -84, -252, -420. Tracing the bounds, an even row sends
                        // x/84 in [-4, -2) to -252 and below -4 to -420; an odd row sends [-5, -3)
                        // to -336 and below -5 to -504.
                        if(that_x >= (3.0f+yu_a[yu])){
                            transform.position = new Vector3(336+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (1.0f+yu_a[yu]) && that_x < (3.0f+yu_a[yu])){
                            transform.position = new Vector3(168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-1.0f+yu_a[yu]) && that_x < (1.0f+yu_a[yu])){
                            transform.position = new Vector3(0+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-3.0f+yu_a[yu]) && that_x < (-1.0f+yu_a[yu])){
                            transform.position = new Vector3(-168+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x >= (-5.0f+yu_a[yu]) && that_x < (-3.0f+yu_a[yu]+yu_a[yu])){
                            transform.position = new Vector3(-336+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x < (-5.0f+yu_a[yu]+yu_a[yu])){
                            transform.position = new Vector3(-504+yu_a[yu]*84,this_y,transform.position.z);
                        }
                    }
                }
                yield return new WaitForFixedUpdate();
            }
            // If the button is released before an axis is chosen, the body is only made kinematic
            // again.
            if(i == -1){
                rigidbody.isKinematic = true;
                yield break;
            }
            // The snap is repeated after release so a drag with a chosen axis always finishes on a
            // grid point, touched or not.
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
                        }else if(that_x >= (-5.0f+yu_a[yu]) && that_x < (-3.0f+yu_a[yu]+yu_a[yu])){
                            transform.position = new Vector3(-336+yu_a[yu]*84,this_y,transform.position.z);
                        }else if(that_x < (-5.0f+yu_a[yu]+yu_a[yu])){
                            transform.position = new Vector3(-504+yu_a[yu]*84,this_y,transform.position.z);
                        }
                    }
            // Kinematic from here on, so physics leaves the piece alone until the next drag or
            // until Update takes over; MoveSE.move runs only when an axis was chosen.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

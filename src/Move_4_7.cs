/*
 * Handles dragging a game piece along one of two axes and snapping it to a grid point of that axis
 * on contact or release. The axes are the diagonal on which x rises 84 units per 145.5 units of y,
 * and the horizontal row the piece starts on. OnMouseDown is a coroutine that picks the axis from
 * the first drag slope past AllData.hand and then steps once per physics frame while the button
 * stays down, using the touch flag set by the collision callbacks. When Game.load is set and
 * Game.exitnum differs from Game.lnum[Game.oldlevelnum], Update lets the piece fall and rotate as
 * a trigger and dragging is no longer accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Move_4_7 : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Kept by the collision callbacks; while true the drag loop snaps the piece to the grid
    /// instead of following the cursor.
    /// </summary>
    private bool touch;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Rotation is frozen so dragging and collisions cannot turn the piece; Update lifts this
        // when the level ends.
        rigidbody.freezeRotation = true;
    }

    void Update()
    {
        // True on every frame after the level ends, so the Slerp covers a fraction AllData.rspeed
        // of the remaining turn toward 180 degrees each frame, while gravity AllData.gnum pulls
        // the piece and its trigger collider stops blocking other bodies.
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
    /// touch mirrors only the latest enter or exit event, not the number of current contacts.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other){
        touch = true;
    }
    void OnCollisionExit2D(Collision2D other){
        touch = false;
    }

    /// <summary>
    /// As an IEnumerator, OnMouseDown runs as a coroutine in Unity, so a single press drives the
    /// drag until the left button is released; it does nothing once Game.load is set.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if(!Game.load){
            rigidbody.isKinematic = false;
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // offset preserves where on the piece it was grabbed so it does not leap to the
            // cursor; ScreenSpace.z fixes the depth used for every later conversion.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c[0] is the x at which the rising diagonal through the start crosses y = 0, so row r
            // lies at x = r*84 + c[0]. Example: start (168, 145.5) gives c[0] = 84, and row 0 is
            // at x = 84.
            float[] c =new float[] {this_x-(this_y/145.5f*84),this_x+(this_y/145.5f*84),0.0f};
            int[] a =new int[] {1,-1,0};
            // i is the locked axis: -1 undecided, 0 the rising diagonal, 2 the start row; once set
            // it stays fixed for this drag.
            int i = -1;
            float k = (0.0f);
            // Waiting for each physics step means MovePosition and the collision callbacks have
            // taken effect before the next check of touch.
            while(Input.GetMouseButton(0))
            {
                if(!touch){
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    if(CurPosition.x-transform.position.x != 0){
                        // The axis is picked only once the cursor is more than AllData.hand from
                        // the start on some axis; before that the body stays kinematic.
                        if(Mathf.Abs(CurPosition.y-this_y) > AllData.hand || Mathf.Abs(CurPosition.x-this_x) > AllData.hand){
                        // Slope from the start point: k from -1 to 0.5 picks the row, steeper
                        // slopes the diagonal. Example: 30 right and 10 down gives -0.33, the row;
                        // 10 right and 20 up gives 2, the diagonal. A zero x difference with a
                        // nonzero y difference gives an infinite slope, hence the diagonal.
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
                        // Sets the piece on the rising diagonal at the cursor's height; at y =
                        // this_y the formula returns this_x.
                        rigidbody.MovePosition(new Vector3((CurPosition.y/145.5f)*84+c[i],CurPosition.y,transform.position.z));
                    }else if(i == 2){
                        // Moves only along the start row, y fixed at this_y.
                        rigidbody.MovePosition(new Vector3(CurPosition.x,this_y,transform.position.z));
                    }
                }else if(i != -1){
                    if(i != 2){
                        float that_y = (transform.position.y);
                        // The branches round y/145.5 to the nearest row in -3..3, with rows beyond
                        // clamped and a half-row boundary going upward. Example: y = -400 gives
                        // -2.75, row -3, so the piece goes to (-252 + c[0], -436.5).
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
                        }else if(that_y >= (-2.5) && that_y < (-1.5)){
                            transform.position = new Vector3(a[i]*-2*84+c[i],-145.5f*2,transform.position.z);
                        // down third
                        }else if(that_y < (-2.5)){
                            transform.position = new Vector3(a[i]*-3*84+c[i],-145.5f*3,transform.position.z);
                        }
                    }else{
                        rigidbody.isKinematic = true;
                        float that_x = (transform.position.x);
                        that_x = that_x/84.0f;
                        // yu is the parity of the start row's index; even rows (yu 0) get a
                        // one-column offset of 84, odd rows none.
                        int yu = (((int)(Mathf.Abs(this_y)/145.5f))%2);
                        int[] yu_a = new int[] {1,0};
                        // x/84 is rounded to the nearest of five slots 168 apart: even rows
                        // -252..420, odd rows -336..336. Example: x = -200 on row 1 gives -2.38,
                        // in [-3, -1), so x becomes -168.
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
            // Letting go before an axis is chosen just makes the body kinematic again in place.
            if(i == -1){
                rigidbody.isKinematic = true;
                yield break;
            }
            // The snap runs again after release so any drag with a chosen axis ends on a grid
            // point, whether or not it touched anything.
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
                        }else if(that_y >= (-2.5) && that_y < (-1.5)){
                            transform.position = new Vector3(a[i]*-2*84+c[i],-145.5f*2,transform.position.z);
                        // down third
                        }else if(that_y < (-2.5)){
                            transform.position = new Vector3(a[i]*-3*84+c[i],-145.5f*3,transform.position.z);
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
            // Left kinematic so physics does not shift the piece until the next drag or Update's
            // release; MoveSE.move is called only after a drag that chose an axis.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

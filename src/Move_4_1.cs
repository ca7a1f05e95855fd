/*
 * Lets the player drag a body along one of three lattice directions, snaps it onto grid points,
 * and makes it tumble away once the level is over. OnMouseDown runs as a coroutine while the left
 * button is held. The first drag past a dead zone fixes a direction: horizontal, up-right or
 * down-right. The body then follows the cursor along that line, and it is snapped to the nearest
 * grid point whenever it touches something and again on release. The collision callbacks share the
 * touch flag with the coroutine, Start must fetch the components first, and Update takes over once
 * Game.load is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Move_4_1 : MonoBehaviour
{

    /// <summary>
    /// Fetched once in Start and used everywhere without a null check, so the object needs a
    /// Rigidbody2D.
    /// </summary>
    private Rigidbody2D rigidbody;
    /// <summary>
    /// Only used in Update, where it becomes a trigger so the falling body passes through other
    /// colliders.
    /// </summary>
    private PolygonCollider2D p2d;
    /// <summary>
    /// Set by any collision and cleared by any exit, so with several contacts a single exit clears
    /// it.
    /// </summary>
    private bool touch;

    // Use this for initialization
    void Start ()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Rotation stays frozen while dragging, so snapping only ever changes position; Update
        // releases it for the end-of-level tumble.
        rigidbody.freezeRotation = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //ゴールに到着したら落下、回転
        if (Game.load && Game.exitnum != Game.lnum[Game.oldlevelnum])
        {
            // Runs every frame while the level is loaded and Game.exitnum differs from the
            // Game.lnum entry for Game.oldlevelnum, turning the body into a free object that falls
            // under AllData.gnum.
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            // As a trigger the collider no longer blocks anything, so the body falls through the
            // puzzle instead of resting on it.
            p2d.isTrigger = true;

            // The constant fraction AllData.rspeed is reapplied each frame, so the angle closes in
            // on 180 degrees geometrically. With 0.1, about a tenth of the remaining turn is
            // covered per frame.
            transform.rotation = Quaternion.Slerp
                (transform.rotation, Quaternion.Euler(0f, 0f, 180f), AllData.rspeed);
        }
    }

    /// <summary>
    /// Any collision, whatever the other object is, makes the drag coroutine snap the body instead
    /// of letting it follow the cursor.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        touch = true;
    }

    void OnCollisionExit2D(Collision2D other)
    {
        touch = false;
    }

    void FixedUpdate()
    {

    }

    //マウスでタッチしている間、ドラッグする
    private IEnumerator OnMouseDown()
    {
        // Unity runs an IEnumerator OnMouseDown as a coroutine, so this one keeps running across
        // physics steps until the button is released. Nothing happens once Game.load is set.
        if (!Game.load)
        {
            //物体が常にサイズを保っておくために溶接するコード
            rigidbody.isKinematic = false;

            // The body's screen depth is kept so cursor positions map back onto its plane. The
            // offset keeps the grab point under the cursor, so the body does not jump to centre on
            // it.
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint
                (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));

            // The grab point stays fixed for the whole drag. Every direction test and every
            // movement line is measured from it, not from the moving body.
            float this_x = transform.position.x;
            float this_y = transform.position.y;

            // Constants for the two diagonals through the grab point, on a lattice of 84 across
            // per 145.5 up: up-right is x = y*84/145.5 + c[0] and down-right is x = -y*84/145.5 +
            // c[1]. Grabbing at (84, 145.5) gives c[0] = 0 and c[1] = 168.
            float[] c = {(this_x - (this_y / 145.5f * 84)), (this_x + (this_y / 145.5f * 84)), 0};
            // Sign of the x-step per row for each direction index, matching the diagonal slopes;
            // the horizontal index 2 never reads it.
            int[] a = {1, -1, 0};
            // Direction index: -1 until chosen, then 0 up-right, 1 down-right or 2 horizontal.
            // Every assignment requires i == -1, so the choice holds for the rest of the drag.
            int i = -1; //i=0,1,2
            float k = 0;

            while (Input.GetMouseButton(0))
            {
                // Leaving the loop here still runs the release snap below.
                if (Game.load) { break; }
                //設置したら移動もしてあげる
                if (!touch)
                {
                    rigidbody.isKinematic = false;
                    //まずはマウスのあれやこれやを処理
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
                    // When the cursor's x exactly equals the body's current x, no direction test
                    // is made and the body is held kinematic for this step.
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // Dead zone: a direction is only considered once the cursor is more than
                        // AllData.hand from the grab point on either axis.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {   //カーソルと現在地との差がある程度以上だったら
                            // Slope from the grab point to the cursor; ±0.5 splits it into
                            // horizontal and the two diagonals. A cursor 100 to the right and 170
                            // up gives 1.7, so up-right.
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
                            // For any Game.levelnum other than 1, all three directions are open.
                            // For 1, a diagonal drag only holds the body kinematic and leaves i at
                            // -1, so a later flatter drag can still choose horizontal.
                            if (Game.levelnum != 1)
                            { //移動できる物体が一つならほとんど溶接判定（仕様上3つ以上も0)
                                if (((0.5 >= k ) && (k >= -0.5)) && i == -1)
                                {//横
                                    i = 2;
                                }
                                else if ((0.5 < k) && i == -1)
                                {//右上
                                    i = 0;
                                }
                                else if ((k < -0.5) && i == -1)
                                {//右下
                                    i = 1;
                                }
                            }
                            else
                            { //4-1の物体のように行ける方向1つのやつはクリックの仕方で溶接を決定する
                                if (((0.5 >= k ) && (k >= -0.5)) && i == -1)
                                {//横
                                    i = 2;
                                }
                                else if ((0.5 < k) && i == -1)
                                {//右上
                                    rigidbody.isKinematic = true;
                                }
                                else if ((k < -0.5) && i == -1)
                                {//右下
                                    rigidbody.isKinematic = true;
                                }
                            }

                        }
                        else
                        {
                            rigidbody.isKinematic = true;
                        }
                    }
                    else
                    {
                        rigidbody.isKinematic = true;
                    }
                    

                    //次に動き
                    if (i == 0)
                    {//右上
                        // y follows the cursor and x is derived from the up-right line, so the
                        // body stays on its diagonal whatever the cursor's x is.
                        rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z));
                    }
                    else if (i == 1)
                    {//右下
                        rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z));
                    }
                    else if (i == 2)
                    {
                        // Horizontal moves keep the grab height and take the cursor's x.
                        rigidbody.MovePosition(new Vector3(CurPosition.x, this_y, transform.position.z));
                    }
                    
                    
                }
                else if (i != -1)
                { //touchがtrueのとき（設置した瞬間）すぐに動かして溶接
                    if (i != 2)
                    { //横でなかった場合
                        float that_y = transform.position.y;
                        // The height is rounded to the nearest row (145.5 apart), clamped to
                        // -2..2, and x is recomputed on the line. With i = 0, c[0] = 0 and y =
                        // 300, this gives 2.06 and the body lands at (168, 291).
                        that_y /= 145.5f;

                        if (that_y >= 1.5f)
                        {
                            transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291f, transform.position.z);
                        }
                        else if (that_y >= 0.5f && that_y < 1.5f)
                        {
                            transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z);
                        }
                        else if (that_y >= -0.5f && that_y < 0.5f)
                        {
                            transform.position = new Vector3(c[i], 0f, transform.position.z);
                        }
                        else if (that_y >= -1.5f && that_y < -0.5f)
                        {
                            transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z);
                        }
                        else if (that_y < -1.5f)
                        {
                            transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z);
                        }
                    }
                    else
                    { //横だった場合
                        float that_x = transform.position.x;
                        that_x /= 84f;
                        // Truncated row parity of the grab height. An even row (yu 0) adds 84, so
                        // columns sit 168 apart on odd multiples of 84; odd rows use even
                        // multiples. For this_y = 0 and x = 200 the value is 2.38, which lies in
                        // [2, 4) and snaps to 252.
                        int yu = (int)(Mathf.Abs(this_y ) / 145.5f) % 2;
                        int[] yu_a = { 1, 0 };

                        // Anything beyond the outer bands is clamped to the outermost column on
                        // that side.
                        if (that_x >= 3f + yu_a[yu] )
                        {
                            transform.position = new Vector3(336 + yu_a[yu] * 84, this_y,transform.position.z);
                        }
                        else if (that_x >= 1f + yu_a[yu] && that_x < 3f + yu_a[yu])
                        {
                            transform.position = new Vector3(168 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= -1f + yu_a[yu] && that_x < 1f + yu_a[yu])
                        {
                            transform.position = new Vector3(0 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= -3f + yu_a[yu] && that_x < -1f + yu_a[yu])
                        {
                            transform.position = new Vector3(-168 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x < -3f + yu_a[yu])
                        {
                            transform.position = new Vector3(-336 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                    }
                }
                // One loop pass per physics step, so MovePosition and snapping stay in step with
                // physics.
                yield return new WaitForFixedUpdate();
            }

            //クリックを話したら最終調整
            //横でなかった場合
            if (i == 0 || i == 1)
            {
                // Same snap as on contact, so a body with a chosen diagonal always ends on a grid
                // point; with i still -1 it stays put.
                float that_y = transform.position.y;
                that_y /= 145.5f;

                if (that_y >= 1.5f)
                {
                    transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291f, transform.position.z);
                }
                else if (that_y >= 0.5f && that_y < 1.5f)
                {
                    transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z);
                }
                else if (that_y >= -0.5f && that_y < 0.5f)
                {
                    transform.position = new Vector3(c[i], 0f, transform.position.z);
                }
                else if (that_y >= -1.5f && that_y < -0.5f)
                {
                    transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z);
                }
                else if (that_y < -1.5f)
                {
                    transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z);
                }
            }
            else if (i == 2)
            { //横だった場合
                // Same horizontal snap as on contact, using the grab row's parity.
                float that_x = transform.position.x;
                that_x /= 84f;
                int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                int[] yu_a = { 1, 0 };

                if (that_x >= 3f + yu_a[yu])
                {
                    transform.position = new Vector3(336 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= 1f + yu_a[yu] && that_x < 3f + yu_a[yu])
                {
                    transform.position = new Vector3(168 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= -1f + yu_a[yu] && that_x < 1f + yu_a[yu])
                {
                    transform.position = new Vector3(0 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= -3f + yu_a[yu] && that_x < -1f + yu_a[yu])
                {
                    transform.position = new Vector3(-168 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x < -3f + yu_a[yu])
                {
                    transform.position = new Vector3(-336 + yu_a[yu] * 84, this_y, transform.position.z);
                }
            }
            // Left kinematic so gravity and collisions no longer move it. This and MoveSE.move()
            // run after every drag, even one that never chose a direction.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

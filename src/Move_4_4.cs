/*
 * Lets the player drag a body either horizontally or along the down-right diagonal through its
 * grab point, snaps it to lattice points, and lets it tumble away when the level ends. The
 * OnMouseDown coroutine runs while the left button is held. It fixes the direction from the first
 * drag past a dead zone, moves the body along that line, and snaps it on contact and again on
 * release. Its row snap runs from -2 to +3 and its column snap reaches -504 on the left. Start
 * must fetch the components first, and the collision callbacks feed the shared touch flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Move_4_4: MonoBehaviour
{

    /// <summary>
    /// Fetched once in Start and used everywhere without a null check.
    /// </summary>
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Set by any collision and cleared by any exit, so one exit clears it even if other contacts
    /// remain.
    /// </summary>
    private bool touch;

    // Use this for initialization
    void Start ()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Frozen while dragging so snapping only moves the body; Update unfreezes it at level end.
        rigidbody.freezeRotation = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //ゴールに到着したら落下、回転
        if (Game.load && Game.exitnum != Game.lnum[Game.oldlevelnum])
        {
            // Every frame while the level is loaded and Game.exitnum differs from Game.lnum for
            // the previous level, the body becomes dynamic and falls under AllData.gnum.
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            // As a trigger it no longer blocks anything, so it drops through the puzzle.
            p2d.isTrigger = true;

            // A constant fraction AllData.rspeed per frame, so the angle approaches 180 degrees
            // geometrically.
            transform.rotation = Quaternion.Slerp
                (transform.rotation, Quaternion.Euler(0f, 0f, 180f), AllData.rspeed);
        }
    }

    /// <summary>
    /// Any contact makes the drag coroutine snap instead of following the cursor.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        touch = true;
    }

    void OnCollisionExit2D(Collision2D other)
    {
        touch = false;
    }

    //マウスでタッチしている間、ドラッグする
    private IEnumerator OnMouseDown()
    {
        // Unity runs this as a coroutine, one loop pass per physics step while the left button is
        // held; nothing happens once Game.load is set.
        if (!Game.load)
        {
            //物体が常にサイズを保っておくために溶接するコード
            rigidbody.isKinematic = false;

            // Depth and offset keep the grabbed spot under the cursor on the body's plane.
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint
                (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));

            float this_x = transform.position.x;
            float this_y = transform.position.y;

            // Diagonal constants through the grab point on an 84-across, 145.5-up lattice; only
            // c[1], the down-right line x = -y*84/145.5 + c[1], is used here. A grab at (84,
            // 145.5) gives c[1] = 168.
            float[] c = {(this_x - (this_y / 145.5f * 84)), (this_x + (this_y / 145.5f * 84)), 0};
            int[] a = {1, -1, 0};
            // -1 until chosen, then 1 (down-right) or 2 (horizontal) for the rest of the drag; 0
            // is never assigned in this class.
            int i = -1; //i=0,1,2
            float k = 0;

            while (Input.GetMouseButton(0))
            {
                //設置したら移動もしてあげる
                if (!touch)
                {
                    rigidbody.isKinematic = false;
                    //まずはマウスのあれやこれやを処理
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // Dead zone of AllData.hand on both axes around the grab point.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {   //カーソルと現在地との差がある程度以上だったら
                            // The horizontal band is asymmetric, -0.5 to 1. Anything outside it,
                            // including steep upward drags, picks down-right. k = 0.8 gives
                            // horizontal and k = 2 gives down-right.
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);

                            if (((1 >= k ) && (k >= -0.5)) && i == -1)
                            {//横
                                i = 2;
                            }
                            else if ((k < -0.5 || 1 < k) && i == -1)
                            {//右下
                                i = 1;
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
                    if (i == 1)
                    {//右下
                        // y follows the cursor and x is taken from the down-right line.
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
                        // The height is rounded to the nearest row, clamped to -2..3, and x is
                        // recomputed on the line. With c[1] = 168 and y = 450 the value is 3.09,
                        // so the body lands at (-84, 436.5).
                        that_y /= 145.5f;

                        if (that_y >= 2.5f)
                        {
                            transform.position = new Vector3(a[i] * 3 * 84 + c[i], 436.5f, transform.position.z);
                        }
                        else if (that_y >= 1.5f && that_y < 2.5f)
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
                        // Truncated row parity of the grab height: an even row adds 84 to every
                        // column and an odd row adds nothing, with columns 168 apart.
                        int yu = (int)(Mathf.Abs(this_y ) / 145.5f) % 2;
                        int[] yu_a = { 1, 0 };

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
                        else if (that_x >= -5f + yu_a[yu] && that_x < -3f + yu_a[yu])
                        {
                            transform.position = new Vector3(-336 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x < -5f + yu_a[yu])
                        {
                            transform.position = new Vector3(-504 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                    }
                     
                }
                // Waits for the next physics step.
                yield return new WaitForFixedUpdate();
            }

            //クリックを話したら最終調整
            //横でなかった場合
            if (i == 0 || i == 1)
            {
                // Release snap for diagonal drags, using the same rows as on contact; since only 1
                // is assigned here, this runs for down-right drags.
                float that_y = transform.position.y;
                that_y /= 145.5f;

                if (that_y >= 2.5f)
                {
                    transform.position = new Vector3(a[i] * 3 * 84 + c[i], 436.5f, transform.position.z);
                }
                else if (that_y >= 1.5f && that_y < 2.5f)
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
                // Release snap for horizontal drags, using the grab row's parity.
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
                else if (that_x >= -5f + yu_a[yu] && that_x < -3f + yu_a[yu])
                {
                    transform.position = new Vector3(-336 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x < -5f + yu_a[yu])
                {
                    transform.position = new Vector3(-504 + yu_a[yu] * 84, this_y, transform.position.z);
                }
            }
            // Made kinematic after every drag, then MoveSE.move() is called, even if no direction
            // was chosen.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

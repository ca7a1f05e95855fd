/*
 * Drags a body along either diagonal through its grab point, snaps it to lattice rows, and lets it
 * fall and turn once the level ends. The OnMouseDown coroutine runs while the left button is held.
 * The first drag past a dead zone fixes the diagonal, the body follows the cursor along it, and it
 * is snapped to the nearest row on contact and again on release. Start must fetch the components
 * before anything else, and the collision callbacks feed the shared touch flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Move_4_3 : MonoBehaviour
{

    /// <summary>
    /// Fetched in Start; every later method relies on it being present.
    /// </summary>
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Any collision sets it and any exit clears it, even if other contacts remain.
    /// </summary>
    private bool touch;

    // Use this for initialization
    void Start ()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Rotation is locked for dragging and unlocked by Update at level end.
        rigidbody.freezeRotation = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //ゴールに到着したら落下、回転
        if (Game.load && Game.exitnum != Game.lnum[Game.oldlevelnum])
        {
            // While the level is loaded and Game.exitnum differs from Game.lnum for the previous
            // level, the body becomes dynamic, falls with AllData.gnum and turns into a trigger
            // that passes through others.
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            p2d.isTrigger = true;

            // Reapplied every frame with the same fraction, so the remaining angle shrinks
            // geometrically toward 180 degrees.
            transform.rotation = Quaternion.Slerp
                (transform.rotation, Quaternion.Euler(0f, 0f, 180f), AllData.rspeed);
        }
    }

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
        // A coroutine that loops once per physics step while the left button is held; ignored once
        // Game.load is set.
        if (!Game.load)
        {
            //物体が常にサイズを保っておくために溶接するコード
            rigidbody.isKinematic = false;

            // The depth and offset keep the grabbed spot under the cursor on the body's own plane.
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint
                (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));

            float this_x = transform.position.x;
            float this_y = transform.position.y;

            // Lines x = y*84/145.5 + c[0] (up-right) and x = -y*84/145.5 + c[1] (down-right) both
            // pass through the grab point; a grab at (84, 145.5) gives 0 and 168.
            float[] c = {(this_x - (this_y / 145.5f * 84)), (this_x + (this_y / 145.5f * 84)), 0};
            int[] a = {1, -1, 0};
            // Stays -1 until a drag passes the dead zone, then holds 0 or 1 until release.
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
                        // Within AllData.hand of the grab point on both axes, no direction is
                        // picked and the body is held kinematic.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {   //カーソルと現在地との差がある程度以上だったら
                            // Non-negative slope picks up-right and negative picks down-right; a
                            // level drag counts as up-right.
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);

                            if (k >= 0 && i == -1)
                            {//右上
                                i = 0;
                            }
                            else if (k < 0 && i == -1)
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
                    if (i == 0)
                    {//右上
                        // The cursor's height drives y, and x is computed from the chosen
                        // diagonal.
                        rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z));
                    }
                    else if (i == 1)
                    {//右下
                        rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z));
                    }
                    
                    
                }
                else if (i != -1)
                { //touchがtrueのとき（設置した瞬間）すぐに動かして溶接
                    // On contact the height is rounded to the nearest row, clamped to -2..2. With
                    // i = 0, c[0] = 0 and y = 300 the body goes to (168, 291).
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
                // One pass per physics step.
                yield return new WaitForFixedUpdate();
            }

            //クリックを話したら最終調整
            //横でなかった場合
            if (i == 0 || i == 1)
            {
                // The same snap runs on release; a body that never picked a direction is not
                // moved.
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
            // Ends kinematic and calls MoveSE.move() after every drag.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

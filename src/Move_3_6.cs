/*
 * Lets a tile be dragged along horizontal or diagonal grid lines and snaps it to grid points. A
 * right-button press over a tile tagged "magic" sends it back to a fixed home position. The
 * OnMouseDown coroutine handles dragging one physics step at a time, using the touch flag from the
 * collision callbacks. OnMouseOver captures the current rotation and raises returning, and
 * FixedUpdate then moves the tile home and clears the flag on arrival. While Game.load is true and
 * Game.exitnum differs from Game.lnum[Game.oldlevelnum], Update turns the tile into a falling body
 * rotating toward 180 degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3_6 : MonoBehaviour
{
    private Vector3 v = Vector3.zero;
    /// <summary>
    /// 1 while a return to home is in progress and 0 otherwise. OnMouseOver only starts a new
    /// return when this is 0.
    /// </summary>
    private int returning;
    /// <summary>
    /// The rotation captured when the return started. FixedUpdate uses it to choose between turning
    /// instantly and turning gradually.
    /// </summary>
    private Quaternion thisR;
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Collision enter sets this and collision exit clears it. The drag coroutine reads it on every
    /// step.
    /// </summary>
    private bool touch = false;

    // Start is called before the first frame update
    void Start()
    {
        returning = 0;
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        rigidbody.freezeRotation = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame while this holds, the tile gets gravity AllData.gnum and a trigger collider,
        // and its rotation slerps by AllData.rspeed toward 180 degrees.
        if (Game.load == true && Game.exitnum != Game.lnum[Game.oldlevelnum])
        {
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            p2d.isTrigger = true;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, 180f), AllData.rspeed);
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

    void FixedUpdate()
    {
        // This moves the tile home to (42, -72.25, 0), which also sets z to 0. If the captured
        // rotation is none of 0, 120 or 240 degrees, nothing moves and returning stays 1, so later
        // right presses are ignored.
        if (returning == 1) //物体归位
        {
            if (thisR == Quaternion.Euler(0f, 0f, 0f))
            {
                // From 0 degrees the tile turns to 120 at once and moves at 5 units per physics
                // step. Example: a tile 100 units away needs 20 steps.
                transform.rotation = Quaternion.Euler(0f, 0f, 120f);
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(42f, -72.25f, 0f), 5f);
                if (transform.position == new Vector3(42f, -72.25f, 0f))
                {
                    returning = 0;
                }
            }
            else if (thisR == Quaternion.Euler(0f, 0f, 120f))
            {
                // From 120 or 240 degrees the rotation closes 20% of the gap to 120 each step, and
                // the tile moves 7 units per step.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, 120f), 0.2f);
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(42f, -72.25f, 0f), 7f);
                // MoveTowards lands exactly on the target, so this equality ends the return.
                if (transform.position == new Vector3(42f, -72.25f, 0f))
                {
                    returning = 0;
                }
            }
            else if (thisR == Quaternion.Euler(0f, 0f, 240f))
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, 120f), 0.2f);
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(42f, -72.25f, 0f), 7f);
                if (transform.position == new Vector3(42f, -72.25f, 0f))
                {
                    returning = 0;
                }
            }
        }
    }

    void OnMouseOver()
    {
        // A return starts only when the tag is "magic", the right button is down and no return is
        // running. The rotation is recorded before the flag is raised so FixedUpdate reads the
        // matching value.
        if (tag == "magic" && Input.GetMouseButton(1) && returning == 0)
        {
            thisR = transform.rotation;
            returning = 1;
        }
    }

    /// <summary>
    /// Unity runs this IEnumerator as a coroutine on a press over the collider, and it does nothing
    /// while Game.load is true. The loop runs once per physics step until the left button is
    /// released.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if (Game.load == false)
        {
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // offset keeps the grab point's distance from the tile centre, and ScreenSpace.z puts
            // the pointer at the tile's depth.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // These are the x intercepts of the two diagonals through the start, with 84 units of
            // x per 145.5 of y. Example: a start at (42, -72.25) gives c[0] = 42 + 41.7 = 83.7 and
            // c[1] = 0.3.
            float[] c = new float[3] { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0 }; //一象限、二象限、y轴（左）
            int[] a = new int[3] { 1, -1, 0 };
            int i = -1;
            float k = 0f;//移动方向值
            while (Input.GetMouseButton(0))
            {
                // While the tile is free it follows the pointer through the dynamic body. On
                // contact it is snapped to the grid instead, so it is not pushed through walls.
                if (touch == false)
                {
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    //判断移动方向
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // The direction is locked only once the pointer is more than AllData.hand
                        // from the start. A slope k with magnitude up to 0.5 gives horizontal, and
                        // a steeper slope gives one of the diagonals by its sign. After that, the
                        // i == -1 checks hold the choice.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
                            if (k >= -0.5 && k <= 0.5 && i == -1) //左右
                            {
                                i = 2;
                            }
                            else if ((k > 0.5) && i == -1) //一象限
                            {
                                i = 0;
                            }
                            else if ((k < -0.5) && i == -1) //二象限
                            {
                                i = 1;
                            }
                        }
                        else // 禁止方块移动时旋转
                        {
                            rigidbody.isKinematic = true;
                        }
                    }
                    else
                    {
                        // When the pointer's x equals the tile's x, no slope is computed and the
                        // body is frozen for this step.
                        rigidbody.isKinematic = true;
                    }
                    //移动
                    if (i == 0)
                    {
                        // x is derived from the pointer's y so the tile stays on the rising
                        // diagonal. Example with c[0] = 0: y = -145.5 gives x = -84.
                        rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); //沿一象限对角线
                    }
                    else if (i == 1)
                    {
                        rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); //沿二象限对角线
                    }
                    else if (i == 2)
                    {
                        rigidbody.MovePosition(new Vector3(CurPosition.x, this_y, transform.position.z)); //沿左右移动
                    }
                }
                else if (i != -1) //禁止穿墙
                {
                    if (i != 2)
                    {
                        // Diagonal snap: y rounds to the nearest row between 2 and -3, and x
                        // becomes a[i] * row * 84 + c[i] on the locked diagonal.
                        float that_y = transform.position.y;
                        that_y = that_y / 145.5f;
                        if (that_y >= 1.5f)
                        {
                            transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291, transform.position.z);
                        }
                        else if (that_y >= 0.5f && that_y < 1.5f)
                        {
                            transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z);
                        }
                        else if (that_y >= -0.5f && that_y < 0.5f)
                        {
                            transform.position = new Vector3(c[i], 0, transform.position.z);
                        }
                        else if (that_y >= -1.5f && that_y < -0.5f)
                        {
                            transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z);
                        }
                        else if (that_y >= -2.5f && that_y < -1.5f)
                        {
                            transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291, transform.position.z);
                        }
                        else if (that_y < -2.5f)
                        {
                            transform.position = new Vector3(a[i] * -3 * 84 + c[i], -436.5f, transform.position.z);
                        }
                    }
                    else
                    {
                        float that_x = transform.position.x;
                        that_x = that_x / 84f;
                        // Row parity picks the column offset, with 84 for even starting rows and 0
                        // for odd ones. This version adds a band below the others: x / 84 under -5
                        // + offset goes to -588 + offset * 84. Example on row 0: x = -480 gives
                        // that_x of about -5.71, which is below -4, so x becomes -504.
                        int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                        int[] yu_a = new int[2] { 1, 0 }; //设置偶数轴移动一个单位
                        if (that_x >= (3 + yu_a[yu]))
                        {
                            transform.position = new Vector3(3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= (1 + yu_a[yu]) && that_x < (3 + yu_a[yu]))
                        {
                            transform.position = new Vector3(2 * 1 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= (-1 + yu_a[yu]) && that_x < (1 + yu_a[yu]))
                        {
                            transform.position = new Vector3(0 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= (-3 + yu_a[yu]) && that_x < (-1 + yu_a[yu]))
                        {
                            transform.position = new Vector3(-2 * 1 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x >= (-5 + yu_a[yu]) && that_x < (-3 + yu_a[yu]))
                        {
                            transform.position = new Vector3(-3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                        else if (that_x < (-5 + yu_a[yu]))
                        {
                            transform.position = new Vector3(-3 * 2 * 84 - 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                    }
                }
                // Waiting for the physics step lets collision callbacks update touch between
                // moves.
                yield return new WaitForFixedUpdate();
            }
            // Without a locked direction the tile freezes where it is, with no snap and no sound.
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            //方格停止后处于的位置（固定在哪一条线）
            if (i != 2)
            {
                // The release snap applies the same rules as the contact snap, so the tile comes
                // to rest on a grid point of its locked line.
                float that_y = transform.position.y;
                that_y = that_y / 145.5f;
                if (that_y >= 1.5f)
                {
                    transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291, transform.position.z);
                }
                else if (that_y >= 0.5f && that_y < 1.5f)
                {
                    transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z);
                }
                else if (that_y >= -0.5f && that_y < 0.5f)
                {
                    transform.position = new Vector3(c[i], 0, transform.position.z);
                }
                else if (that_y >= -1.5f && that_y < -0.5f)
                {
                    transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z);
                }
                else if (that_y >= -2.5f && that_y < -1.5f)
                {
                    transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291, transform.position.z);
                }
                else if (that_y < -2.5f)
                {
                    transform.position = new Vector3(a[i] * -3 * 84 + c[i], -436.5f, transform.position.z);
                }
            }
            else
            {
                // Example on an odd starting row: x = -300 gives that_x of about -3.57, which lies
                // in [-5, -3), so x becomes -504.
                float that_x = transform.position.x;
                that_x = that_x / 84f;
                int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                int[] yu_a = new int[2] { 1, 0 };
                if (that_x >= (3 + yu_a[yu]))
                {
                    transform.position = new Vector3(3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= (1 + yu_a[yu]) && that_x < (3 + yu_a[yu]))
                {
                    transform.position = new Vector3(2 * 1 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= (-1 + yu_a[yu]) && that_x < (1 + yu_a[yu]))
                {
                    transform.position = new Vector3(0 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= (-3 + yu_a[yu]) && that_x < (-1 + yu_a[yu]))
                {
                    transform.position = new Vector3(-2 * 1 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x >= (-5 + yu_a[yu]) && that_x < (-3 + yu_a[yu]))
                {
                    transform.position = new Vector3(-3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
                else if (that_x < (-5 + yu_a[yu]))
                {
                    transform.position = new Vector3(-3 * 2 * 84 - 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
            }
            // The tile stays kinematic until the next drag or return. MoveSE.move() runs for each
            // drag that locked a direction.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

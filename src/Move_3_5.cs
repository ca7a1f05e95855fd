/*
 * Lets a tile be dragged along a horizontal line or along one of two diagonals of a grid whose
 * rows are 145.5 units apart and columns 84 apart, and snaps it to a grid point. The OnMouseDown
 * coroutine does the dragging, taking one step per physics update, and the collision callbacks
 * feed it the touch flag. When Game.load is true and Game.exitnum differs from
 * Game.lnum[Game.oldlevelnum], Update frees rotation, applies gravity and turns the tile toward
 * 180 degrees. Drags are ignored while Game.load is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3_5 : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// This reflects the latest collision event: enter sets it and exit clears it. The drag loop
    /// checks it on every step to choose between following the pointer and snapping.
    /// </summary>
    private bool touch = false;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Keeps the dynamic body from spinning when it collides during a drag; only the Update
        // branch unfreezes it.
        rigidbody.freezeRotation = true;
    }

    // Update is called once per frame
    void Update()
    {
        // This branch is re-applied every frame rather than once. Marking the collider as a
        // trigger stops contacts from holding the tile up while gravity (AllData.gnum) pulls it.
        // Its rotation closes an AllData.rspeed fraction of the gap to 180 degrees per frame.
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
    }

    /// <summary>
    /// Unity treats an IEnumerator OnMouseDown as a coroutine, so this loop lives across frames for
    /// as long as the left button stays held.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if (Game.load == false)
        {
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // offset is the vector from the pointer's world point to the tile centre, so the tile
            // moves by the pointer's motion rather than jumping to it.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // These are the x intercepts of the diagonals x = y / 145.5 * 84 + c[0] and x = -y /
            // 145.5 * 84 + c[1] through the start. Example: a start at (168, -145.5) gives c[0] =
            // 252 and c[1] = 84.
            float[] c = new float[3] { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0}; //一象限、二象限、y轴（左）
            int[] a = new int[3] { 1, -1, 0 };
            int i = -1;
            float k = 0f;//移动方向值
            while (Input.GetMouseButton(0))
            {
                if (touch == false)
                {
                    // Making the body dynamic while it moves lets the physics engine report
                    // collisions into touch.
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    //判断移动方向
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // A direction is only chosen once the pointer is more than AllData.hand
                        // from the start on either axis. The direction is then fixed by the first
                        // slope k seen: up to 0.5 in magnitude is horizontal (2), above 0.5 is the
                        // rising diagonal (0), and below -0.5 is the falling diagonal (1).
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
                        // If the pointer's x equals the tile's current x, no slope is taken and
                        // the body is frozen for this step.
                        rigidbody.isKinematic = true;
                    }
                    //移动
                    if (i == 0)
                    {
                        rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); //沿一象限对角线
                    }
                    else if (i == 1)
                    {
                        // The falling diagonal mirrors the rising one. Example with c[1] = 84: a
                        // pointer y of -291 gives x = 168 + 84 = 252.
                        rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); //沿二象限对角线
                    }
                    else if (i == 2)
                    {
                        rigidbody.MovePosition(new Vector3(CurPosition.x, this_y, transform.position.z)); //沿左右移动
                    }
                }
                else if (i != -1) //禁止穿墙
                {
                    // On contact the tile is set directly onto the nearest grid point of its line
                    // rather than moved by physics, so it cannot be forced past a wall.
                    if (i != 2)
                    {
                        float that_y = transform.position.y;
                        that_y = that_y / 145.5f;
                        // Each band is one row wide and centred on a row. Example: c[0] = 252 and
                        // y = -200 give y / 145.5 of about -1.37, so the tile snaps to row -1 at x
                        // = -84 + 252 = 168 and y = -145.5.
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
                        // yu is 0 for even starting rows and 1 for odd ones. Even rows use an
                        // offset of 84, so their targets are 84, 252, 588, -84 and -420, while odd
                        // rows use 0, ±168 and ±504. Example: on row 1, x = -200 gives that_x of
                        // about -2.38, so x becomes -168.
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
                        else if (that_x < (-3 + yu_a[yu]))
                        {
                            transform.position = new Vector3(-3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                        }
                    }
                }
                // Resuming after the physics step keeps the loop in step with collision callbacks
                // and MovePosition.
                yield return new WaitForFixedUpdate();
            }
            // The pointer never passed the threshold, so the tile is frozen in place and the
            // coroutine ends without the move sound.
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            //方格停止后处于的位置（固定在哪一条线）
            if (i != 2)
            {
                // The final snap uses the same row and column rules as the contact snap, applied
                // to wherever the tile stopped.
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
                else if (that_x < (-3 + yu_a[yu]))
                {
                    transform.position = new Vector3(-3 * 2 * 84 + yu_a[yu] * 84, this_y, transform.position.z);
                }
            }
            // The tile stays kinematic between drags. The move sound plays after every drag, even
            // if the tile did not move.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

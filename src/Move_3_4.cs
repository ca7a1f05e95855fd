/*
 * Lets the player drag a tile along one of three grid lines (horizontal, a rising diagonal or a
 * falling diagonal) and snaps it to a grid point. While Game.load is true and Game.exitnum differs
 * from Game.lnum[Game.oldlevelnum], Update instead turns the tile into a falling, spinning body.
 * OnMouseDown runs as a coroutine with one loop pass per physics step, and it reads the touch flag
 * that the collision callbacks keep. Rows are 145.5 units apart in y and columns 84 units apart in
 * x. Outside a drag the body is left kinematic, so only the drag coroutine and the Update branch
 * move it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3_4 : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private PolygonCollider2D p2d;
    /// <summary>
    /// Any collision enter sets this and any exit clears it. While it is true, the drag loop snaps
    /// the tile to the grid instead of following the pointer.
    /// </summary>
    private bool touch = false;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        // Rotation stays frozen until the Update branch releases it, so contacts during a drag
        // cannot spin the tile.
        rigidbody.freezeRotation = true;
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame while the condition holds. Gravity comes from AllData.gnum, and
        // the trigger collider stops the tile from colliding with other bodies. Each frame the
        // rotation slerps a fraction AllData.rspeed of the way toward 180 degrees.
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
    /// Unity runs this as a coroutine on a press over the collider, and it does nothing while
    /// Game.load is true. The start position is captured once. The direction i is locked the first
    /// time the pointer gets more than AllData.hand from the start on either axis.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if (Game.load == false)
        {
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // offset keeps the grab point's distance from the tile centre so the tile does not
            // jump to the cursor. Reusing ScreenSpace.z maps the pointer at the tile's depth.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c holds the x intercepts of the two diagonals through the start point, with a slope
            // of 145.5 in y per 84 in x. Example: from (84, 145.5), c[0] = 84 - 84 = 0 and c[1] =
            // 84 + 84 = 168.
            float[] c = new float[3] { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0}; //一象限、二象限、y轴（左）
            // a holds the sign of each diagonal's x step per row. The horizontal branches read
            // neither a[2] nor c[2].
            int[] a = new int[3] { 1, -1, 0 };
            int i = -1;
            float k = 0f;//移动方向值
            while (Input.GetMouseButton(0))
            {
                // While the tile is free, the body is made dynamic and moved with MovePosition. On
                // contact, the else branch sets the position straight onto the grid so the tile is
                // not pushed through walls.
                if (touch == false)
                {
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

                    //判断移动方向
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // The direction comes from the slope k of the pointer relative to the
                        // start: a slope of magnitude 0.5 or less is horizontal, a steeper
                        // positive slope is the rising diagonal, and a steeper negative slope is
                        // the falling one. After i is set, the i == -1 checks keep it for the rest
                        // of the drag.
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
                            // Below the threshold the body stays kinematic, so small jitters
                            // neither move nor rotate it.
                            rigidbody.isKinematic = true;
                        }
                    }
                    else
                    {
                        rigidbody.isKinematic = true;
                    }
                    //移动
                    if (i == 0)
                    {
                        // The tile takes its y from the pointer and its x from the diagonal
                        // through the start. Example with c[0] = 0: a pointer y of 291 gives x =
                        // 291 / 145.5 * 84 = 168.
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
                    // Diagonal snap: y rounds to the nearest row, clamped between row 2 and row
                    // -3. The formula a[i] * row * 84 + c[i] puts x back on the same diagonal.
                    // Example: i = 1, c[1] = 168 and y = 130 give row 1, so the tile goes to (84,
                    // 145.5).
                    if (i != 2)
                    {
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
                        // yu is the parity of the starting row, and yu_a shifts even rows one
                        // column (84) to the right. The target is yu_a * 84 plus 0, ±168 or ±504,
                        // chosen by the two-column band that x / 84 falls in. Example: y = 0 and x
                        // = 250 give that_x of about 2.98, which lies in [2, 4), so x becomes 252.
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
                // Waiting for the physics step keeps MovePosition and the snaps in step with the
                // collision callbacks that update touch.
                yield return new WaitForFixedUpdate();
            }
            // No direction was locked, so the tile is frozen where it stands with no snap and no
            // sound.
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            //方格停止后处于的位置（固定在哪一条线）
            if (i != 2)
            {
                // The release snap uses the same rules as the in-drag snap, so the tile ends on a
                // grid point of its locked line. A horizontal drag keeps the start y.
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
            // The tile stays kinematic until the next drag. MoveSE.move() runs once for each drag
            // that locked a direction.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

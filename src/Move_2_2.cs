/*
 * Lets the player drag a piece either along the falling diagonal through its start or sideways
 * along its own row, then snaps it onto a grid of rows 145.5 apart and columns 84 apart. The first
 * drag beyond a dead zone of AllData.hand units picks the axis, and that axis stays fixed for the
 * drag. OnMouseDown runs as a coroutine, stepping once per physics tick while the left button is
 * held. The collision callbacks keep touch, which makes the loop snap instead of follow. Once
 * Game.load is set, Update turns the piece into a falling, rotating body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Move_2_2 : MonoBehaviour
{
    Rigidbody2D rigidbody;
    PolygonCollider2D p2d;
    /// <summary>
    /// True between a collision entering and any collision exiting.
    /// </summary>
    bool touch = false;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        p2d = GetComponent<PolygonCollider2D>();
        rigidbody.freezeRotation = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame while it holds: the body is dynamic, gravity scale is
        // AllData.gnum, the collider is a trigger, and the rotation covers AllData.rspeed of the
        // remaining angle to 180 degrees.
        if (Game.load == true && Game.exitnum != Game.lnum[Game.oldlevelnum])
        {
            rigidbody.freezeRotation = false;
            rigidbody.isKinematic = false;
            rigidbody.gravityScale = AllData.gnum;
            rigidbody.useAutoMass = true;
            p2d.isTrigger = true;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, 180), AllData.rspeed);
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        touch = true;
    }
    private void OnCollisionExit2D(Collision2D other)
    {
        touch = false;
    }
    IEnumerator OnMouseDown()
    {
        if (Game.load == false)
        {
            rigidbody.isKinematic = false;
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c[1] is the intercept of the falling diagonal x = -y/145.5*84 + c[1] through the
            // start; from (84, 145.5) it is 168.
            float[] c = { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0 };
            int[] a = { 1, -1, 0 };
            // Holds -1 until the cursor leaves the dead zone, then 1 for the diagonal or 2 for the
            // row for the rest of the drag.
            int i = -1;
            float k = 0;
            while (Input.GetMouseButton(0))
            {
                if (touch == false)
                {
                    rigidbody.isKinematic = false;
                    Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
                    Vector3 CurPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
                    if (CurPosition.x - transform.position.x != 0)
                    {
                        // Inside the dead zone around the start, the body is made kinematic and no
                        // axis is chosen.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
                            // Slopes from -0.5 to 1 count as sideways and pick the row, while
                            // steeper or more negative ones pick the diagonal. A cursor 100 right
                            // and 30 up gives k = 0.3, so the row; one 50 right and 100 down gives
                            // k = -2, so the diagonal.
                            if (k >= -0.5 && k <= 1 && i == -1)
                            {
                                i = 2;
                            }
                            else if (k < -0.5 || k > 1)
                            {
                                if (i == -1) { i = 1; }
                            }
                        }
                        else { rigidbody.isKinematic = true; }
                    }
                    else { rigidbody.isKinematic = true; }
                    // On the diagonal, x comes from the cursor's y; on the row, y is held at
                    // this_y and only the cursor's x is followed.
                    if (i == 1) { rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); }
                    else if (i == 2) { rigidbody.MovePosition(new Vector3(CurPosition.x, this_y, transform.position.z)); }
                }
                else if (touch == true && i != -1)
                {
                    if (i != 2)
                    {
                        // Diagonal snap over rows -2 to 3: with c[1] = 168, y = 300 gives
                        // 300/145.5 ≈ 2.06, so row 2 and position (0, 291).
                        float that_y = transform.position.y;
                        that_y /= 145.5f;
                        if (that_y >= 2.5f) { transform.position = new Vector3(a[i] * 3 * 84 + c[i], 145.5f * 3, transform.position.z); }
                        else if (that_y >= 1.5f && that_y < 2.5f) { transform.position = new Vector3(a[i] * 2 * 84 + c[i], 145.5f * 2, transform.position.z); }
                        else if (that_y >= 0.5f && that_y < 1.5f) { transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z); }
                        else if (that_y >= -0.5f && that_y < 0.5f) { transform.position = new Vector3(0 + c[i], 0, transform.position.z); }
                        else if (that_y >= -1.5f && that_y < -0.5f) { transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z); }
                        else if (that_y < -1.5f) { transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z); }
                    }
                    else
                    {
                        float that_x = transform.position.x;
                        that_x /= 84;
                        // yu is the parity of the start row. Mathf.Abs keeps it 0 or 1 for rows
                        // below zero, where % on a negative int would give -1. Even rows (yu_a 1)
                        // snap to odd multiples of 84, and odd rows (yu_a 0) snap to even
                        // multiples, each column 2*84 apart. With this_y = 145.5 and x = 100, x/84
                        // ≈ 1.19 gives 168; with this_y = 0 it gives 84.
                        int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                        int[] yu_a = { 1, 0 };
                        // Columns run from -6*84 to 4*84 on odd rows and from -5*84 to 5*84 on
                        // even rows.
                        if (that_x >= 3 + yu_a[yu]) { transform.position = new Vector3(4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= 1 + yu_a[yu] && that_x < 3 + yu_a[yu]) { transform.position = new Vector3(2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= -1 + yu_a[yu] && that_x < 1 + yu_a[yu]) { transform.position = new Vector3(0 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= -3 + yu_a[yu] && that_x < -1 + yu_a[yu]) { transform.position = new Vector3(-2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= -5 + yu_a[yu] && that_x < -3 + yu_a[yu]) { transform.position = new Vector3(-4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x < -5 + yu_a[yu] + yu_a[yu]) { transform.position = new Vector3(-6 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                    }
                }
                // Waiting for the physics step lets MovePosition take effect and the contact flag
                // refresh before the next check.
                yield return new WaitForFixedUpdate();
            }
            // No axis was chosen, so the coroutine stops without snapping or calling
            // MoveSE.move().
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            // The final snap on release uses the same row or column rules as during contact.
            if (i != 2)
            {
                float that_y = transform.position.y;
                that_y /= 145.5f;
                if (that_y >= 2.5f) { transform.position = new Vector3(a[i] * 3 * 84 + c[i], 436.5f, transform.position.z); }
                else if (that_y >= 1.5f && that_y < 2.5f) { transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291f, transform.position.z); }
                else if (that_y >= 0.5f && that_y < 1.5f) { transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z); }
                else if (that_y >= -0.5f && that_y < 0.5f) { transform.position = new Vector3(0 + c[i], 0, transform.position.z); }
                else if (that_y >= -1.5f && that_y < -0.5f) { transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z); }
                else if (that_y < -1.5f) { transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z); }
            }
            else
            {
                float that_x = transform.position.x;
                that_x /= 84;
                int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                int[] yu_a = { 1, 0 };
                if (that_x >= 3 + yu_a[yu]) { transform.position = new Vector3(4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= 1 + yu_a[yu] && that_x < 3 + yu_a[yu]) { transform.position = new Vector3(2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= -1 + yu_a[yu] && that_x < 1 + yu_a[yu]) { transform.position = new Vector3(0 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= -3 + yu_a[yu] && that_x < -1 + yu_a[yu]) { transform.position = new Vector3(-2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= -5 + yu_a[yu] && that_x < -3 + yu_a[yu]) { transform.position = new Vector3(-4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x < -5 + yu_a[yu] + yu_a[yu]) { transform.position = new Vector3(-6 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
            }
            // The body stays kinematic until the next drag or until Update makes it dynamic again.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

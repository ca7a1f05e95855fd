/*
 * Lets the player drag a piece either along the rising diagonal through its start or sideways
 * along its own row, then snaps it onto a grid of rows 145.5 apart and columns 84 apart. The first
 * drag beyond a dead zone of AllData.hand units fixes the axis for the rest of the drag.
 * OnMouseDown runs as a coroutine, stepping once per physics tick while the left button is held.
 * The collision callbacks keep touch, which switches the loop from following to snapping. Update
 * takes over once Game.load is set, dropping and turning the piece.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Move_2_3 : MonoBehaviour
{
    Rigidbody2D rigidbody;
    PolygonCollider2D p2d;
    /// <summary>
    /// True from any collision entering until any collision exits; the drag loop checks it each
    /// step.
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
        // Reapplied every frame while it holds, so the piece falls with gravity scale AllData.gnum
        // and turns AllData.rspeed of the remaining way toward 180 degrees per frame.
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
    private void FixedUpdate()
    {
        
    }
    IEnumerator OnMouseDown()
    {
        if (Game.load == false)
        {
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // c[0] is the intercept of the rising diagonal x = y/145.5*84 + c[0] through the
            // start; from (84, 145.5) it is 0.
            float[] c = { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0 };
            int[] a = { 1, -1, 0 };
            // Holds -1 until the cursor leaves the dead zone, then 0 for the diagonal or 2 for the
            // row, unchanged for the rest of the drag.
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
                        // Inside the dead zone, the body is made kinematic and no axis is picked.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
                            // Slopes from -1 to 0.5 pick the row, and anything steeper picks the
                            // diagonal. A cursor 100 left and 30 up gives k = -0.3, so the row;
                            // one 100 right and 100 up gives k = 1, so the diagonal.
                            if (k >= -1 && k <= 0.5 && i == -1)
                            {
                                i = 2;
                            }
                            else if (k > 0.5 || k < -1)
                            {
                                if (i == -1) { i = 0; }
                            }
                        }
                        else { rigidbody.isKinematic = true; }
                    }
                    else { rigidbody.isKinematic = true; }
                    // On the diagonal, x is derived from the cursor's y; on the row, y stays at
                    // this_y and only x follows the cursor.
                    if (i == 0) { rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); }
                    else if (i == 2) { rigidbody.MovePosition(new Vector3(CurPosition.x, this_y, transform.position.z)); }
                }
                else if (touch == true && i != -1)
                {
                    if (i != 2)
                    {
                        // Diagonal snap over rows -2 to 3: with c[0] = 0, y = 300 rounds to row 2,
                        // giving (168, 291).
                        float that_y = transform.position.y;
                        that_y /= 145.5f;
                        if (that_y >= 2.5f) { transform.position = new Vector3(a[i] * 3 * 84 + c[i], 436.5f,transform.position.z); }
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
                        // yu is the start row's parity, and Mathf.Abs keeps it at 0 or 1 below
                        // zero. Five columns spaced 2*84 apart are available: odd rows (yu_a 0)
                        // use -4*84 to 4*84, and even rows (yu_a 1) use -3*84 to 5*84. With this_y
                        // = 0 and x = 100, x/84 ≈ 1.19 snaps to 84.
                        int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                        int[] yu_a = { 1, 0 };
                        if (that_x >= 3 + yu_a[yu]) { transform.position = new Vector3(4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= 1 + yu_a[yu] && that_x < 3 + yu_a[yu]) { transform.position = new Vector3(2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= -1 + yu_a[yu] && that_x < 1 + yu_a[yu]) { transform.position = new Vector3(0 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x >= -3 + yu_a[yu] && that_x < -1 + yu_a[yu]) { transform.position = new Vector3(-2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                        else if (that_x < -3 + yu_a[yu]) { transform.position = new Vector3(-4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                    }
                }
                // Yielding to the physics step lets MovePosition apply and touch update before the
                // next iteration.
                yield return new WaitForFixedUpdate();
            }
            // No axis was chosen, so the coroutine stops without snapping or calling
            // MoveSE.move().
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            // The release snap repeats the contact rules, so the piece ends on a row point or a
            // column point.
            if (i != 2)
            {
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
                int yu = (int)(Mathf.Abs(this_y) / 145.5f) % 2;
                int [] yu_a = {1 ,0};
                if (that_x >= 3 + yu_a[yu]) { transform.position = new Vector3(4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= 1 + yu_a[yu] && that_x < 3 + yu_a[yu]) { transform.position = new Vector3(2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= -1 + yu_a[yu] && that_x < 1 + yu_a[yu]) { transform.position = new Vector3(0 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x >= -3 + yu_a[yu] && that_x < -1 + yu_a[yu]) { transform.position = new Vector3(-2 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
                else if (that_x < -3 + yu_a[yu]) { transform.position = new Vector3(-4 * 84 + yu_a[yu] * 84, this_y, transform.position.z); }
            }
            // The piece is left kinematic until a new drag or Update makes it dynamic again.
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

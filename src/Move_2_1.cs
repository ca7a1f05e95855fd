/*
 * Lets the player drag a piece along one of the two diagonals through its start point and snaps it
 * onto a grid whose rows lie 145.5 units apart, each row step shifting x by 84. OnMouseDown runs
 * as a coroutine, stepping once per physics tick while the left button is held. The collision
 * callbacks keep touch, which switches the loop from following the cursor to snapping. Once
 * Game.load is set, Update hands the piece to gravity and turns it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Move_2_1 : MonoBehaviour
{
    Rigidbody2D rigidbody;
    PolygonCollider2D p2d;
    /// <summary>
    /// True from any collision entering until any collision exits; the drag loop reads it on every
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
        // Reapplied every frame while the condition holds, so each frame the rotation covers the
        // fraction AllData.rspeed of what remains toward 180 degrees.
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
            // The offset keeps the grabbed point under the cursor instead of centering the piece
            // on it.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
            float this_x = transform.position.x;
            float this_y = transform.position.y;
            // These are the intercepts of the diagonals through the start: diagonal 0 is x =
            // y/145.5*84 + c[0] and diagonal 1 is x = -y/145.5*84 + c[1]. Starting at (84, 145.5)
            // gives c[0] = 0 and c[1] = 168.
            float[] c = { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0 };
            int[] a = { 1, -1, 0 };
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
                        // Within AllData.hand units of the start on both axes, the body goes
                        // kinematic and no diagonal is picked.
                        if (Mathf.Abs(CurPosition.y - this_y) > AllData.hand || Mathf.Abs(CurPosition.x - this_x) > AllData.hand)
                        {
                            k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
                            // The first slope outside the dead zone picks the diagonal, with
                            // non-negative giving 0 and negative giving 1; later slopes are
                            // ignored because i is no longer -1.
                            if (k >= 0 && i == -1)
                            {
                                i = 0;
                            }
                            else if (k < 0 && i == -1)
                            {
                                i = 1;
                            }
                        }
                        else { rigidbody.isKinematic = true; }
                    }
                    else { rigidbody.isKinematic = true; }
                    // x follows from the cursor's y, so the piece stays on its diagonal; with c[0]
                    // = 0 and cursor y = 291 it goes to (168, 291).
                    if (i == 0) { rigidbody.MovePosition(new Vector3(CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); }
                    else if (i == 1) { rigidbody.MovePosition(new Vector3(-CurPosition.y / 145.5f * 84 + c[i], CurPosition.y, transform.position.z)); }
                }
                else if (touch == true && i != -1)
                {
                    // On contact, y/145.5 is rounded to the nearest row from -2 to 2 and x is
                    // reset onto the diagonal; for i = 1, c[1] = 168 and y = 150, the piece lands
                    // at (84, 145.5).
                    float that_y = transform.position.y;
                    that_y /= 145.5f;
                    if (that_y >= 1.5f) { transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291f, transform.position.z); }
                    else if (that_y >= 0.5f && that_y < 1.5f) { transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z); }
                    else if (that_y >= -0.5f && that_y < 0.5f) { transform.position = new Vector3(0 + c[i], 0, transform.position.z); }
                    else if (that_y >= -1.5f && that_y < -0.5f) { transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z); }
                    else if (that_y < -1.5f) { transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z); }
                }
                yield return new WaitForFixedUpdate();
            }
            // Released inside the dead zone, so the coroutine stops without snapping or calling
            // MoveSE.move().
            if (i == -1)
            {
                rigidbody.isKinematic = true;
                yield break;
            }
            // i is only ever 0 or 1 here, so this final snap always runs.
            if (i != 2)
            {
                float that_y = transform.position.y;
                that_y /= 145.5f;
                if (that_y >= 1.5f) { transform.position = new Vector3(a[i] * 2 * 84 + c[i], 291f, transform.position.z); }
                else if (that_y >= 0.5f && that_y < 1.5f) { transform.position = new Vector3(a[i] * 1 * 84 + c[i], 145.5f, transform.position.z); }
                else if (that_y >= -0.5f && that_y < 0.5f) { transform.position = new Vector3(0 + c[i], 0, transform.position.z); }
                else if (that_y >= -1.5f && that_y < -0.5f) { transform.position = new Vector3(a[i] * -1 * 84 + c[i], -145.5f, transform.position.z); }
                else if (that_y < -1.5f) { transform.position = new Vector3(a[i] * -2 * 84 + c[i], -291f, transform.position.z); }
            }
            rigidbody.isKinematic = true;
            MoveSE.move();
        }
    }
}

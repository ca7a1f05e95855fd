/*
 * Drags this object with the left mouse button along a rising diagonal, a falling diagonal or a
 * horizontal track through its start point, and snaps it onto fixed slots of that track.
 * OnMouseDown loops once per physics step while the button is held, choosing a track from the
 * first drag that passes AllData.hand and moving the body along it. The touch flag, kept by the
 * collision callbacks, makes that loop snap instead of follow. The horizontal track has six slot
 * columns, the last one far left. Update drops and turns the piece while Game.load is set and
 * Game.exitnum differs from the Game.lnum entry for Game.oldlevelnum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3_2 : MonoBehaviour {
	private Rigidbody2D rigidbody;
	private PolygonCollider2D p2d;
	/// <summary>
	/// True from a collision's start to its end; the drag loop snaps rather than follows while it
	/// is set.
	/// </summary>
	bool touch = false;
	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody2D> ();
		p2d = GetComponent<PolygonCollider2D> ();
		// Held upright during a drag; Update unfreezes rotation when the piece falls.
		rigidbody.freezeRotation = true;
	}

	
	// Update is called once per frame
	void Update (){ 
		// Each frame the condition holds, gravity from AllData.gnum and a trigger collider let the
		// body fall through what it rested on.
		if (Game.load && Game.exitnum != Game.lnum [Game.oldlevelnum]) {
			rigidbody.freezeRotation = false;
			rigidbody.isKinematic = false;
			rigidbody.gravityScale = AllData.gnum;
			rigidbody.useAutoMass = true;
			p2d.isTrigger = true;
			// A fixed Slerp factor per frame covers the fraction AllData.rspeed of the remaining
			// angle toward 180 degrees.
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, 0, 180), AllData.rspeed);
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		touch = true;
	}

	void OnCollisionExit2D(Collision2D other){
		touch = false;
	}
	void FixedUpdate () {
	}
	IEnumerator OnMouseDown (){
		if (!Game.load) {
			Vector3 ScreenSpace = Camera.main.WorldToScreenPoint (transform.position);
			// Grab offset: target = pointer world point + offset, so the piece keeps its place
			// under the pointer.
			Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
			float this_x = transform.position.x;
			float this_y = transform.position.y;
			// Crossing x at y = 0 of the rising and falling tracks through the start; from (0,
			// 291), c[0] is -168 and c[1] is 168.
			float [] c = { this_x - this_y / 145.5f * 84, this_x + this_y / 145.5f * 84, 0 }; 
			// Per-row x step sign: +84 on track 0, -84 on track 1.
			int[] a = { 1, -1, 0 };
			// -1 until a track is picked; later passes cannot change it.
			int i = -1;
			float k = 0f;
			while (Input.GetMouseButton (0)) {
				if (!touch) {
					rigidbody.isKinematic = false; 
					Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
					Vector3 CurPosition = Camera.main.ScreenToWorldPoint (curScreenSpace) + offset;
					if (CurPosition.x - transform.position.x != 0) {
						// Below AllData.hand in both axes the body stays kinematic and no track is
						// chosen.
						if (Mathf.Abs (CurPosition.y - this_y) > AllData.hand || Mathf.Abs (CurPosition.x - this_x) > AllData.hand) {
							k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
							// Horizontal for |k| up to 0.5, otherwise rising or falling by sign;
							// dy 60 over dx 30 gives 2, track 0.
							if (k >= -0.5 && k <= 0.5 && i == -1) {
								i = 2;
							} else if (k > 0.5 && i == -1) {
								i = 0;
							} else if (k < -0.5 && i == -1) {
								i = 1;
							}
						} else {
							rigidbody.isKinematic = true; 
						}
					} else {
						rigidbody.isKinematic = true; 
					}

					// Only the chosen track's motion runs; while i is -1 nothing moves.
					if (i == 0) {
						rigidbody.MovePosition (new Vector3 (CurPosition.y / 145.5f * 84 + c [i], CurPosition.y, transform.position.z)); 
					} else if (i == 1) {
						rigidbody.MovePosition (new Vector3 (-CurPosition.y / 145.5f * 84 + c [i], CurPosition.y, transform.position.z)); 
					} else if (i == 2) {
						rigidbody.MovePosition (new Vector3 (CurPosition.x, this_y, transform.position.z));
					}
				} else if (i != -1) {
					if (i != 2) {
						float that_y = transform.position.y;
						// Nearest row, clamped to -2..2: y -200 gives -1.37, so row -1, y -145.5
						// and x -84 + c[0] on track 0.
						that_y /= 145.5f;
						if (that_y >= 1.5f) {
							transform.position = new Vector3 (a [i] * 2 * 84 + c [i], 291, transform.position.z);
						} else if (that_y >= 0.5f && that_y < 1.5f) {
							transform.position = new Vector3 (a [i] * 1 * 84 + c [i], 145.5f, transform.position.z);
						} else if (that_y >= -0.5f && that_y < 0.5f) {
							transform.position = new Vector3 (c [i], 0, transform.position.z);
						} else if (that_y >= -1.5f && that_y < -0.5f) {
							transform.position = new Vector3 (a [i] * -1 * 84 + c [i], -145.5f, transform.position.z);
						} else if (that_y < -1.5f) {
							transform.position = new Vector3 (a [i] * -2 * 84 + c [i], -291f, transform.position.z);
						}
					} else {
						float that_x = transform.position.x;
						that_x /= 84;
						// Absolute start row parity picks the column offset: 84 on even rows, 0 on
						// odd.
						int yu = (int)(Mathf.Abs (this_y) / 145.5f) % 2;
						int[] yu_a = { 1, 0 };
						if (that_x >= 3 + yu_a [yu]) {
							transform.position = new Vector3 (336 + yu_a [yu] * 84, this_y, transform.position.z);
						} else if (that_x >= 1 + yu_a [yu] && that_x < 3 + yu_a [yu]) {
							transform.position = new Vector3 (168 + yu_a [yu] * 84, this_y, transform.position.z);
						} else if (that_x >= -1 + yu_a [yu] && that_x < 1 + yu_a [yu]) {
							transform.position = new Vector3 (0 + yu_a [yu] * 84, this_y, transform.position.z);
						} else if (that_x >= -3 + yu_a [yu]  && that_x < -1 + yu_a [yu]) {
							transform.position = new Vector3 (-168 + yu_a [yu] * 84, this_y, transform.position.z);
						} else if (that_x >= -5 + yu_a [yu]  && that_x < -3 + yu_a [yu]+ yu_a [yu]) {
							transform.position = new Vector3 (-336 + yu_a [yu] * 84, this_y, transform.position.z);
						} else if (that_x < -5 + yu_a [yu] + yu_a [yu]) {
							transform.position = new Vector3 (-504 + yu_a [yu] * 84, this_y, transform.position.z);
						}
					}
				}
				yield return new WaitForFixedUpdate();
			}
			// A press with no track picked ends here: nothing snaps and no sound plays.
			if (i == -1) {
				rigidbody.isKinematic = true;
				yield break;
			}
			// Release snap, same rows and columns as while touching, so every finished drag ends
			// on a slot.
			if (i != 2) {
				float that_y = transform.position.y;
				that_y /= 145.5f;
				if (that_y >= 1.5f) {
					transform.position = new Vector3 (a [i] * 2 * 84 + c [i], 291, transform.position.z);
				} else if (that_y >= 0.5f && that_y < 1.5f) {
					transform.position = new Vector3 (a [i] * 1 * 84 + c [i], 145.5f, transform.position.z);
				} else if (that_y >= -0.5f && that_y < 0.5f) {
					transform.position = new Vector3 (c [i], 0, transform.position.z);
				} else if (that_y >= -1.5f && that_y < -0.5f) {
					transform.position = new Vector3 (a [i] * -1 * 84 + c [i], -145.5f, transform.position.z);
				} else if (that_y < -1.5f) {
					transform.position = new Vector3 (a [i] * -2 * 84 + c [i], -291f, transform.position.z);
				}
			} else {
				float that_x = transform.position.x;
				that_x /= 84;
				int yu = (int)(Mathf.Abs (this_y) / 145.5f) % 2;
				int[] yu_a = { 1, 0 };
				if (that_x >= 3 + yu_a [yu]) {
					transform.position = new Vector3 (336 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x >= 1 + yu_a [yu] && that_x < 3 + yu_a [yu]) {
					transform.position = new Vector3 (168 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x >= -1 + yu_a [yu] && that_x < 1 + yu_a [yu]) {
					transform.position = new Vector3 (0 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x >= -3 + yu_a [yu]  && that_x < -1 + yu_a [yu]) {
					transform.position = new Vector3 (-168 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x >= -5 + yu_a [yu]  && that_x < -3 + yu_a [yu]+ yu_a [yu]) {
					transform.position = new Vector3 (-336 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x < -5 + yu_a [yu] + yu_a [yu]) {
					transform.position = new Vector3 (-504 + yu_a [yu] * 84, this_y, transform.position.z);
				}
			}
			// Kinematic so the piece stays on its slot after release.
			rigidbody.isKinematic = true; 
			// Sound hook, reached only after a drag that picked a track.
			MoveSE.move ();
		}
	} 
}

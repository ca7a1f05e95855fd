/*
 * Moves this object by mouse drag along one of three tracks through its start, a rising diagonal,
 * a falling diagonal or a horizontal line, and snaps it to slots on that track. OnMouseDown loops
 * once per physics step while the button is held: the first drag beyond AllData.hand picks the
 * track, then each step moves the rigidbody along it, or snaps it while the collision-kept touch
 * flag is set. Diagonal tracks have rows from -2 up to 3. After release it snaps once more and
 * calls MoveSE.move. Update makes the piece fall and turn while Game.load is set and Game.exitnum
 * differs from the Game.lnum entry for Game.oldlevelnum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3_3 : MonoBehaviour {
	private Rigidbody2D rigidbody;
	private PolygonCollider2D p2d;
	/// <summary>
	/// Written by OnCollisionEnter2D and OnCollisionExit2D; read each drag step to choose between
	/// following and snapping.
	/// </summary>
	bool touch = false;
	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody2D> ();
		p2d = GetComponent<PolygonCollider2D> ();
		// Upright during drags; Update lifts this when the piece drops.
		rigidbody.freezeRotation = true;
	}

	
	// Update is called once per frame
	void Update (){
		// Every frame while it holds: gravity from AllData.gnum, a trigger collider and a gradual
		// turn, so the piece tumbles out.
		if (Game.load && Game.exitnum != Game.lnum [Game.oldlevelnum]) {
			rigidbody.freezeRotation = false;
			rigidbody.isKinematic = false;
			rigidbody.gravityScale = AllData.gnum;
			rigidbody.useAutoMass = true;
			p2d.isTrigger = true;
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
		// No dragging while Game.load is set.
		if(!Game.load){
			Vector3 ScreenSpace = Camera.main.WorldToScreenPoint (transform.position);
			// Offset from pointer to piece, at the piece's screen depth, so the grab point stays
			// put.
			Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
			float this_x = transform.position.x;
			float this_y = transform.position.y;
			// c[0] and c[1] fix where the two diagonals through the start cross y = 0; from (168,
			// 0) both are 168.
			float [] c = {this_x - this_y / 145.5f * 84,this_x + this_y / 145.5f * 84,0}; 
			int[] a = { 1, -1,0 };
			// Track index, -1 until chosen and then locked.
			int i = -1;
			float k = 0f;
			while (Input.GetMouseButton (0)) {
				if (!touch) {
					rigidbody.isKinematic = false; 
					Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
					Vector3 CurPosition = Camera.main.ScreenToWorldPoint (curScreenSpace) + offset;
					if (CurPosition.x - transform.position.x != 0) {
						// Small movements within AllData.hand keep the body kinematic and choose
						// nothing.
						if (Mathf.Abs (CurPosition.y - this_y) > AllData.hand || Mathf.Abs (CurPosition.x - this_x) > AllData.hand) {
							k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
							// Slope bands: |k| up to 0.5 horizontal, above 0.5 rising, below -0.5
							// falling; dx 20, dy -50 gives -2.5, track 1.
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
					// Diagonal motion sets x from the pointer's y so the piece cannot leave its
					// line.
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
						// Nearest row, clamped to -2..3: y 400 gives 2.75, so row 3, y 436.5 and x
						// 252 + c[0] on track 0.
						that_y /= 145.5f;
						if (that_y >= 2.5f) {
							transform.position = new Vector3 (a [i] * 3 * 84 + c [i], 436.5f, transform.position.z);
						} else if (that_y >= 1.5f && that_y < 2.5f) {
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
						// Column offset from the absolute start row's parity: with this_y 145.5 it
						// is 0, slots -336 to 336, and x 100 gives 1.19, landing on 168.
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
						} else if (that_x < -3 + yu_a [yu]) {
							transform.position = new Vector3 (-336 + yu_a [yu] * 84, this_y, transform.position.z);
						}
					}
				}
				// One pass per physics step while the button stays down.
				yield return new WaitForFixedUpdate();
			}
			// Never passed the threshold: stays in place, no snap, no sound.
			if (i == -1) {
				rigidbody.isKinematic = true;
				yield break;
			}
			// Final snap on release with the same row and column bands.
			if (i != 2) {
				float that_y = transform.position.y;
				that_y /= 145.5f;
				if (that_y >= 2.5f) {
					transform.position = new Vector3 (a [i] * 3 * 84 + c [i], 436.5f, transform.position.z);
				} else if (that_y >= 1.5f && that_y < 2.5f) {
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
				} else if (that_x < -3 + yu_a [yu]) {
					transform.position = new Vector3 (-336 + yu_a [yu] * 84, this_y, transform.position.z);
				}
			}
			// Kinematic so the piece holds its slot.
			rigidbody.isKinematic = true; 
			// Called only once a track was chosen.
			MoveSE.move ();
		}
	} 
}

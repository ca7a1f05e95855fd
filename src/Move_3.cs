/*
 * Lets the player drag this object with the left mouse button along one of three straight tracks
 * through its starting point and snaps it to fixed slots, and makes it fall away while Game.load
 * is set and Game.exitnum differs from the Game.lnum entry for Game.oldlevelnum. OnMouseDown runs
 * as a coroutine, one pass per physics step while the button is held: it picks a track from the
 * first clear drag slope and then moves the body along it. The collision callbacks keep the touch
 * flag, which makes that loop snap to the nearest slot instead of following the pointer. On
 * release it snaps once more and calls MoveSE.move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move_3 : MonoBehaviour {
	private Rigidbody2D rigidbody;
	private PolygonCollider2D p2d;
	/// <summary>
	/// Set by the collision callbacks and read by the drag loop: while true the loop stops
	/// following the pointer and snaps instead.
	/// </summary>
	bool touch = false;
	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody2D> ();
		p2d = GetComponent<PolygonCollider2D> ();
		// Keeps the body upright while it is dynamic during a drag; Update clears this when the
		// piece falls away.
		rigidbody.freezeRotation = true;
	}

	
	// Update is called once per frame
	void Update (){
		// Runs every frame while the condition holds, giving the body gravity from AllData.gnum
		// and a trigger collider, so it drops instead of resting on other colliders.
		if (Game.load && Game.exitnum != Game.lnum [Game.oldlevelnum]) {
			rigidbody.freezeRotation = false;
			rigidbody.isKinematic = false;
			rigidbody.gravityScale = AllData.gnum;
			rigidbody.useAutoMass = true;
			p2d.isTrigger = true;
			// A fixed factor each frame turns the piece by the fraction AllData.rspeed of the
			// remaining angle, so it eases toward upside down rather than jumping there.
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
		// Dragging is ignored while Game.load is set, the same flag that lets Update drop the
		// piece.
		if(!Game.load){
			rigidbody.isKinematic = false; 

			Vector3 ScreenSpace = Camera.main.WorldToScreenPoint (transform.position);
			// The offset keeps the grab point under the pointer so the piece does not jump; the
			// pointer is projected at the piece's own screen depth.
			Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
			float this_x = transform.position.x;
			float this_y = transform.position.y;
			// The rising track is x = y / 145.5 * 84 + c[0] and the falling one uses -y and c[1];
			// from a start of (84, 145.5), c[0] is 0 and c[1] is 168.
			float [] c = {this_x - this_y / 145.5f * 84,this_x + this_y / 145.5f * 84,0}; 
			// Sign of the x step per row: one row up moves 84 right on track 0 and 84 left on
			// track 1.
			int[] a = { 1, -1,0 };
			// Track index: -1 until chosen, then 0 rising, 1 falling or 2 horizontal; the i == -1
			// checks lock the first choice for the rest of the drag.
			int i = -1;
			float k = 0f;
			while (Input.GetMouseButton (0)) {
				if (!touch) {
					rigidbody.isKinematic = false; 
					Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
					Vector3 CurPosition = Camera.main.ScreenToWorldPoint (curScreenSpace) + offset;
					if (CurPosition.x - transform.position.x != 0) {
						// Until the pointer moves more than AllData.hand from the start in either
						// axis, no track is picked and the body is held kinematic.
						if (Mathf.Abs (CurPosition.y - this_y) > AllData.hand || Mathf.Abs (CurPosition.x - this_x) > AllData.hand) {
							k = (CurPosition.y - this_y) / (CurPosition.x - this_x);
							// dx 40, dy 10 gives k 0.25 and the horizontal track; dx 30, dy 60
							// gives 2 and track 0; dx 20, dy -50 gives -2.5 and track 1.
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
					// x comes from the pointer's y, so the piece stays on its diagonal whatever
					// the pointer's x; the horizontal track keeps the start y.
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
						// Rounds to the nearest row of 145.5 units, clamped to rows -2 to 2; y 160
						// gives 1.1, so row 1, y 145.5 and x 84 + c[0] on track 0.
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
						// Row parity from the absolute start y; even rows shift slots by 84. With
						// this_y 0 the slots are -252, -84, 84, 252 and 420, and x 200 gives 2.38,
						// in [2, 4), so 252.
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
				yield return new WaitForFixedUpdate();
			}
			// No track was ever picked: the piece stays put and no sound call is made.
			if (i == -1) {
				rigidbody.isKinematic = true;
				yield break;
			}
			// On release, the same snap runs again so the piece always ends up on a slot.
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
				} else if (that_x >= -3 + yu_a [yu] && that_x < -1 + yu_a [yu]) {
					transform.position = new Vector3 (-168 + yu_a [yu] * 84, this_y, transform.position.z);
				} else if (that_x < -3 + yu_a [yu]) {
					transform.position = new Vector3 (-336 + yu_a [yu] * 84, this_y, transform.position.z);
				}
			}
			// Kinematic again so the snapped piece holds its slot until the next drag or until
			// Update drops it.
			rigidbody.isKinematic = true; 
			MoveSE.move ();
		}
	} 
}

/*
 * One gem keeps its id and sprite, slides vertically toward targetY at swapSpeed, and shrinks away
 * after Detonate. Its column sets targetY, Moving and SwapPartner to start a swap. When the second
 * of two partners lands, it calls column.SwapComplete.
 */
using UnityEngine;
using UnityUtils;

public class Piece : MonoBehaviour {
	
	[System.NonSerialized]
	public MatchColumn column;
	
	public int id;
	public bool Moving;
	public Piece SwapPartner;
	public float swapSpeed;
	public float targetY;


	bool Detonating;
	public bool Cleared;
	float detTime;
	public float DetonateTime = .25f;

	public void Reset(int newID) {
		gameObject.SetActive(true);
		transform.localScale = new Vector3(1, 1, 1);
		Cleared = false;
		SetID(newID);
		Detonating = false;
		Moving = false;
		SwapPartner = null;
	}

	public void SetID(int ID) {
		id = ID;

		// Ids 1, 2 and 3 pick purple, red and yellow; any other id, including 0 and -1, shows
		// blue.
		string spriteState = "gem_blue";
		if (id == 1) {
			spriteState = "gem_purple";
		}
		else if (id == 2) {
			spriteState = "gem_red";
		}
		else if (id == 3) {
			spriteState = "gem_yellow";
		}

		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite != null) {
			sprite.SetSprite(spriteState);
		}
	}

	// Use this for initialization
	void Start () {
		SetID(id);
	}

	// Update is called once per frame
	void Update () {
		if (Detonating) {
			detTime += Time.deltaTime;
			// The lerp fraction reaches 1 after DetonateTime seconds, so the scale hits zero, but
			// the object stays active.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, detTime / DetonateTime);
		}

		if (Moving) {
			float currY = transform.position.y;
			float velY = swapSpeed * Time.deltaTime;
			if (currY > targetY) {
				velY = -velY;
			}
			float newY = currY + velY;
			// Clamps to targetY when a step would pass it, so the piece stops exactly on its slot.
			if (((currY < targetY) && (newY >= targetY)) || ((currY > targetY) && (newY <= targetY))) {
				newY = targetY;
				Moving = false;
				if (SwapPartner != null && !SwapPartner.Moving) {
					column.SwapComplete(this, SwapPartner);
				}
				SwapPartner = null;
			}
			transform.SetPosY(newY);
		}
	}

	public void Detonate() {
		if (Detonating) {
			return;
		} 
		Cleared = true;
		Moving = false;
		detTime = 0;
		Detonating = true;
	}
}

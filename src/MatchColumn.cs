/*
 * A vertical column of pieces scrolls left across the board, and the player swipes one piece up or
 * down to swap it with its neighbour. FillColumn builds the pieces and seeds one near-match.
 * Update scrolls, recycles or ends the game at the boundaries, and turns swipes into SwapUp or
 * SwapDown, which start an animated swap and switch input off. When both swapped pieces land,
 * Piece.Update calls SwapComplete, which either detonates a run of three or more or sends the pair
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtils;
using Utils;

public class MatchColumn : MonoBehaviour {

	public ScrollingBoard board;
	public int numPieces = 6;
	public Piece PiecePrefab;
	public int[] PresetPieceIDs;
	public Piece[] pieces;
	public int pieceLayer = 8;
	public float swipeMag = 1;
	[System.NonSerialized]
	public bool ColumnCleared;
	public float swapSpeed = 50;
	/// <summary>
	/// Piece i sits at local y = -i * pieceYStep, so index 0 is the top of the column.
	/// </summary>
	public float pieceYStep = 165f;
	public AudioClip SwapSound;
	public AudioClip MatchSound;
	/// <summary>
	/// Switched off while a swap animates, after a match and at game over; SwapComplete switches it
	/// back on after a swap that made no match.
	/// </summary>
	public bool allowInput = true;

	private bool columnFull = false;


	
	Vector3 touchDownPos;
	[System.NonSerialized]
	public GameObject touchingPiece;

	[System.NonSerialized]
	public bool bUpdate = false;

	void OnEnable() {

	}

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Reuses existing pieces and instantiates missing ones, resetting each to id -1. Ids then come
	/// from PresetPieceIDs when its length equals numPieces, or from a random layout that tries to
	/// hold no run of three but has one swap that makes one.
	/// </summary>
	public void FillColumn() {
		columnFull = true;
		if (pieces.Length != numPieces) {
			pieces = new Piece[numPieces];
		}
		for (int i = 0;i < numPieces;i++) {
			if (pieces[i] == null) {
				pieces[i] = (Piece)Instantiate(PiecePrefab);
			}
			pieces[i].Reset(-1);
		}
		if (PresetPieceIDs.Length == numPieces) {
			for (int i = 0;i < numPieces;i++) {
				pieces[i].Reset(PresetPieceIDs[i]);
			}
		}
		else {
			List<Piece> match;


			List<int> randIndexes = new List<int>();
			for (int i = 0;i < numPieces;i++) {
				randIndexes.Add(i);
			}
			List<int> randIds = new List<int>();
			// Four ids, 0 to 3. Popping matchId leaves the fillers only the other three, so a
			// filler never joins the seeded run.
			for (int i = 0;i < 4;i++) {
				randIds.Add(i);
			}

			int matchId = randIds.PopRand();
			int matchIndex = randIndexes.PopRand();
			// Random.Range excludes its max, so 6 to 9 (four in ten) give a slant of -1 and 0 to 5
			// give +1.
			int matchSlant = Random.Range(0,10);
			if (matchSlant > 5) {
				matchSlant = -1;
			}
			else {
				matchSlant = 1;
			}

			// Redraws matchIndex until matchIndex + 3 * slant lies inside the column. With 6
			// pieces and slant 1, index 3 gives 6, which is out of range, so another index is
			// drawn. This needs at least 4 pieces.
			while (!randIndexes.Empty() && (matchIndex + 3 * matchSlant < 0 || matchIndex + 3 * matchSlant >= numPieces)) {
				matchIndex = randIndexes.PopRand();
			}
			pieces[matchIndex].SetID(matchId);


			// Leaves one gap in the seeded run. With slant 1 and matchIndex 1, ids at 1, 3 and 4
			// become a run once pieces 1 and 2 swap.
			if (Random.Range(0,10) > 5) {
				pieces[matchIndex + 1 * matchSlant].SetID(matchId);
			}
			else {
				pieces[matchIndex + 2 * matchSlant].SetID(matchId);
			}

			pieces[matchIndex + 3 * matchSlant].SetID(matchId);

			for (int i = 0;i < numPieces;i++) {
				if (pieces[i].id == -1) {
					// Tries the remaining ids in random order and keeps the first that makes no
					// run with the pieces set so far. Unset pieces (-1) break runs in TestMatch.
					List<int> tempIds = new List<int>(randIds);
					while (!tempIds.Empty()) {
						pieces[i].id = tempIds.PopRand();
						if (!TestMatch(out match)) {
							pieces[i].SetID(pieces[i].id);
							break;
						}
					}
				}



			}
			if (TestMatch(out match)) {
				Debug.Log("sum");
			}



		}
		
		for (int i = 0;i < numPieces;i++) {
			pieces[i].gameObject.SetParent(transform);
			pieces[i].transform.SetLocalPosY(i * -pieceYStep);
			// The settled world y; swaps move pieces between these slots.
			pieces[i].targetY = pieces[i].transform.position.y;
			pieces[i].column = this;
			pieces[i].swapSpeed = swapSpeed;
		}
	}

	/// <summary>
	/// Tests if any three or more pieces exist in sequence within this column
	/// </summary>
	/// <returns>The match.</returns>
	public bool TestMatch(out List<Piece> matchPieces) {
		// Scans from top to bottom, building a run of equal ids in tempMatch. When a null, -1 or
		// different id ends the run, a run of 3 or more is added to matchPieces. Ids 2,2,2,1,1,0
		// give the first three pieces, and several runs can be added together.
		matchPieces = new List<Piece>();

		List<Piece> tempMatch = new List<Piece>();

		for (int i = 0;i < pieces.Length;i++) {
			if (!tempMatch.Empty()) {
				if (pieces[i] == null || pieces[i].id == -1 || tempMatch[0].id != pieces[i].id) {
					if (tempMatch.Count >= 3) {
						matchPieces.AddRange(tempMatch);
					}
					tempMatch.Clear();
				}
			}

			if (pieces[i] != null) {
				if (tempMatch.Empty() || tempMatch[0].id == pieces[i].id) {
					tempMatch.Add(pieces[i]);
				}
			}
		}

		// Adds a run that reaches the bottom piece.
		if (tempMatch.Count >= 3) {
			matchPieces.AddRange(tempMatch);
		}


		return matchPieces.Count >= 3;
	}

	public bool Cleared() {
		for (int i = 0;i < pieces.Length;i++) {
			if (pieces[i].Cleared) {
				return true;
			}
		}
		return ColumnCleared;
	}

	/// <summary>
	/// Trial-swaps each adjacent pair through WouldMatch. For the first pair that would match, it
	/// returns the world y of the first and last matched pieces; it returns false if no pair
	/// matches.
	/// </summary>
	public bool GetTargetY(out float ytop, out float ybottom) {
		ytop = 0;
		ybottom = 0;
		List<Piece> matches = new List<Piece>();
		for (int i = 0;i < pieces.Length - 1;i++) {
			if (WouldMatch(pieces[i], pieces[i + 1], matches)) {
				ytop =matches[0].transform.position.y;
				ybottom = matches.Last().transform.position.y;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the first block of cleared pieces and returns the world y of its top and bottom.
	/// Cleared flags at 2, 3 and 5 give indexes 2 and 3, because the scan stops at the uncleared
	/// piece 4.
	/// </summary>
	public bool GetGap(out float ytop, out float ybottom) {
		ytop = 0;
		ybottom = 0;
		int index1 = -1;
		int index2 = -1;

		for (int i = 0;i < pieces.Length;i++) {
			if (pieces[i].Cleared) {
				if (index1 == -1) {
					index1 = i;
				}
				index2 = i;
			}
			else if (index2 != -1) {
				break;
			}
		}

		if (index1 == -1 || index2 == -1) {
			return false;
		}
		else {
			ytop = pieces[index1].transform.position.y;
			ybottom = pieces[index2].transform.position.y;
			return true;
		}

	}


	// Update is called once per frame
	void Update () {
		// During pre-game the column still runs while paused: input works, but scrolling below is
		// skipped.
		if (board.bPaused && !board.bInPreGame) {
			return;
		}
		if (!bUpdate) {
			return;
		}
		if (board.bGameOver) {
			allowInput = false;
		}

		if (!board.bPaused) {
			transform.Translate(new Vector3(-board.scrollSpeed * Time.smoothDeltaTime, 0, 0));

			if (transform.position.x < board.leftBoundary) {

				// After recycling, the column does nothing more this frame.
				board.RecycleColumn(this);
				return;
			}

			// Reaching BirdyBoundary while input is still allowed ends the game and detonates
			// every piece.
			if (transform.position.x <= board.BirdyBoundary && allowInput) {
				board.EndGame();
				for (int i = 0;i < pieces.Length;i++) {
					pieces[i].Detonate();
				}
			}
		}



		if (allowInput) {
			if (Input.GetMouseButton (0) && !AdManager.Instance.ShowingInterstitial) {
				// On the first held frame, records the press position and picks the piece under
				// the pointer by raycasting on pieceLayer only.
				if (touchingPiece == null) {
					touchDownPos = Input.mousePosition;
					RaycastHit hit;
					if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 10000f, 1 << pieceLayer)) {
						touchingPiece = hit.collider.gameObject;
					}
				}

				else {
					Vector3 touchDelta = Input.mousePosition - touchDownPos;
					// A vertical drag past swipeMag pixels tries one swap. Dragging down in screen
					// space swaps with the piece below, dragging up with the piece above.
					if (Mathf.Abs(touchDelta.y) > swipeMag) {
						bool swapped = false;
						List<Piece> match;

						if (touchDelta.y < 0) {
							swapped = SwapDown(touchingPiece.GetComponent<Piece>());
						}
						else {
							swapped = SwapUp(touchingPiece.GetComponent<Piece>());
						}

						// The array swaps at once, so this test sees the new order before the
						// pieces finish moving.
						if (swapped && TestMatch(out match)) {
							ColumnCleared = true;
						} 

						if (swapped && GetComponent<AudioSource>() != null) {
							AudioClip soundClip = SwapSound;
							List<Piece> movePieces;
							if (TestMatch(out movePieces)) {
								soundClip = MatchSound;
							}
							if (soundClip != null) {
								GetComponent<AudioSource>().PlayOneShot(soundClip);
							}
						}

						// Cleared even when no swap happened, so the next held frame starts a new
						// press.
						touchingPiece = null;

					}
				}
			}
			else {
				touchingPiece = null;
			}

		}
	}

	/// <summary>
	/// Returns false for the top piece. Both pieces snap to their settled targetY, then aim at each
	/// other's y. Each names the other as SwapPartner, so whichever lands second calls
	/// SwapComplete.
	/// </summary>
	private bool SwapUp(Piece p) {

		bool swapped = false;
		for (int i = 1;i < pieces.Length;i++) {
			if (pieces[i] == p) {
				Piece temp = pieces[i - 1];
				//force round for consistency
				p.transform.SetPosY(p.targetY);
				temp.transform.SetPosY(temp.targetY);

				temp.targetY = p.transform.position.y;
				temp.SwapPartner = p;
				temp.Moving = true;
				
				p.targetY = temp.transform.position.y;
				p.SwapPartner = temp;
				p.Moving = true;

				allowInput = false;
				
				SwapInArray(p, temp);

				swapped = true;
				break;
			}
		}
		return swapped;
	}

	/// <summary>
	/// Same as SwapUp but with the piece below; returns false for the bottom piece.
	/// </summary>
	private bool SwapDown(Piece p) {

		bool swapped = false;
		for (int i = 0;i < pieces.Length - 1;i++) {
			if (pieces[i] == p) {
				Piece temp = pieces[i + 1];
				//force round for consistency
				p.transform.SetPosY(p.targetY);
				temp.transform.SetPosY(temp.targetY);

				temp.targetY = p.transform.position.y;
				temp.SwapPartner = p;
				temp.Moving = true;
				
				p.targetY = temp.transform.position.y;
				p.SwapPartner = temp;
				p.Moving = true;

				allowInput = false;
				
				SwapInArray(p, temp);

				swapped = true;
				break;
			}
		}

		return swapped;
	}

	/// <summary>
	/// The array is left unchanged if either piece is absent, or if p1 and p2 are the same piece.
	/// </summary>
	private void SwapInArray(Piece p1, Piece p2) {
		int index1 = -1;
		int index2 = -1;
		for (int i = 0;i < pieces.Length;i++) {
			if (pieces[i] == p1) {
				index1 = i;
			}
			else if (pieces[i] == p2) {
				index2 = i;
			}
		}
		if (index1 != -1 && index2 != -1) {
			pieces[index1] = p2;
			pieces[index2] = p1;
		}
	}

	/// <summary>
	/// Runs when both swapped pieces have landed. A match detonates its pieces, plays MatchSound
	/// and calls board.MatchMade, calling ReleaseTheGoat as well when the match spans the whole
	/// column; input stays off. With no match, input returns and the pair moves back.
	/// </summary>
	public void SwapComplete(Piece p1, Piece p2) {
		// Does nothing for a column the board lists in StaleColumns.
		if (board.StaleColumns.Contains(this)) {
			Debug.Log("dang");
			return;
		}
		List<Piece> match;
		bool bMatched = false;
		
		if (TestMatch(out match)) {
			allowInput = false;
			for (int i = 0; i < match.Count; i++) {
				match[i].Detonate();
			}
			bMatched = true;
		}

		if (!bMatched) {
			allowInput = true;
			// The return trip sets no SwapPartner, so landing does not call SwapComplete again.
			p1.transform.SetPosY(p1.targetY);
			p2.transform.SetPosY(p2.targetY);
			p1.targetY = p2.transform.position.y;
			p2.targetY = p1.transform.position.y;
			p1.Moving = true;
			p2.Moving = true;
			
			SwapInArray(p1, p2);
			
		}
		else {

			if (GetComponent<AudioSource>() != null && MatchSound != null) {
				GetComponent<AudioSource>().PlayOneShot(MatchSound);
			}

			if (match.Count == pieces.Length) {
				board.ReleaseTheGoat();
			}
			
			touchingPiece = null;
			board.MatchMade();
		}
	}
	
	/// <summary>
	/// Swaps, tests and swaps back, so the array ends as it began. Matched pieces are appended to
	/// outMatch when one is given.
	/// </summary>
	private bool WouldMatch(Piece p1, Piece p2, List<Piece> outMatch = null) {
		SwapInArray(p1, p2);
		List<Piece> matches;
		bool bMatch =  TestMatch(out matches);
		if (bMatch && outMatch != null) {
			outMatch.AddRange(matches);
		}
		SwapInArray(p1, p2);
		return bMatch;
	}

	/// <summary>
	/// Returns -1 if swapping with the piece above would match, 1 if swapping with the piece below
	/// would, and 0 otherwise. The piece above is checked first.
	/// </summary>
	private int GetSwapDir(Piece p) {
		for (int i = 0;i < pieces.Length;i++) {
			if (pieces[i] == p) {
				if (i > 0 && WouldMatch(p, pieces[i-1])) {
					return -1;
				}
				if (i < pieces.Length - 1 && WouldMatch(p, pieces[i + 1])) {
					return 1;
				}
				return 0;
			}
		}
		return 0;
	}

}

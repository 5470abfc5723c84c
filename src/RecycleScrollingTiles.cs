/*
 * Scrolls a row of tiles left at the board's scrollSpeed times speedFactor. Each tile that passes
 * leftBoundary wraps to the far end, giving an endless strip.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtils;

public class RecycleScrollingTiles : MonoBehaviour {

	public ScrollingBoard board;
	public float speedFactor = 1;
	public GameObject tilePrefab;
	public int numTiles;
	public float leftBoundary;
	public List<GameObject> tiles;

	private float totalWidth;

	// Use this for initialization
	void Start () {
		// Lays tiles edge to edge from leftBoundary by renderer width, creating any that are
		// missing. totalWidth, the full row width, is the wrap distance.
		float newX = leftBoundary;
		totalWidth = 0;
		for (int i = 0;i < numTiles;i++) {
			if (tiles.Count < numTiles) {
				tiles.Add((GameObject)Instantiate(tilePrefab));
			}
			GameObject thisTile = tiles[i];
			thisTile.SetParent(transform);
			
			thisTile.transform.SetPosX(newX);
			newX += thisTile.GetComponent<Renderer>().bounds.size.x;
			totalWidth += thisTile.GetComponent<Renderer>().bounds.size.x;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (board.bPaused) {
			return;
		}
		Vector3 moveBy = new Vector3(-board.scrollSpeed * speedFactor * Time.smoothDeltaTime, 0, 0);


		for (int i = 0;i < tiles.Count;i++) {
			GameObject thisTile = tiles[i];


			
			thisTile.transform.Translate(moveBy);
			if (thisTile.transform.position.x < leftBoundary) {
				// Moving a tile by exactly the row width keeps the spacing between tiles
				// unchanged.
				thisTile.transform.SetPosX(thisTile.transform.position.x + totalWidth);
			}

		}
	}
}

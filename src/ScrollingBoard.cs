/*
 * Drives an endless scrolling column game. Update accelerates scrollSpeed and spawns a MatchColumn
 * at ColumnSpawnX once the last column has moved ColumnSpawnDist away, while that distance shrinks
 * over time. Columns are reused through the StaleColumns pool, which RecycleColumn refills.
 * MatchMade scores and ends the pre-game phase, EndGame records the high score and brakes the
 * scrolling, and ResumeGame restores the saved speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utils;
using UnityUtils;

public class ScrollingBoard : MonoBehaviour {

	public static ScrollingBoard Instance;

	public Bird bird;
	public float scrollSpeed = 1.0f;
	public float scrollAccel = 5.0f;
	public float leftBoundary = -10;
	public float BirdyBoundary = -3;
	public float ColumnSpawnDist = 10;
	/// <summary>
	/// Width of the first piece of the most recently initialised or spawned column; it is the lower
	/// limit for ColumnSpawnDist.
	/// </summary>
	float columnWidth = 1.0f;

	public float ColumnSpawnX = 10;
	/// <summary>
	/// Starts at -1 so the first Update always pushes the score to the label.
	/// </summary>
	int DisplayScore = -1;

	public List<MatchColumn> StaleColumns = new List<MatchColumn>();

	public MatchColumn StartColumn;
	public GameObject GoatBlaster;
	public GameObject GoatTitle;

	int _goatCnt;
	public int goatCount
	{
		// Negative counts clamp to zero, and GoatTitle is shown only while the count is non-zero.
		set
		{
			_goatCnt = value;
			if(_goatCnt <= 0)
				_goatCnt = 0;

			if(GoatTitle != null)
				GoatTitle.SetActive(_goatCnt != 0);
		}
		get
		{
			return _goatCnt;
		}
	}

	public List<MatchColumn> columns;
	public MatchColumn columnPrefab;

	public float spawnDistDecay = 0;
	[NonSerialized]
	public bool bInPreGame = true;

	[NonSerialized]
	public int Score;
	[NonSerialized]
	public int highscoreCur = 0;

	public NumberContainer lblScore;

	[NonSerialized]
	public bool bGameOver;
	[NonSerialized]
	public bool bPaused;
	public GameObject startDlg;
	public GameObject endDlg;


	float endScrollAccel;
	float endScrollSpeed;

	void Awake ()
	{
		Instance = this;

	}

	public int numInitialColumns = 10;
	public void DoInit ()
	{
		if (StartColumn != null) 
		{
			// The start column keeps its scene position and goes straight into the active list,
			// unlike pooled columns.
			InitColumn (StartColumn, false);
			columns.Add(StartColumn);
			StartColumn.FillColumn();

			StartColumn.bUpdate = true;

		}

		// Reset the stale columns, to prevent the same numbers from showing up, imo
		for(int ii=0; ii<StaleColumns.Count; ii++)
		{
				MatchColumn mc = StaleColumns[ii];
				InitColumn(mc);
				mc.FillColumn();
		}
	}

	public void PlayAgain()
	{
		if(AdManager.Instance.AdsVideoObject != null && AdManager.Instance.AdsEnabled)
				AdManager.Instance.AdsVideoObject.ShowVideoAd(false);
		
		DoInit();
	}

	void Start()
	{
		AdManager.Instance.ShowBannerAds();

		if (lblScore != null)
			lblScore.SetNumber(Score, false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(lblScore != null)
			lblScore.gameObject.SetActive(!bInPreGame && !bGameOver);

		if(bPaused)
			return;


		{
			// Scrolling keeps easing after game over so the negative acceleration set by EndGame
			// can stop it. For example, at speed 4 the acceleration is -4, so the speed reaches
			// zero in about one second and is clamped there.
			scrollSpeed += scrollAccel * Time.smoothDeltaTime;
			scrollSpeed = Mathf.Max (scrollSpeed, 0.0f);

			if(bGameOver)
				return;

			if (columns.Empty() == false) 
			{
				// A column spawns when the last one is more than ColumnSpawnDist left of the spawn
				// point. For example, with spawn X 10, last column at -0.5 and distance 10, the
				// gap is 10.5, so it spawns; at most one column spawns per frame.
				if (ColumnSpawnX - columns.Last().transform.position.x > ColumnSpawnDist) 
				{
					SpawnColumn();
				}
			}

			ColumnSpawnDist-= spawnDistDecay * Time.smoothDeltaTime;
			// The decaying gap never drops below one column width.
			ColumnSpawnDist = Mathf.Max(ColumnSpawnDist, columnWidth);
		}

		if(lblScore != null && Score != DisplayScore)
		{
			DisplayScore = Score;
			lblScore.SetNumber(Score, false);
		}

	}

	void SpawnColumn()
	{	
		// An empty pool is topped up with a fresh instance so the Pop below always has a column to
		// take.
		if (StaleColumns.Empty ()) 
		{
				MatchColumn mc = (MatchColumn)Instantiate(columnPrefab);
				InitColumn(mc);

			StaleColumns.Add (mc);
		}

		MatchColumn column = StaleColumns.Pop();
		column.bUpdate = true;
		column.allowInput = true;
		column.FillColumn();

		if(column.pieces.Empty() == false)
			columnWidth = column.pieces[0].GetComponent<Renderer>().bounds.size.x;

		column.gameObject.transform.SetPosX(ColumnSpawnX);

		columns.Add(column);
	}

	void InitColumn(MatchColumn mc, bool SetSpawnPos = true)
	{
		mc.board = this;

		if(mc.pieces.Empty() == false)
			columnWidth = mc.pieces[0].GetComponent<Renderer>().bounds.size.x;

		mc.gameObject.SetParent(transform);
		if(SetSpawnPos)
			mc.gameObject.transform.SetPosX(ColumnSpawnX);
	}

	/// <summary>
	/// The scene's start column is destroyed rather than pooled. Every other column is stopped,
	/// moved back to the spawn point, has its pieces reset and is returned to StaleColumns for
	/// reuse.
	/// </summary>
	public void RecycleColumn(MatchColumn column)
	{
		if (column == StartColumn) 
		{
			columns.Remove(column);

			column.gameObject.SetActive(false);
			Destroy(column.gameObject);
			return;
		}

		column.bUpdate = false;
		column.ColumnCleared = false;
		column.transform.SetPosX(ColumnSpawnX);
		column.PresetPieceIDs = new int[0];
		columns.Remove(column);

		for(int ii=0; ii<column.pieces.Length; ii++)
			column.pieces[ii].Reset(-1);
		
		StaleColumns.Add(column);
	}

	public void EndGame()
	{
		// Repeat calls are ignored, so the bird dies and the score is reported only once per game.
		if(bGameOver)
			return;
		
		if(bird != null)
			bird.Die();

		goatCount = 0;
		if(lblScore != null)
			lblScore.gameObject.SetActive(false);


		//high score reporting
		highscoreCur = PlayerPrefs.GetInt("high", 0);
		if(Score > highscoreCur)
		{
			highscoreCur = Score;
			PlayerPrefs.SetInt("high", highscoreCur);
			PlayerPrefs.Save();
		}



		GameServiceMgr.Instance.ReportScore(Score);


		bGameOver = true;

		if(endDlg != null)
			Instantiate(endDlg);

        // Speed and acceleration are saved for ResumeGame before the acceleration is set to minus
        // the current speed.
        endScrollAccel = scrollAccel;
        endScrollSpeed = scrollSpeed;

        scrollAccel = -scrollSpeed;
    }

    public void ResumeGame()
    {
        bGameOver = false;

        scrollSpeed = endScrollSpeed;
        scrollAccel = endScrollAccel;
    }

    public void Pause()
    {
        bPaused = true;
    }

    public void UnPause()
    {
        bPaused = false;
    }

    /// <summary>
    /// The first match starts the game: it counts as a point, logs a new game, unpauses and hides
    /// the start dialog.
    /// </summary>
    public void MatchMade()
    {
        Score++;

        if (bInPreGame)
        {
            Analytics.NewGame();

            bInPreGame = false;
            bPaused = false;

            if (startDlg != null)
                startDlg.SetActive(false);
        }
    }

	public void ReleaseTheGoat()
	{
		if(GoatBlaster != null)
		{
			GameObject goat = GameObject.Instantiate( GoatBlaster) as GameObject;
			goat.SetParent(transform);
		}
	}
}

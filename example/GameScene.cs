// The start's scene: what the game's scene holds, built in code, and the engine's part of a
// player's touch. Art is blank: renderers and colliders with a size.
using System;
using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Builds the whole game in code as one object graph: manager components, a board prefab with its
/// columns, bird, goat and game-over dialog, and a two-state flow that loads and shows boards. It
/// then plays for the player by setting Input and stepping Engine.Frame one fixed frame at a time.
/// </summary>
public class GameScene
{
    /// <summary>
    /// One step of every Run, Swipe and PlayAgain loop; 60 steps make one second.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    /// <summary>
    /// Set both on the piece prefab's layer and on each column's pieceLayer in MakeColumn, so the
    /// two always agree.
    /// </summary>
    const int PieceLayer = 8;
    /// <summary>
    /// Names the transition from "Play" back to "Load Board"; PlayAgain sends this same string, so
    /// both places must keep the same name.
    /// </summary>
    const string PlayAgainEvent = "PLAY AGAIN";

    public PlayMakerFSM Flow;
    public GameObject Managers;
    public ScrollingBoard BoardPrefab;
    public GameObject GameOverPrefab;

    /// <summary>
    /// Read from ScrollingBoard.Instance each time rather than kept from BoardPrefab; PrintScreen
    /// checks it for null before use.
    /// </summary>
    public ScrollingBoard Board { get { return ScrollingBoard.Instance; } }

    /// <summary>
    /// The state after the board loads: shows it, as the scene's activate action does.
    /// </summary>
    public class ShowBoard : FsmStateAction
    {
        /// <summary>
        /// Build gives this the very FsmGameObject that LoadBoard fills as outBoard, so the object
        /// LoadBoard stores is the one activated here.
        /// </summary>
        public FsmGameObject Board;

        /// <summary>
        /// Finishes at once, which makes "Play" a finished state; "Play" has no FINISHED
        /// transition, so the flow stays there until PlayAgainEvent.
        /// </summary>
        public override void OnEnter()
        {
            // Throws a NullReferenceException if nothing was stored in Board before "Play" is
            // entered.
            Board.Value.SetActive(true);
            Finish();
        }
    }

    public static GameScene Build(string dataFolder)
    {
        // Set before any object is built, so no component below can read the data path before it
        // points at dataFolder.
        Application.persistentDataPath = dataFolder;
        // The same -900 as each Bird's gravity in MakeBird.
        Engine.Gravity2D = new Vector2(0, -900);
        GameScene scene = new GameScene();
        scene.Managers = BuildManagers();
        // The game-over prefab comes back through the out parameter, and BuildBoard also stores it
        // as the board's endDlg.
        scene.BoardPrefab = BuildBoard(out scene.GameOverPrefab);

        GameObject flow = new GameObject("Flow");
        // Kept inactive while states are added; "Load Board" must stay the first state added,
        // since Fsm.Start enters States[0].
        flow.SetActive(false);
        scene.Flow = flow.AddComponent<PlayMakerFSM>();
        // The outBoard instance is shared with ShowBoard below, and FinishEvent's name matches the
        // "FINISHED" transition out of this state.
        LoadBoard load = new LoadBoard { boardPrefab = scene.BoardPrefab, outBoard = new FsmGameObject(), FinishEvent = new FsmEvent("FINISHED") };
        scene.Flow.Fsm.AddState("Load Board", load);
        scene.Flow.Fsm.AddState("Play", new ShowBoard { Board = load.outBoard });
        scene.Flow.Fsm.AddTransition("Load Board", "FINISHED", "Play");
        // Together with the transition above this closes a loop: each PLAY AGAIN goes back to
        // loading a board.
        scene.Flow.Fsm.AddTransition("Play", PlayAgainEvent, "Load Board");
        flow.SetActive(true);
        return scene;
    }

    /// <summary>
    /// One "Managers" object carries every manager component; it is built while inactive and
    /// activated only once the ad references are set.
    /// </summary>
    static GameObject BuildManagers()
    {
        GameObject managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<AppInit>();
        managers.AddComponent<Analytics>();
        managers.AddComponent<GameService>();
        managers.AddComponent<GameBoostManager>();
        managers.AddComponent<InAppPurchaseManager>();
        managers.AddComponent<PushNotificationManager>();
        AdManager ads = managers.AddComponent<AdManager>();
        // A 640 by 100 banner at y -900, left inactive; AdManager.ShowBannerAds turns it on only
        // while AdsEnabled.
        ads.Banner = Child(managers, "Banner", 0, -900);
        ads.Banner.AddComponent<MeshRenderer>().size = new Vector3(640, 100, 1);
        ads.Banner.SetActive(false);
        ads.AdsVideoObject = managers.AddComponent<AdsVideoManager>();
        // Read from the program's own folder; a missing LocalAdParameters.json makes
        // File.ReadAllText throw FileNotFoundException, and Build fails.
        ads.AdsVideoObject.LocalAdParameters = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "LocalAdParameters.json")));

        GameObject houseAd = Engine.NewPrefab("HouseAd");
        houseAd.AddComponent<MeshRenderer>().size = new Vector3(640, 960, 1);
        // The countdown is a child of the house ad, so the root that CountdownTimer hides at zero
        // is this house-ad object.
        GameObject countdown = Child(houseAd, "Countdown", 0, 400);
        countdown.AddComponent<tk2dTextMesh>();
        countdown.AddComponent<CountdownTimer>();
        ads.AdsVideoObject.OfflineAdReference = houseAd;
        managers.SetActive(true);
        return managers;
    }

    static ScrollingBoard BuildBoard(out GameObject gameOver)
    {
        GameObject piece = Engine.NewPrefab("Piece");
        piece.layer = PieceLayer;
        piece.AddComponent<tk2dSprite>();
        piece.AddComponent<MeshRenderer>().size = new Vector3(160, 160, 1);
        piece.AddComponent<Collider>().size = new Vector3(160, 160, 1);
        piece.AddComponent<Piece>();

        GameObject columnPrefab = Engine.NewPrefab("Column");
        MakeColumn(columnPrefab, piece.GetComponent<Piece>());

        GameObject boardObject = Engine.NewPrefab("Board");
        ScrollingBoard board = boardObject.AddComponent<ScrollingBoard>();
        board.scrollSpeed = 60;
        board.scrollAccel = 1.5f;
        board.leftBoundary = -900;
        board.BirdyBoundary = -300;
        board.ColumnSpawnX = 900;
        board.ColumnSpawnDist = 480;
        board.spawnDistDecay = 4;
        board.columnPrefab = columnPrefab.GetComponent<MatchColumn>();
        // The start column sits at x 300, while the three pooled columns below all start at x 900,
        // the same as ColumnSpawnX; each is a separate object with its own MatchColumn.
        board.StartColumn = MakeColumn(Child(boardObject, "StartColumn", 300, 830), piece.GetComponent<Piece>());
        for (int i = 0; i < 3; i++)
        {
            board.StaleColumns.Add(MakeColumn(Child(boardObject, "PooledColumn", 900, 830), piece.GetComponent<Piece>()));
        }

        GameObject bird = Child(boardObject, "Bird", -400, 400);
        board.bird = MakeBird(bird);

        board.lblScore = Child(boardObject, "Score", 0, 900).AddComponent<NumberContainer>();
        board.lblScore.gameObject.AddComponent<tk2dTextMesh>();
        board.lblScore.FormatString = "0";
        board.startDlg = Child(boardObject, "StartDialog", 0, 0);
        board.startDlg.AddComponent<tk2dTextMesh>().text = "Swipe a gem up or down to make three in a row";
        board.GoatTitle = Child(boardObject, "GoatTitle", 0, 700);
        board.GoatTitle.AddComponent<tk2dTextMesh>().text = "GOAT!";
        board.GoatTitle.SetActive(false);

        GameObject tile = Engine.NewPrefab("Tile");
        tile.AddComponent<MeshRenderer>().size = new Vector3(600, 1000, 1);
        RecycleScrollingTiles tiles = Child(boardObject, "Background", 0, 0).AddComponent<RecycleScrollingTiles>();
        tiles.board = board;
        tiles.speedFactor = 0.5f;
        tiles.tilePrefab = tile;
        tiles.numTiles = 4;
        tiles.leftBoundary = -1000;

        GameObject goat = Engine.NewPrefab("Goat");
        goat.transform.position = new Vector3(0, 400, 0);
        // MakeBird also gives the goat a Bird with the same body, sounds and gravity; the returned
        // Bird is not kept.
        MakeBird(goat);
        Goat goatScript = goat.AddComponent<Goat>();
        goatScript.goatEnterSound = new AudioClip("goat in");
        goatScript.goatExitSound = new AudioClip("goat out");
        PlayMakerFSM goatFsm = goat.AddComponent<PlayMakerFSM>();
        // "Smash" is added first, so the goat's FSM starts there; having no actions, it counts as
        // finished at once, yet with no FINISHED transition only a "Done" event moves it to
        // "Leave".
        goatFsm.Fsm.AddState("Smash");
        goatFsm.Fsm.AddState("Leave");
        goatFsm.Fsm.AddTransition("Smash", "Done", "Leave");
        board.GoatBlaster = goat;

        gameOver = BuildGameOver();
        board.endDlg = gameOver;
        return board;
    }

    static MatchColumn MakeColumn(GameObject go, Piece piece)
    {
        go.AddComponent<AudioSource>();
        MatchColumn column = go.AddComponent<MatchColumn>();
        column.PiecePrefab = piece;
        // Swipe drags swipeMag + 1, which is 41 units with this 40.
        column.swipeMag = 40;
        column.swapSpeed = 1200;
        column.pieceLayer = PieceLayer;
        column.SwapSound = new AudioClip("swap");
        column.MatchSound = new AudioClip("match");
        return column;
    }

    static Bird MakeBird(GameObject go)
    {
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<tk2dSpriteAnimator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<MeshRenderer>().size = new Vector3(100, 80, 1);
        Bird bird = go.AddComponent<Bird>();
        bird.gravity = -900;
        bird.flapY = 300;
        bird.FlapSound = new AudioClip("flap");
        bird.DieSound = new AudioClip("die");
        bird.HitGroundSound = new AudioClip("hit ground");
        bird.HitColumnSound = new AudioClip("hit column");
        return bird;
    }

    static GameObject BuildGameOver()
    {
        GameObject dialog = Engine.NewPrefab("GameOver");
        dialog.AddComponent<AudioSource>();
        Dlg dlg = dialog.AddComponent<Dlg>();
        dlg.introSound = new AudioClip("dialog in");
        dlg.outroSound = new AudioClip("dialog out");
        GameOverDlg over = dialog.AddComponent<GameOverDlg>();
        over.score = Number(dialog, "Score", 100);
        over.highScore = Number(dialog, "Best", 0);
        over.medal = Child(dialog, "Medal", -200, 50).AddComponent<tk2dSprite>();
        over.medal.gameObject.SetActive(false);
        over.DisableAdsButton = Child(dialog, "RemoveAds", -150, -200);
        over.DisableAdsButton.AddComponent<tk2dUIItem>();
        GameObject push = Child(dialog, "Push", 150, -200);
        push.AddComponent<tk2dUIItem>();
        // Child sets world positions, so PushText sits at the same point as its Push parent, (150,
        // -200).
        over.PushEnableText = Child(push, "PushText", 150, -200).AddComponent<tk2dTextMesh>();
        return dialog;
    }

    static NumberContainer Number(GameObject parent, string name, float y)
    {
        GameObject go = Child(parent, name, 0, y);
        go.AddComponent<tk2dTextMesh>();
        NumberContainer number = go.AddComponent<NumberContainer>();
        number.FormatString = "0";
        return number;
    }

    /// <summary>
    /// A child placed at a world position, parented before it gets any component.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        // The object is parented before the position is set, and the position written is the world
        // one, so x and y place it in the world whatever the parent's position.
        go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    public void Run(float seconds)
    {
        // Runs round(seconds / FrameTime) frames: 2 s gives 120, 0.01 s gives round(0.6) = 1, and
        // 0.008 s gives round(0.48) = 0, so a very short wait runs no frame at all.
        for (int i = 0; i < (int)Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// The column nearest the bird that still takes input, or null.
    /// </summary>
    public MatchColumn NearestColumn()
    {
        MatchColumn nearest = null;
        foreach (MatchColumn column in Board.columns)
        {
            // Keeps the lowest x among columns that allow input; a tie keeps the first one seen,
            // and no such column leaves null.
            if (column.allowInput && (nearest == null || column.transform.position.x < nearest.transform.position.x))
            {
                nearest = column;
            }
        }
        return nearest;
    }

    /// <summary>
    /// A finger on the column's piece, dragged up or down past swipeMag and lifted; then frames
    /// until the pieces settle.
    /// </summary>
    public void Swipe(MatchColumn column, int piece, bool up)
    {
        Vector3 at = column.pieces[piece].transform.position;
        // The finger presses on the piece for one frame and moves one frame later.
        Input.mousePosition = at;
        Input.mouseHeld = true;
        Engine.Frame(FrameTime);
        // One unit past swipeMag, so the drag is strictly longer than it (41 with swipeMag 40) in
        // the chosen direction.
        Input.mousePosition = at + new Vector3(0, up ? column.swipeMag + 1 : -column.swipeMag - 1, 0);
        Engine.Frame(FrameTime);
        Input.mouseHeld = false;
        // && binds before ||, so this reads (i < 300 && some piece Moving) || i == 0: the first
        // frame, which delivers the release, always runs, and at most 300 frames (5 s) wait for
        // the pieces to stop.
        for (int i = 0; i < 300 && Array.Exists(column.pieces, p => p.Moving) || i == 0; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// The game-over dialog's play-again, as the scene's flow does it: the finished board's
    /// PlayAgain (a video or the house ad when one is due), that board and the dialog destroyed,
    /// and the flow back to "Load Board"; then frames until the new board shows.
    /// </summary>
    public void PlayAgain(GameOverDlg dialog)
    {
        // Called first, while Board still refers to the finished board, before that board and the
        // dialog are destroyed.
        Board.PlayAgain();
        UnityEngine.Object.Destroy(dialog.gameObject);
        UnityEngine.Object.Destroy(Board.gameObject);
        // If Load Board finishes inside this call, the flow is already in "Play" and the loop
        // below runs no frame; otherwise the loop gives up after 600 frames (10 s).
        Flow.SendEvent(PlayAgainEvent);
        for (int i = 0; i < 600 && Flow.ActiveStateName != "Play"; i++)
        {
            Engine.Frame(FrameTime);
        }
    }
}

/*
 * Drives the board of a built game scene through its rules: loading and the pre-game pause, how
 * columns are filled and matched, swipes, scrolling and recycling of columns, the bird, the
 * game-over path and the scrolling background. Most tests start from World.Loaded, which runs the
 * scene two seconds into pre-game, or World.Playing, which also ends pre-game with a match.
 * World.Fill and World.NearMatch pin a column's piece ids so outcomes are fixed. Time moves only
 * through scene.Run, Engine.Frame or World.RunUntil, so each assertion reflects the exact
 * simulated seconds before it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// After one second the flow is still in Load Board, with the board hidden and paused and
    /// holding only the start column; it and every stale column have six pieces. Another 0.6
    /// seconds takes the flow to Play with the board shown.
    /// </summary>
    [Fact]
    public void LoadBoardFillsAPausedHiddenBoardAndFinishesAfterMinTime()
    {
        GameScene scene = GameScene.Build(World.Fresh());
        scene.Run(1f);
        ScrollingBoard board = scene.Board;
        Assert.Equal("Load Board", scene.Flow.ActiveStateName);
        Assert.False(board.gameObject.activeSelf);
        Assert.True(board.bPaused);
        Assert.Equal(board.StartColumn, Assert.Single(board.columns));
        Assert.All(board.StaleColumns.Prepend(board.StartColumn), c => Assert.Equal(6, c.pieces.Length));
        scene.Run(0.6f);
        Assert.Equal("Play", scene.Flow.ActiveStateName);
        Assert.True(board.gameObject.activeInHierarchy);
    }

    [Fact]
    public void FillColumnMakesOneRunOfFourWithAGapAndNoMatch()
    {
        MatchColumn column = World.Loaded().Board.StartColumn;
        // Random fills are checked 40 times because a single fill could pass by chance.
        for (int i = 0; i < 40; i++)
        {
            column.FillColumn();
            Assert.False(column.TestMatch(out List<Piece> none));
            int[] ids = column.pieces.Select(p => p.id).ToArray();
            // With six pieces, a four-long window can start at 0, 1 or 2. It qualifies when its
            // two ends share an id and exactly one middle piece does, as in 2,2,1,2, which is one
            // swap away from three in a row.
            Assert.Contains(Enumerable.Range(0, 3), start => ids[start] == ids[start + 3]
                && (ids[start + 1] == ids[start]) != (ids[start + 2] == ids[start]));
            Assert.True(column.GetTargetY(out float top, out float bottom));
        }
    }

    [Fact]
    public void PresetIdsOfFullLengthAreUsedWithTheirSprites()
    {
        // Six preset ids, the column's full length, are used as given, and ids 0 to 3 pick the
        // four gem sprites checked below.
        MatchColumn column = World.Fill(World.Loaded().Board.StartColumn, 0, 1, 2, 3, 0, 1);
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, column.pieces.Select(p => p.id));
        Assert.Equal(new[] { "gem_blue", "gem_purple", "gem_red", "gem_yellow" },
            column.pieces.Take(4).Select(p => p.GetComponent<tk2dSprite>().spriteName));
        // Consecutive pieces sit 165 units apart, each below the one before.
        Assert.Equal(-165f, column.pieces[1].transform.position.y - column.pieces[0].transform.position.y);
    }

    [Fact]
    public void SwipeThatMatchesScoresAndEndsThePreGame()
    {
        GameScene scene = World.Loaded();
        int games = Analytics.gameCount;
        AudioSource.Played.Clear();
        // NearMatch gives 0,1,0,0,2,3. Swiping piece 0 down swaps it with piece 1 to give
        // 1,0,0,0,2,3, so pieces 1 to 3 clear and score one point.
        scene.Swipe(World.NearMatch(scene.Board.StartColumn), 0, false);
        ScrollingBoard board = scene.Board;
        Assert.Equal(new[] { false, true, true, true, false, false }, board.StartColumn.pieces.Select(p => p.Cleared));
        Assert.Equal(1, board.Score);
        // That first match ends pre-game: the board is unpaused, the start dialog is hidden, one
        // more game is counted and the match sound plays first.
        Assert.False(board.bInPreGame || board.bPaused || board.startDlg.activeSelf);
        Assert.Equal(games + 1, Analytics.gameCount);
        Assert.Equal("match", AudioSource.Played[0]);
    }

    [Fact]
    public void SwipeWithoutMatchSlidesBackAndGivesInputBack()
    {
        GameScene scene = World.Loaded();
        MatchColumn column = World.NearMatch(scene.Board.StartColumn);
        Piece top = column.pieces[0];
        float y = top.transform.position.y;
        AudioSource.Played.Clear();
        // Swiping piece 4 up would give 0,1,0,2,0,3, which has no run of three. So the swap is
        // undone, ids and positions return, input is allowed again and only the swap sound plays.
        scene.Swipe(column, 4, true);
        Assert.Equal(new[] { 0, 1, 0, 0, 2, 3 }, column.pieces.Select(p => p.id));
        Assert.Equal(y, top.transform.position.y);
        Assert.True(column.allowInput);
        Assert.Equal(0, scene.Board.Score);
        Assert.Equal(new[] { "swap" }, AudioSource.Played);
    }

    [Fact]
    public void SwipeOnTheTopPieceUpwardsSwapsNothing()
    {
        GameScene scene = World.Loaded();
        MatchColumn column = World.NearMatch(scene.Board.StartColumn);
        // Piece 0 has no neighbour above it, so nothing moves and input stays allowed.
        scene.Swipe(column, 0, true);
        Assert.Equal(new[] { 0, 1, 0, 0, 2, 3 }, column.pieces.Select(p => p.id));
        Assert.True(column.allowInput);
    }

    [Fact]
    public void TestMatchCountsRunsOfThreeBrokenByColourOrEmptySlots()
    {
        MatchColumn column = World.Loaded().Board.StartColumn;
        // 2,2,2,1,1,1 holds two runs, so all six pieces are reported.
        Assert.True(World.Fill(column, 2, 2, 2, 1, 1, 1).TestMatch(out List<Piece> both));
        Assert.Equal(6, both.Count);
        // 2,2,1,2,1,1 has no three equal ids in a row.
        Assert.False(World.Fill(column, 2, 2, 1, 2, 1, 1).TestMatch(out List<Piece> none));
        // Resetting piece 1 to -1 empties it, turning 3,3,3,3,0,0 into 3,-1,3,3,0,0, which no
        // longer matches.
        World.Fill(column, 3, 3, 3, 3, 0, 0).pieces[1].Reset(-1);
        Assert.False(column.TestMatch(out none));
    }

    [Fact]
    public void ColumnsScrollFasterSpawnAndGoBackToThePool()
    {
        GameScene scene = World.Playing();
        ScrollingBoard board = scene.Board;
        board.BirdyBoundary = -5000;
        float speed = board.scrollSpeed;
        MatchColumn start = board.StartColumn;
        // One frame into play a second column spawns just inside x 900. Within a second the scroll
        // speed has grown and the start column has passed x 300.
        scene.Run(GameScene.FrameTime);
        Assert.Equal(2, board.columns.Count);
        Assert.InRange(board.columns[1].transform.position.x, 880f, 900f);
        scene.Run(1f);
        Assert.True(board.scrollSpeed > speed);
        Assert.True(start.transform.position.x < 300);
        // The start column ends up destroyed. The next column is instead returned to the stale
        // pool, stopped, placed at x 900 and emptied to id -1.
        World.RunUntil(scene, () => start == null);
        MatchColumn first = board.columns[0];
        World.RunUntil(scene, () => board.StaleColumns.Contains(first));
        Assert.False(first.bUpdate);
        Assert.Equal(900f, first.transform.position.x);
        Assert.All(first.pieces, p => Assert.Equal(-1, p.id));
        // Up to 200 seconds are allowed for the spawn distance to settle at 160. After that, the
        // newest column sits to the right of the one before it by no more than 200 units.
        World.RunUntil(scene, () => board.ColumnSpawnDist == 160f, 200);
        MatchColumn last = board.columns.Last(), before = board.columns[board.columns.Count - 2];
        Assert.InRange(before.transform.position.x - last.transform.position.x, -200f, 0f);
    }

    [Fact]
    public void UnmatchedColumnAtTheBirdEndsTheGameAndTheBoardStops()
    {
        GameScene scene = World.Playing();
        ScrollingBoard board = scene.Board;
        // With no match, a column reaching the bird ends the game. The bird's body wakes with
        // gravity 1, the score of 1 from World.Playing is stored as both high and pending score,
        // and the game-over dialog appears.
        World.RunUntil(scene, () => board.bGameOver);
        Rigidbody2D body = board.bird.GetComponent<Rigidbody2D>();
        Assert.True(body.IsAwake && body.gravityScale == 1);
        Assert.Equal(1, PlayerPrefs.GetInt("high"));
        Assert.Equal(1, PlayerPrefs.GetInt("pendingscore"));
        Assert.NotNull(Object.FindObjectOfType<GameOverDlg>());
        float endSpeed = board.scrollSpeed;
        // 1.5 seconds later the board has stopped scrolling. ResumeGame restores the speed it had
        // at game over and clears the game-over flag.
        scene.Run(1.5f);
        Assert.Equal(0f, board.scrollSpeed);
        board.ResumeGame();
        Assert.Equal(endSpeed, board.scrollSpeed);
        Assert.False(board.bGameOver);
    }

    [Fact]
    public void HighScoreIsKeptUnlessBeaten()
    {
        // A saved high of 5 beats the final score of 3, so both it and the pending score of 7 stay
        // as stored.
        string folder = World.Fresh();
        PlayerPrefs.SetInt("high", 5);
        PlayerPrefs.SetInt("pendingscore", 7);
        PlayerPrefs.Save();
        ScrollingBoard board = World.Loaded(folder).Board;
        board.Score = 3;
        board.EndGame();
        Assert.Equal(5, board.highscoreCur);
        Assert.Equal(5, PlayerPrefs.GetInt("high"));
        Assert.Equal(7, PlayerPrefs.GetInt("pendingscore"));
    }

    [Fact]
    public void BirdFlapsTowardTheNextRunAndTilts()
    {
        GameScene scene = World.Playing();
        Bird bird = scene.Board.bird;
        // Ids 0,1,2,1,1,3 put a gapped run on pieces 1 to 4, so the bird aims one eighth of the
        // way up from piece 4 to piece 1. For example, y 200 and -295 give -295 + 495 / 8 =
        // -233.125.
        MatchColumn next = World.Fill(scene.Board.StartColumn, 0, 1, 2, 1, 1, 3);
        AudioSource.Played.Clear();
        scene.Run(1f);
        float top = next.pieces[1].transform.position.y, bottom = next.pieces[4].transform.position.y;
        Assert.Equal(bottom + (top - bottom) / 8f, bird.targetY);
        // The bird gets there by flapping: the sound and animation play, its tilt stays within its
        // limits and its height within 200 units of the run.
        Assert.Contains("flap", AudioSource.Played);
        Assert.True(bird.GetComponent<tk2dSpriteAnimator>().timesPlayed > 0);
        Assert.InRange(bird.transform.eulerAngles.z, bird.minRot, bird.maxRot);
        Assert.InRange(bird.transform.position.y, bottom - 200, top + 200);
    }

    [Fact]
    public void BirdCollisionsSoundAboveSpeedTwo()
    {
        Bird bird = World.Loaded().Board.bird;
        GameObject curb = new GameObject("Curb"), column = new GameObject("Column");
        AudioSource.Played.Clear();
        // A relative speed of 2 on the curb is silent while a speed of 3 sounds. The hit object's
        // name picks the ground or the column sound.
        bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(2, 0), gameObject = curb });
        bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0, 3), gameObject = curb });
        bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0, 3), gameObject = column });
        Assert.Equal(new[] { "hit ground", "hit column" }, AudioSource.Played);
    }

    [Fact]
    public void WholeColumnMatchReleasesTheGoatThatSmashesAndLeaves()
    {
        GameScene scene = World.Loaded();
        ScrollingBoard board = scene.Board;
        // Ids 0,0,1,0,1,1 with piece 2 swiped down become 0,0,0,1,1,1. The whole column matches,
        // and the goat appears two frames later under the board with its title shown.
        scene.Swipe(World.Fill(board.StartColumn, 0, 0, 1, 0, 1, 1), 2, false);
        scene.Run(GameScene.FrameTime * 2);
        Goat goat = Object.FindObjectOfType<Goat>();
        Assert.True(board.GoatTitle.activeSelf);
        Assert.Equal(board.transform, goat.transform.parent);
        PlayMakerFSM fsm = goat.GetComponent<PlayMakerFSM>();
        // By the time the goat's FSM reaches Leave, it has added one point per smashed column to
        // the swipe's one. Its title is hidden again, and every column left of x 0 is cleared
        // without ending the game.
        World.RunUntil(scene, () => fsm.ActiveStateName == "Leave");
        Assert.Equal(1 + goat.numColumnsToSmash, board.Score);
        Assert.False(board.GoatTitle.activeSelf);
        Assert.All(board.columns.Where(c => c.transform.position.x < 0), c => Assert.True(c.ColumnCleared && c.Cleared()));
        Assert.False(board.bGameOver);
    }

    [Fact]
    public void BackgroundTilesScrollAtTheirFactorAndWrap()
    {
        ScrollingBoard board = World.Loaded().Board;
        RecycleScrollingTiles tiles = board.GetComponentInChildren<RecycleScrollingTiles>();
        // Four tiles 600 apart span 2400 units, the wrap distance. Each moves at half the board's
        // speed, so after 0.5 seconds tile 1 is at -400 minus speed times 0.25. Tile 0, now past
        // the left end, has jumped 2400 to the right.
        Assert.Equal(new[] { -1000f, -400f, 200f, 800f }, tiles.tiles.Select(t => t.transform.position.x));
        board.UnPause();
        Engine.Frame(0.5f);
        float speed = board.scrollSpeed;
        Assert.Equal(-400f - speed * 0.5f * 0.5f, tiles.tiles[1].transform.position.x, 2);
        Assert.Equal(-1000f - speed * 0.5f * 0.5f + 2400f, tiles.tiles[0].transform.position.x, 2);
        // Moving the parent to -700 shifts tile 1 by -700 as well, to -1100 less its scroll. That
        // takes it past the wrap point on the next frame, so it too jumps 2400 units.
        tiles.transform.position = new Vector3(-700, 0, 0);
        Engine.Frame(0.5f);
        Assert.Equal(-1100f - (speed + board.scrollSpeed) * 0.5f * 0.5f + 2400f, tiles.tiles[1].transform.position.x, 2);
    }
}

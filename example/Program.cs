// The start: builds the scene, runs it at 60 frames a second and takes a player's commands from
// standard input, printing the screen as text after each one.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Drives the scene from standard input. Each non-blank line is echoed and run as one command, then
/// followed by either its error text or a fresh screen; the loop ends when input ends.
/// </summary>
public static class Program
{
    const string Help = "commands: swipe N up|down, wait S, press removeads|push|playagain";

    public static void Main(string[] args)
    {
        // Only exactly two arguments of the form --data PATH change the folder; any other
        // arguments fall back to example-data, which GetFullPath resolves against the current
        // directory.
        string data = args.Length == 2 && args[0] == "--data" ? args[1] : "example-data";
        GameScene scene = GameScene.Build(Path.GetFullPath(data));
        // Runs 120 frames first, so the opening screen shows the game after two seconds of play.
        scene.Run(2f);
        Console.WriteLine("gems: B blue, P purple, R red, Y yellow, * cleared; piece 0 is the top one");
        Console.WriteLine(Help);
        PrintScreen(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits on spaces only and drops empty entries, so "swipe  2   up" gives three words;
            // a blank line is skipped without echo.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            string error = Command(scene, words);
            if (error != null)
                Console.WriteLine(error);
            else
                PrintScreen(scene);
        }
    }

    /// <summary>
    /// Returns null when the command ran and the message to print otherwise; each case checks its
    /// words before it touches the scene.
    /// </summary>
    static string Command(GameScene scene, string[] words)
    {
        switch (words[0])
        {
            case "swipe":
                // Looked up before the usage check; the piece range below is checked against this
                // same column's pieces.
                MatchColumn column = scene.NearestColumn();
                if (words.Length != 3 || !int.TryParse(words[1], out int piece) || (words[2] != "up" && words[2] != "down"))
                    return "usage: swipe N up|down";
                if (column == null)
                    return "no column takes input now";
                if (piece < 0 || piece >= column.pieces.Length)
                    return "the column has pieces 0 to " + (column.pieces.Length - 1);
                scene.Swipe(column, piece, words[2] == "up");
                return null;
            case "wait":
                // Parsed with float.TryParse in the current culture; a value below 0 or above 600
                // seconds is refused, so one wait runs at most 36000 frames.
                if (words.Length != 2 || !float.TryParse(words[1], out float seconds) || seconds < 0 || seconds > 600)
                    return "usage: wait S (seconds, 0 to 600)";
                scene.Run(seconds);
                return null;
            case "press":
                GameOverDlg dialog = UnityEngine.Object.FindObjectOfType<GameOverDlg>();
                if (words.Length != 2 || (words[1] != "removeads" && words[1] != "push" && words[1] != "playagain"))
                    return "usage: press removeads|push|playagain";
                if (dialog == null)
                    return "no game-over dialog is open";
                if (words[1] == "playagain")
                {
                    scene.PlayAgain(dialog);
                    return null;
                }
                // Calls the dialog's method by name: "push" reaches EnablePushMessages and
                // "removeads" reaches DisableAds_ButtonClicked; one frame then runs before the
                // screen is printed.
                dialog.gameObject.SendMessage(words[1] == "push" ? "EnablePushMessages" : "DisableAds_ButtonClicked");
                scene.Run(GameScene.FrameTime);
                return null;
            default:
                return "unknown command; " + Help;
        }
    }

    static void PrintScreen(GameScene scene)
    {
        ScrollingBoard board = scene.Board;
        // The board stays inactive until the flow's ShowBoard activates it, so this also covers
        // the time Load Board takes.
        if (board == null || !board.gameObject.activeInHierarchy)
        {
            Console.WriteLine("loading...");
            return;
        }
        // Game over is tested before pre-game, so it wins when both flags are set.
        string state = board.bGameOver ? "game over" : board.bInPreGame ? "pre-game" : "playing";
        Console.WriteLine("score " + board.Score + " | " + state + " | bird height " + (int)board.bird.transform.position.y);
        foreach (MatchColumn column in board.columns)
        {
            List<string> gems = new List<string>();
            foreach (Piece p in column.pieces)
                gems.Add(p.Cleared ? "*" : p.GetComponent<tk2dSprite>().spriteName.Substring(4, 1).ToUpper());
            Console.WriteLine("  column x " + ((int)column.transform.position.x).ToString().PadLeft(5) + ": " + string.Join(" ", gems));
        }
        if (board.GoatTitle.activeInHierarchy)
            Console.WriteLine("  GOAT!");
        GameOverDlg dialog = UnityEngine.Object.FindObjectOfType<GameOverDlg>();
        if (dialog != null)
        {
            Console.WriteLine("  GAME OVER  score " + dialog.score.GetComponent<tk2dTextMesh>().text
                + "  best " + dialog.highScore.GetComponent<tk2dTextMesh>().text
                + "  medal " + (dialog.medal.gameObject.activeSelf ? dialog.medal.spriteName : "none")
                + "  [remove ads]" + (dialog.DisableAdsButton.activeSelf ? " shown" : " hidden")
                + "  [push " + dialog.PushEnableText.text + "]  [play again]");
        }
        CountdownTimer houseAd = UnityEngine.Object.FindObjectOfType<CountdownTimer>();
        if (houseAd != null)
            Console.WriteLine("  house ad: " + houseAd.SecondsLeft + "s");
        if (AudioSource.Played.Count > 0)
            Console.WriteLine("  sounds: " + string.Join(", ", AudioSource.Played));
        // Emptied after each full print, so the next screen lists only the sounds played since.
        // The loading return above skips this, so sounds keep building up until a board shows.
        AudioSource.Played.Clear();
    }
}

// Stand-in for the MobileAppTracker tracking service: logs each event it is sent.
using UnityEngine;

public static class MobileAppTracker
{
    public static string LastEvent { get; private set; }

    public static void trackGameOver(int gameCount, int score, bool leaderboardOpened)
    {
        LastEvent = "game over: game " + gameCount + ", score " + score + ", leaderboard " + leaderboardOpened;
        Debug.Log("[tracking] " + LastEvent);
    }
}

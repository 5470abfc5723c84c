// Stand-in for the AdColony video ad network: no video is ever filled, unless a test adds a zone
// to FilledZones; showing a video raises the started and finished events.
using System;
using System.Collections.Generic;

public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool adShown);

    public static event VideoStartedDelegate OnVideoStarted;
    public static event VideoFinishedDelegate OnVideoFinished;

    /// <summary>For tests only: zones that have a video.</summary>
    public static readonly HashSet<string> FilledZones = new HashSet<string>();

    /// <summary>The zones of the last Configure.</summary>
    public static string[] ConfiguredZones { get; private set; }

    public static void Configure(string version, string appId, params string[] zoneIds)
    {
        ConfiguredZones = zoneIds;
    }

    public static bool IsVideoAvailable(string zoneId) { return FilledZones.Contains(zoneId); }

    public static void ShowVideoAd(string zoneId)
    {
        if (OnVideoStarted != null) OnVideoStarted();
        if (OnVideoFinished != null) OnVideoFinished(true);
    }
}

/*
 * Checks the services around the board: the score label and counting numbers, the game-over dialog
 * with its medal, remove-ads and push toggles, house and video ads, remote configuration, game
 * counts and pending scores, and the platform switch. Tests build scenes through World and end
 * games through the GameOver helper. When a value must survive a relaunch, they call Engine.Reset
 * and load a new scene on the same folder. World.Fresh resets static switches such as the purchase
 * flag and filled ad zones, so tests that set them rely on running one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using WildTangent.GameBoost;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Sets the score, ends the game and runs one second, so the game-over dialog exists before it
    /// is looked up.
    /// </summary>
    static GameOverDlg GameOver(GameScene scene, int score)
    {
        scene.Board.Score = score;
        scene.Board.EndGame();
        scene.Run(1f);
        return Object.FindObjectOfType<GameOverDlg>();
    }

    static string Text(Component c) { return c.GetComponent<tk2dTextMesh>().text; }

    [Fact]
    public void ScoreLabelShowsTheScoreOnlyWhilePlaying()
    {
        GameScene scene = World.Loaded();
        Assert.False(scene.Board.lblScore.gameObject.activeSelf);
        scene.Swipe(World.NearMatch(scene.Board.StartColumn), 0, false);
        scene.Run(GameScene.FrameTime);
        Assert.True(scene.Board.lblScore.gameObject.activeSelf);
        Assert.Equal("1", Text(scene.Board.lblScore));
    }

    [Fact]
    public void NumberCountsTowardItsTargetOverAnimTimeOrAtOnce()
    {
        World.Fresh();
        GameObject go = new GameObject("number");
        go.AddComponent<tk2dTextMesh>();
        NumberContainer number = go.AddComponent<NumberContainer>();
        number.FormatString = "0";
        // The count is animated: at 0.25 seconds it reads 50, half of 100, and by 0.55 seconds it
        // has reached 100 exactly. Passing false sets 7 at once.
        number.SetNumber(100);
        Engine.Frame(0.25f);
        Assert.Equal("50", Text(number));
        Engine.Frame(0.3f);
        Assert.Equal("100", Text(number));
        Assert.Equal(100f, number.CurValue);
        number.SetNumber(7, false);
        Assert.Equal("7", Text(number));
    }

    /// <summary>
    /// Medals start at 10 for bronze, 20 for silver and 30 for gold, and 9 gets none. With a fresh
    /// folder the high score equals the score.
    /// </summary>
    [Theory]
    [InlineData(9, null)]
    [InlineData(10, "bronze")]
    [InlineData(20, "silver")]
    [InlineData(30, "gold")]
    public void GameOverDialogShowsScoresMedalAdsButtonAndPush(int score, string medal)
    {
        GameOverDlg dialog = GameOver(World.Loaded(), score);
        Assert.Equal(score.ToString(), Text(dialog.score));
        Assert.Equal(score.ToString(), Text(dialog.highScore));
        Assert.Equal(medal, dialog.medal.gameObject.activeSelf ? dialog.medal.spriteName : null);
        Assert.True(dialog.DisableAdsButton.activeSelf);
        Assert.Equal("ON", dialog.PushEnableText.text);
        // Destroying the dialog and running one frame leaves the last tracking event carrying the
        // score.
        Object.Destroy(dialog.gameObject);
        Engine.Frame(GameScene.FrameTime);
        Assert.Contains("score " + score, MobileAppTracker.LastEvent);
    }

    [Fact]
    public void RemoveAdsChangesNothingUnpaidAndRemovesThemWhenPaid()
    {
        GameScene scene = World.Loaded();
        GameOverDlg dialog = GameOver(scene, 1);
        AdManager ads = AdManager.Instance;
        Assert.True(ads.Banner.activeSelf);
        // Without a successful purchase the click changes nothing. Once purchases succeed, the
        // ads, banner and button go away, the push toggle moves to x 0 and the choice is saved as
        // 0.
        dialog.gameObject.SendMessage("DisableAds_ButtonClicked");
        Assert.True(ads.AdsEnabled && ads.Banner.activeSelf && dialog.DisableAdsButton.activeSelf);
        Unibiller.TestPurchasesSucceed = true;
        dialog.gameObject.SendMessage("DisableAds_ButtonClicked");
        Assert.False(ads.AdsEnabled || ads.Banner.activeSelf || dialog.DisableAdsButton.activeSelf);
        Assert.Equal(0f, dialog.PushEnableText.transform.parent.position.x);
        Assert.Equal(0, PlayerPrefs.GetInt("AdsEnabled"));
    }

    [Fact]
    public void PushIsOnByDefaultAndTheToggleIsAppliedAndKept()
    {
        string folder = World.Fresh();
        GameScene scene = World.Loaded(folder);
        // Push starts on and is saved as 1. The toggle turns it OFF, and after Engine.Reset a new
        // scene on the same folder still shows OFF.
        Assert.Equal(1, PlayerPrefs.GetInt("EnablePush"));
        Assert.True(UrbanAirship.UAirship.Shared.UserNotificationsEnabled);
        GameOver(scene, 1).gameObject.SendMessage("EnablePushMessages");
        Assert.Equal("OFF", Object.FindObjectOfType<GameOverDlg>().PushEnableText.text);
        Assert.False(UrbanAirship.UAirship.Shared.UserNotificationsEnabled);
        Engine.Reset();
        Assert.Equal("OFF", GameOver(World.Loaded(folder), 1).PushEnableText.text);
        Assert.False(PushNotificationManager.Instance.CurrentState);
    }

    [Fact]
    public void HouseAdForAnUnfilledPlacementBlocksSwipesUntilItsCountdownEnds()
    {
        GameScene scene = World.Loaded();
        AdManager ads = AdManager.Instance;
        // Placement 1 has no filled zone here, so a house ad with a 5-second countdown shows.
        // Swipes score nothing until those 5 seconds pass.
        ads.AdsVideoObject.ShowVideoAd(false, 1);
        CountdownTimer countdown = Object.FindObjectOfType<CountdownTimer>();
        Assert.Equal("5", Text(countdown));
        Assert.True(ads.ShowingInterstitial);
        MatchColumn column = World.NearMatch(scene.Board.StartColumn);
        scene.Swipe(column, 0, false);
        Assert.Equal(0, scene.Board.Score);
        scene.Run(5f);
        Assert.False(ads.ShowingInterstitial);
        scene.Swipe(column, 0, false);
        Assert.Equal(1, scene.Board.Score);
    }

    [Fact]
    public void PlayAgainLoadsAFreshBoardAndAdsComeFromTheLocalFileByTheQuitGameTimer()
    {
        GameScene scene = World.Loaded();
        AdsVideoManager video = AdManager.Instance.AdsVideoObject;
        ScrollingBoard first = scene.Board;
        // Play again destroys the old board and dialog and builds a new board in pre-game with
        // score 0 and two ad zones configured.
        scene.PlayAgain(GameOver(scene, 12));
        Assert.Contains("score 12", MobileAppTracker.LastEvent);
        Assert.True(first == null && Object.FindObjectOfType<GameOverDlg>() == null);
        Assert.True(scene.Board.bInPreGame && scene.Board.gameObject.activeInHierarchy);
        Assert.Equal(0, scene.Board.Score);
        Assert.Equal(new[] { "zone-quit-game", "zone-play-again" }, AdColony.ConfiguredZones);
        Assert.False(video.ShowingHouseAd);
        // Neither the call for placement 7 nor the one after its zone is filled shows a house ad.
        // After 121 seconds, the next play again does, and the high score of 12 has carried over.
        video.ShowVideoAd(false, 7);
        AdColony.FilledZones.Add("zone-play-again");
        video.ShowVideoAd(false, 1);
        Assert.False(video.ShowingHouseAd);
        scene.Run(121f);
        GameOverDlg second = GameOver(scene, 3);
        Assert.Equal("12", Text(second.highScore));
        scene.PlayAgain(second);
        Assert.True(video.ShowingHouseAd);
    }

    [Fact]
    public void RemoteConfigStartsTheAdsAndTheSessionEndsOnDisable()
    {
        string folder = World.Fresh();
        Directory.CreateDirectory(folder);
        // The remote config replaces the zones with its single one and sets show_ads2 to 1. Its
        // wait of 2000 shows as a countdown of 2 for placement 3.
        string config = "{\"HouseAdWaitTime\":2000,\"AdTimerQuitGame\":0,\"AppID\":\"remote\",\"Version\":\"2\","
            + "\"AdsParams\":[{\"placement\":3,\"zoneId\":\"zone-remote\"}]}";
        File.WriteAllText(Path.Combine(folder, "GameBoostConfigs.json"),
            JsonSerializer.Serialize(new Dictionary<string, string> { { "sc-NewAdConfig", config } }));
        GameScene scene = World.Loaded(folder);
        Assert.Equal(new[] { "zone-remote" }, AdColony.ConfiguredZones);
        Assert.Equal(1, PlayerPrefs.GetInt("show_ads2"));
        AdManager.Instance.AdsVideoObject.ShowVideoAd(false, 3);
        Assert.Equal("2", Text(Object.FindObjectOfType<CountdownTimer>()));
        Assert.True(GameBoostPlugin.Instance.InSession);
        // Deactivating the managers object ends the plugin session.
        scene.Managers.SetActive(false);
        Assert.False(GameBoostPlugin.Instance.InSession);
    }

    [Fact]
    public void LaunchesAndGamesAreCountedAndTheHighestPendingScoreKept()
    {
        string folder = World.Fresh();
        World.Loaded(folder);
        // Two loads on one folder count two games. The first match counts a third, yet the saved
        // GameCount is still 2.
        Engine.Reset();
        GameScene scene = World.Loaded(folder);
        Assert.Equal(2, Analytics.gameCount);
        scene.Swipe(World.NearMatch(scene.Board.StartColumn), 0, false);
        Assert.Equal(3, Analytics.gameCount);
        // Reporting 5 then 3 keeps the higher 5 as the pending score.
        GameServiceMgr.Instance.ReportScore(5);
        GameServiceMgr.Instance.ReportScore(3);
        Application.persistentDataPath = folder;
        Assert.Equal(5, PlayerPrefs.GetInt("pendingscore"));
        Assert.Equal(2, PlayerPrefs.GetInt("GameCount"));
    }

    [Fact]
    public void AppInitSetsTheFrameRateAndPlatformListsTurnObjectsOnOrOff()
    {
        World.Loaded();
        // Loading sets a target of 60 frames per second.
        Assert.Equal(60, Application.targetFrameRate);
        var google = new[] { PlatformDependent.EPlatform.GooglePlay };
        var others = new[] { PlatformDependent.EPlatform.Android, PlatformDependent.EPlatform.iOS };
        // Here the running platform counts as GooglePlay and not as Android or iOS. An object
        // shows only when its platform is in the active list and not in the deactive list. With
        // bDestroy set, an object that would be hidden is destroyed instead.
        Assert.True(Platform(google, others, false).activeSelf);
        Assert.False(Platform(others, others, false).activeSelf);
        Assert.False(Platform(google, google, false).activeSelf);
        GameObject kept = Platform(google, others, true);
        Assert.True(kept != null && kept.activeSelf);
        Assert.True(Platform(others, others, true) == null);
    }

    /// <summary>
    /// Builds the object inactive so both lists and the flag are set before the component first
    /// runs, then activates it and runs one frame.
    /// </summary>
    static GameObject Platform(PlatformDependent.EPlatform[] active, PlatformDependent.EPlatform[] inactive, bool destroy)
    {
        GameObject go = new GameObject("platform");
        go.SetActive(false);
        PlatformDependent p = go.AddComponent<PlatformDependent>();
        p.ActivePlatforms = active;
        p.DeActivePlatforms = inactive;
        p.bDestroy = destroy;
        go.SetActive(true);
        Engine.Frame(GameScene.FrameTime);
        return go;
    }
}

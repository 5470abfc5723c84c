/*
 * Fills the game-over dialog from the board: score, high score, a medal, the ad-removal button and
 * the push toggle label. A score of 30 or more gives gold, 20 silver, 10 bronze; below 10 the
 * medal is left untouched. Button handlers buy ad removal or flip the push setting. OnDisable
 * reports the game to tracking, including whether the leaderboard was opened.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityUtils;

public class GameOverDlg : MonoBehaviour
{
    public ScrollingBoard board;
    public NumberContainer score;
    public NumberContainer highScore;
    public tk2dSprite medal;

    [Header("Additional Parameters")]
    public GameObject DisableAdsButton;
    public tk2dTextMesh PushEnableText;

    bool leaderboardOpened = false;

    void Start()
    {
        if (board == null)
        {
            board = ScrollingBoard.Instance;
        }

        // Everything below, including the ads and push parts, is skipped when no board is found.
        if (board != null)
        {
            if (score != null)
            {
                score.SetNumber(board.Score, true);
            }
            if (highScore != null)
            {                
                highScore.SetNumber(board.highscoreCur, true);
            }
            if (medal != null)
            {
                if (board.Score >= 30)
                {
                    medal.SetSprite("gold");
                    medal.gameObject.SetActive(true);
                }
                else if (board.Score >= 20)
                {
                    medal.SetSprite("silver");
                    medal.gameObject.SetActive(true);
                }
                else if (board.Score >= 10)
                {
                    medal.SetSprite("bronze");
                    medal.gameObject.SetActive(true);
                }
            }

            // The ad button shows only while ads are on; when hidden, the push text's parent is
            // moved to x = 0.
            DisableAdsButton.SetActive(AdManager.Instance.AdsEnabled);
            if ( !AdManager.Instance.AdsEnabled ) 
            {
                CenterPushEnableButton();
            }

            if ( PushEnableText )
            {
                pushEnableButtonTextSet();
            }
        }
    }

    /// <summary>
    /// The score is read back from the display, or from the board when there is none.
    /// </summary>
    void OnDisable()
    {
        MobileAppTracker.trackGameOver(Analytics.gameCount, score != null ? score.GetNumber() : board.Score, leaderboardOpened);
    }

    void LeaderboardOpened()
    {
        // Read by OnDisable when the game-over report is sent.
        leaderboardOpened = true;
    }

    void DisableAds_ButtonClicked()
    {
		// The callback runs only when Unibiller reports the remove-ads purchase complete; a failed
		// purchase discards it.
		InAppPurchaseManager.Instance.Purchase_DisableAds( () => { 
			AdManager.Instance.AdsEnabled = false;
            DisableAdsButton.SetActive(false);
            CenterPushEnableButton();
		} );
    }

    void EnablePushMessages()
    {
        // Flips relative to the manager's current state, persists it, then refreshes the label.
        PushNotificationManager.Instance.SetPushSetting(!PushNotificationManager.Instance.CurrentState);
        pushEnableButtonTextSet();
    }

    void pushEnableButtonTextSet()
    {
        PushEnableText.text = PushNotificationManager.Instance.CurrentState ? "ON" : "OFF";
    }

    void CenterPushEnableButton()
    {
        if ( PushEnableText)
        {
            PushEnableText.transform.parent.SetPosX(0);
        }        
    }
}

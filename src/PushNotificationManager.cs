/*
 * Keeps the Urban Airship notification switch in step with the EnablePush PlayerPrefs flag. Start
 * reads the flag, which also applies it to UAirship. SetPushSetting applies a new value and saves
 * it.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour {

    protected string ChannelID;
    protected static PushNotificationManager instance;

    public static PushNotificationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PushNotificationManager>();
            }

            return instance;
        }
    }

    protected bool currentState;
    public bool CurrentState
    {
        get { return currentState; }
        // Setting this changes only the field; UAirship and PlayerPrefs are left as they are,
        // unlike SetPushSetting.
        set { currentState = value; }
    }

    protected void Start()
    {
        currentState = GetPushSetting();

        if (currentState) {
           
            ChannelID = UrbanAirship.UAirship.Shared.ChannelId;
            Debug.Log("UA ChannelID: " + ChannelID);
        }
    }

    public void EnablePushNotifications(bool enable)
    {

        UrbanAirship.UAirship.Shared.UserNotificationsEnabled = enable;

        currentState = enable;

        ChannelID = UrbanAirship.UAirship.Shared.ChannelId;
    }

    public bool GetPushSetting()
    {
        bool status = false;

        // With no stored key the setting defaults to on and stores 1.
        if (PlayerPrefs.HasKey("EnablePush"))
        {
            status = (PlayerPrefs.GetInt("EnablePush") == 1);
        }
        else
        {
            status = true;
            PlayerPrefs.SetInt("EnablePush", 1);
        }

        // Reading the setting also applies it to UAirship and refreshes ChannelID.
        EnablePushNotifications(status);
        return status;
    }

    public void SetPushSetting(bool enable)
    {
        EnablePushNotifications(enable);
        PlayerPrefs.SetInt("EnablePush", enable ? 1 : 0);
        PlayerPrefs.Save();
    }
}

// Stand-in for the Urban Airship push service: keeps whether user notifications are on, and a
// channel id for this install once they have been on.
using System;

namespace UrbanAirship
{
    public class UAirship
    {
        public static UAirship Shared { get; } = new UAirship();

        public bool UserNotificationsEnabled { get; set; }

        string channelId;

        public string ChannelId
        {
            get
            {
                if (channelId == null && UserNotificationsEnabled)
                    channelId = Guid.NewGuid().ToString();
                return channelId;
            }
        }
    }
}

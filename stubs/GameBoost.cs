// Stand-in for the GameBoost remote-config plug-in: a session over a data folder; asking for
// notification types raises SecureConfigsFoundEvent (not from network) with the string values
// of GameBoostConfigs.json in that folder, where that file exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace WildTangent.GameBoost
{
    public class GameBoostCallbackHandler
    {
        public event Action<bool, Dictionary<string, string>> SecureConfigsFoundEvent;

        internal void ConfigsFound(bool fromNetwork, Dictionary<string, string> values)
        {
            if (SecureConfigsFoundEvent != null) SecureConfigsFoundEvent(fromNetwork, values);
        }
    }

    public class GameBoostPlugin
    {
        public static GameBoostPlugin Instance { get; } = new GameBoostPlugin();

        public GameBoostCallbackHandler CallbackHandler { get; private set; } = new GameBoostCallbackHandler();

        public string DataPath { get; private set; }
        public bool InSession { get; private set; }

        public void BeginSession(string dataPath, string gameId, string version)
        {
            DataPath = dataPath;
            InSession = true;
        }

        public void EndSession()
        {
            InSession = false;
            CallbackHandler = new GameBoostCallbackHandler();
        }

        public void AsyncSetNotificationTypes(string[] types)
        {
            string file = Path.Combine(DataPath, "GameBoostConfigs.json");
            if (InSession && File.Exists(file))
                CallbackHandler.ConfigsFound(false, JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)));
        }
    }
}

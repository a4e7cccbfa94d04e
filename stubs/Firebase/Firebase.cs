// Stand-in for Firebase Messaging and Remote Config: a token made on this machine, no messages, and config values read from the file REMOTE_CONFIG names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        internal TokenReceivedEventArgs(string token) { Token = token; }
    }

    public class FirebaseMessage
    {
        public string From { get; private set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
    }

    /// <summary>No messaging server here: a subscriber gets this machine's token at once, and no message ever arrives.</summary>
    public static class FirebaseMessaging
    {
        static readonly string token = Guid.NewGuid().ToString("N");

        public static bool TokenRegistrationOnInitEnabled { get; set; }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            // The handler is not kept, so it gets the token only once, when it subscribes, and
            // only if TokenRegistrationOnInitEnabled is already true; the SDK raises this event
            // later.
            add { if (TokenRegistrationOnInitEnabled) value(null, new TokenReceivedEventArgs(token)); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public DateTime FetchTime { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public class ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    /// <summary>The config server can't be had: a fetch reads a flat JSON object of key and value from the file REMOTE_CONFIG names.</summary>
    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();

        public static ConfigInfo Info { get; } = new ConfigInfo();

        /// <summary>
        /// cacheExpiration is ignored and nothing is throttled: every call reads the file again,
        /// and the returned task is already complete.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                Info.LastFetchFailureReason = FetchFailureReason.Error;
                return Task.CompletedTask;
            }
            fetched = new Dictionary<string, string>();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    fetched[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            Info.LastFetchStatus = LastFetchStatus.Success;
            Info.FetchTime = DateTime.Now;
            return Task.CompletedTask;
        }

        public static void ActivateFetched()
        {
            if (fetched != null) active = fetched;
            fetched = null;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            return new ConfigValue { StringValue = active.TryGetValue(key, out value) ? value : string.Empty };
        }
    }
}

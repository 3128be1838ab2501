// Stand-in for the Plugin.FirebasePushNotification library, which is not available here: only the members the app uses, plus hooks for the host to raise events.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);
    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationTokenEventArgs : EventArgs { public FirebasePushNotificationTokenEventArgs(string token) => Token = token; public string Token { get; } }
    public class FirebasePushNotificationDataEventArgs : EventArgs { public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) => Data = data; public IDictionary<string, object> Data { get; } }
    public class FirebasePushNotificationResponseEventArgs : EventArgs { public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) => Data = data; public IDictionary<string, object> Data { get; } }

    public interface IFirebasePushNotification
    {
        string Token { get; }
        string[] SubscribedTopics { get; }
        void Subscribe(string topic);
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
    }

    // In-process push service: a random token per instance, a topic list, and methods the host calls in place of the cloud.
    public class FirebasePushNotificationStandIn : IFirebasePushNotification
    {
        readonly List<string> topics = new List<string>();
        /// <summary>
        /// The token is made locally from three GUIDs (96 hex characters) and exists from
        /// construction. The real plugin gets it from Firebase Cloud Messaging after registration
        /// and may hold none before that.
        /// </summary>
        public string Token { get; private set; } = NewToken();
        public string[] SubscribedTopics { get { lock (topics) return topics.ToArray(); } }
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        public void Subscribe(string topic)
        {
            if (string.IsNullOrEmpty(topic)) throw new ArgumentNullException(nameof(topic));
            lock (topics) if (!topics.Contains(topic)) topics.Add(topic);
        }

        public void RefreshToken() { Token = NewToken(); OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token)); }
        public void RaiseNotificationReceived(IDictionary<string, object> data) => OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data ?? new Dictionary<string, object>()));
        public void RaiseNotificationOpened(IDictionary<string, object> data) => OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data ?? new Dictionary<string, object>()));
        static string NewToken() => Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
    }

    public static class CrossFirebasePushNotification
    {
        static FirebasePushNotificationStandIn current = new FirebasePushNotificationStandIn();
        public static IFirebasePushNotification Current => current;
        // A fresh instance (new token, no topics, no handlers), for the host's new start.
        public static void Reset() => current = new FirebasePushNotificationStandIn();
    }
}

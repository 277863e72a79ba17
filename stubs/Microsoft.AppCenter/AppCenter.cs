// Stand-in for Microsoft.AppCenter's AppCenter, Analytics and Crashes: nothing is sent anywhere;
// start-up, the user id, events and errors are written to the console log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static string UserId { get; private set; }

        /// <summary>
        /// The app secret is ignored here, though the real AppCenter needs it to reach the service,
        /// and the services are only named in the log, not started.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Write($"started with {string.Join(", ", services.Select(service => service.Name))}");
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Write($"user id {userId}");
        }

        internal static void Write(string line)
        {
            Console.WriteLine("[AppCenter] " + line);
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null || properties.Count == 0
                ? string.Empty
                : " {" + string.Join(", ", properties.Select(pair => $"{pair.Key}={pair.Value}")) + "}";
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AppCenter.Write($"event {name}{AppCenter.Format(properties)} user={AppCenter.UserId}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AppCenter.Write($"error {exception}{AppCenter.Format(properties)} user={AppCenter.UserId}");
        }
    }
}

// Stand-in for Umeng analytics: records that analytics started, with its key and channel. Nothing
// is sent anywhere.
namespace Umeng
{
    public static class Analytics
    {
        public static bool started;
        public static string appKey, channelId;

        internal static void Reset()
        {
            started = false;
            appKey = channelId = null;
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            started = true;
            Analytics.appKey = appKey;
            Analytics.channelId = channelId;
        }
    }
}

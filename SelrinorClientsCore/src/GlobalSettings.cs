/*
 * Holds constant HockeyApp app ID strings, one for Android and one for iOS.
 */
namespace Selrinor.Clients.Core
{
	public static class GlobalSettings
	{
        public const string HockeyAppAPIKeyForAndroid = "YOUR_HOCKEYAPP_ANDROID_APP_ID";
        public const string HockeyAppAPIKeyForiOS = "YOUR_HOCKEYAPP_IOS_APP_ID";
    }
}

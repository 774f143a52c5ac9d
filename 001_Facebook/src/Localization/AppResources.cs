/*
 * Returns fixed English strings for background reminders after a day, a week or a month, for a
 * retry after sign-in and for a share that failed because of the network. Each getter returns a
 * constant literal, so the text is the same under every culture.
 */
namespace Facebook.Localization
{
    /// <summary>
    /// The strings the app shows.
    /// </summary>
    internal static class AppResources
    {
        public static string ConnectorBackgroundOneDayMessage
        {
            get { return "Your friends have been busy today. See what they've shared."; }
        }

        public static string ConnectorBackgroundOneWeekMessage
        {
            get { return "It's been a week. Catch up on what your friends have shared."; }
        }

        public static string ConnectorBackgroundOneMonthMessage
        {
            get { return "It's been a month. See what you've missed from your friends."; }
        }

        public static string RetryAfterLoginMessage
        {
            get { return "Sign in to Facebook to finish what you started."; }
        }

        public static string ShareNetworkError
        {
            get { return "Your post couldn't be shared because of a network problem. Tap to try again."; }
        }
    }
}

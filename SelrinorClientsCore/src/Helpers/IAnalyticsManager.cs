namespace Selrinor.Clients.Core.Helpers
{
    public interface IAnalyticsManager
    {
        /// <summary>
        /// Returns an IAnalyticsManager so setup and the first tracking call can be chained in one
        /// expression.
        /// </summary>
        IAnalyticsManager InitWithId(string analyticsId);

        /// <summary>
        /// Track the specified screen.
        /// </summary>
        /// <param name="screen">The screen name.</param>
        void TrackScreen(ScreenName screen);

        /// <summary>
        /// Tracks a user event
        /// </summary>
        /// <param name="category">Category : 150 char limit.</param>
        /// <param name="action"> Event action : 500char limit.</param>
        /// <param name="label"> Event action : 500char limit.</param>
        void TrackEvent(EventCategory category, string action, string label);
    }

}

/*
 * Sends Google Analytics screen views and events through one tracker held in static fields, so
 * InitWithId must run before either tracking method. Each hit is dispatched as soon as it is sent
 * rather than waiting for the batch period.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Services;
using Android.App;
using Android.Gms.Analytics;
using Android.Gms.Analytics.HitBuilders;

namespace Selrinor.Clients.Droid.Helpers
{
    public class AnalyticsManager : IAnalyticsManager
    {
        private static GoogleAnalytics gaInstance;
        private static Tracker tracker;

        public IAnalyticsManager InitWithId(string analyticsId)
        {
            gaInstance = GoogleAnalytics.GetInstance(Application.Context);
            // Hits would otherwise be batched every 10 seconds; the DispatchLocalHits calls below
            // push each one out at once.
            gaInstance.SetLocalDispatchPeriod(10);
            tracker = gaInstance.NewTracker(analyticsId);
            return this;
        }
        
        public void TrackScreen(ScreenName screen)
        {     
            tracker.SetScreenName(screen.ToString());
            var builder = new ScreenViewBuilder();
            tracker.Send(builder.Build());
            gaInstance.DispatchLocalHits();
        }

        public void TrackEvent(EventCategory category, string action, string label)
        {
            var builder = new EventBuilder(category.ToString(), action);
            builder.SetLabel(label);
            tracker.Send(builder.Build());  
            gaInstance.DispatchLocalHits();
        }
    }
}

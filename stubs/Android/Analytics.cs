// Stands in for Google Analytics (Android.Gms.Analytics): hits are queued by the tracker and
// printed when dispatched, "[analytics] screen X" or "[analytics] event category/action/label".
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics
    {
        private static readonly GoogleAnalytics _instance = new GoogleAnalytics();
        private readonly List<IDictionary<string, string>> _queue = new List<IDictionary<string, string>>();
        private Timer _timer;

        public static GoogleAnalytics GetInstance(Context context)
        {
            return _instance;
        }

        public void SetLocalDispatchPeriod(int seconds)
        {
            _timer?.Dispose();
            _timer = new Timer(_ => DispatchLocalHits(), null, seconds * 1000, seconds * 1000);
        }

        /// <summary>
        /// The tracking id is ignored here, unlike the real library, which sends hits to the
        /// property that id names.
        /// </summary>
        public Tracker NewTracker(string trackingId)
        {
            return new Tracker(this);
        }

        /// <summary>
        /// Hits are printed to the console here, not sent over the network as the real dispatcher
        /// sends them.
        /// </summary>
        public void DispatchLocalHits()
        {
            List<IDictionary<string, string>> hits;
            lock (_queue)
            {
                hits = new List<IDictionary<string, string>>(_queue);
                _queue.Clear();
            }
            foreach (var hit in hits)
            {
                if (hit["&t"] == "screenview")
                    Console.WriteLine("[analytics] screen " + hit["&cd"]);
                else
                    Console.WriteLine("[analytics] event " + hit["&ec"] + "/" + hit["&ea"] + "/" + (hit.TryGetValue("&el", out var label) ? label : ""));
            }
        }

        internal void Queue(IDictionary<string, string> hit)
        {
            lock (_queue)
            {
                _queue.Add(hit);
            }
        }
    }

    public class Tracker
    {
        private readonly GoogleAnalytics _analytics;
        private string _screenName;

        internal Tracker(GoogleAnalytics analytics)
        {
            _analytics = analytics;
        }

        public void SetScreenName(string screenName)
        {
            _screenName = screenName;
        }

        /// <summary>
        /// Every hit carries the screen set last.
        /// </summary>
        public void Send(IDictionary<string, string> hit)
        {
            var sent = new Dictionary<string, string>(hit);
            sent["&cd"] = _screenName;
            _analytics.Queue(sent);
        }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public class ScreenViewBuilder
    {
        public IDictionary<string, string> Build()
        {
            return new Dictionary<string, string> { { "&t", "screenview" } };
        }
    }

    public class EventBuilder
    {
        private readonly Dictionary<string, string> _hit = new Dictionary<string, string> { { "&t", "event" } };

        public EventBuilder(string category, string action)
        {
            _hit["&ec"] = category;
            _hit["&ea"] = action;
        }

        public EventBuilder SetLabel(string label)
        {
            _hit["&el"] = label;
            return this;
        }

        public IDictionary<string, string> Build()
        {
            return new Dictionary<string, string>(_hit);
        }
    }
}

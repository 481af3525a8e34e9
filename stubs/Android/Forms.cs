// Stands in for Xamarin.Forms.Platform.Android's Forms class: Init puts the platform services in
// place (the main loop, timers, named sizes), registers the system resources Application asks for,
// and registers the app's ExportRenderer and ExportEffect attributes with Xamarin.Forms'
// registrar.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        private static bool _initialized;

        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            if (_initialized)
                return;
            _initialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private class PlatformServices : IPlatformServices
        {
            private static readonly HttpClient _http = new HttpClient();

            public bool IsInvokeRequired
            {
                get { return !MainLoop.IsMainThread; }
            }

            public string RuntimePlatform
            {
                get { return Device.Android; }
            }

            public OSAppTheme RequestedTheme
            {
                // The theme is always Light here; on a device it follows the system setting.
                get { return OSAppTheme.Light; }
            }

            public void BeginInvokeOnMainThread(Action action)
            {
                MainLoop.Post(action);
            }

            /// <summary>
            /// The callback runs on the main loop and repeats while it returns true.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                var stopped = false;
                timer = new Timer(_ => MainLoop.Post(() =>
                {
                    if (!stopped && !callback())
                    {
                        stopped = true;
                        timer.Dispose();
                    }
                }));
                timer.Change(interval, interval);
            }

            public Ticker CreateTicker()
            {
                return new MainLoopTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>
            /// Android's text sizes in scaled pixels.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return _http.GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // On a device this returns the app's own isolated storage instead of throwing.
                throw new NotSupportedException("No isolated storage on this host.");
            }

            public void OpenUriAction(Uri uri)
            {
                // The address is only printed here; on a device it opens in the browser.
                Console.WriteLine("[browser] " + uri);
            }

            public void QuitApplication()
            {
                MainLoop.Quit();
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures 0 x 0 here, unlike a device, where the native view is
                // measured.
                return new SizeRequest(new Size(0, 0));
            }
        }

        /// <summary>
        /// Animation frames, about 60 a second, on the main loop.
        /// </summary>
        private class MainLoopTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => MainLoop.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// A 360 x 640 dp phone at 3x.
        /// </summary>
        private class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize
            {
                get { return new Size(1080, 1920); }
            }

            public override Size ScaledScreenSize
            {
                get { return new Size(360, 640); }
            }

            public override double ScalingFactor
            {
                get { return 3; }
            }
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }
    }
}

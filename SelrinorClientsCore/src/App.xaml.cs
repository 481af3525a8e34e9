/*
 * Sets up the Xamarin.Forms app: the constructor loads the XAML, passes the constructing thread's
 * managed id to ThreadHelper and sets two static CachedImage flags. OnStart then sets the resource
 * culture from the platform ILocalize service and starts navigation through the resolved
 * INavigationService.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using FFImageLoading.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Selrinor.Clients.Core
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            ThreadHelper.Initialize(Environment.CurrentManagedThreadId);
            CachedImage.FixedOnMeasureBehavior = true;
            CachedImage.FixedAndroidMotionEventHandler = true;
        }
        protected override void OnStart()
        {
            base.OnStart();

            // This runs before navigation starts, so resource strings looked up during navigation
            // use this culture.
            AppResources.Culture = DependencyService.Get<ILocalize> ().GetCurrentCultureInfo ();

            // The task is not awaited, so OnStart returns while navigation may still be
            // initializing.
            InitNavigation().ConfigureAwait(true);
        }
        private Task InitNavigation()
        {
            var navigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
            return navigationService.InitializeAsync();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnSleep()
        {
            base.OnSleep();
        }
    }
}

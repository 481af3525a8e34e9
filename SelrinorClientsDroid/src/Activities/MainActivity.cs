using Android.App;
using Android.Content.PM;
using Android.OS;
using Selrinor.Clients.Core;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Selrinor.Clients.Droid.Activities
{
    /// <summary>
    /// Hosts the Xamarin.Forms app. The page renderers switch its orientation, so orientation and
    /// screen size changes are handled here instead of restarting the activity.
    /// </summary>
    [Activity(Label = "SELRINOR™ Universal Remote Control", Icon = "@drawable/icon", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            // Registered before App is built, because ViewModelLocator, App.OnStart and
            // TranslateExtension get them from DependencyService.
            DependencyService.Register<IPlatformSpecificInterface, PlatformSpecific_Droid>();
            DependencyService.Register<ILocalize, LocalizationHelper>();
            DependencyService.Register<IAnalyticsManager, AnalyticsManager>();
            LoadApplication(new App());
        }
    }
}

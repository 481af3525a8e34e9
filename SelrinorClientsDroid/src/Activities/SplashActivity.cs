/*
 * Launcher activity shown with the splash theme that immediately opens MainActivity and leaves it
 * running.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;

namespace Selrinor.Clients.Droid.Activities
{ 
    [Activity(Label = "SELRINOR™ Universal Remote Control", Icon = "@drawable/icon", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // NoHistory on the attribute drops this activity once MainActivity starts, so Back
            // never returns to the splash screen.
            InvokeMainActivity();
        }

        private void InvokeMainActivity()
        {
            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
        }
    }
}

/*
 * Registered as the renderer for ContentPage; each time the page's window visibility changes it
 * sets the hosting activity back to portrait, undoing the landscape lock set by the landscape
 * pages.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Selrinor.Clients.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ContentPage), typeof(ContentPageRenderer))]
namespace Selrinor.Clients.Droid.Renderers
{
    public class ContentPageRenderer : Xamarin.Forms.Platform.Android.PageRenderer
    {
        protected override void OnWindowVisibilityChanged([GeneratedEnum] ViewStates visibility)
        {
            base.OnWindowVisibilityChanged(visibility);
            ((Android.App.Activity)Context).RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
        }
    }
}

/*
 * Renderer for PinchZoomImagePage that locks the hosting activity to landscape on each window
 * visibility change; a plain ContentPage becoming visible sets portrait again.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Selrinor.Clients.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PinchZoomImagePage), typeof(PinchZoomImagePageRenderer))]
namespace Selrinor.Clients.Droid.Renderers
{
    public class PinchZoomImagePageRenderer : Xamarin.Forms.Platform.Android.PageRenderer
    {
        protected override void OnWindowVisibilityChanged([GeneratedEnum] ViewStates visibility)
        {
            base.OnWindowVisibilityChanged(visibility);
            ((Android.App.Activity)Context).RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
        }
    }
}
